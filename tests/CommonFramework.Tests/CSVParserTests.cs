using System.Collections.Generic;
using System.Globalization;
using Xunit;

namespace CommonFramework.Tests
{
    public enum E_GRADE
    {
        NORMAL,
        RARE
    }

    public class ItemFieldRow
    {
        [CSVTableKeyField] public int id;
        [CSVTableKeyField] public E_GRADE grade;
        public string name;
        public float weight;
        public bool stackable;
        public int[] prices;
        public E_GRADE[] upgrades;
        [CSVColumnIgnoreField] public string memo;
        public string desc;
    }

    public class ItemPropertyRow
    {
        [CSVTableKeyProperty] public int id { get; set; }
        [CSVTableKeyProperty] public E_GRADE grade { get; set; }
        public string name { get; set; }
        public float weight { get; set; }
        public bool stackable { get; set; }
        public int[] prices { get; set; }
        public E_GRADE[] upgrades { get; set; }
        [CSVColumnIgnoreProperty] public string memo { get; set; }
        public string desc { get; set; }
    }

    public class RateRow
    {
        [CSVTableKeyField] public int id;
        public float[] rates;
    }

    public class CSVParserTests : HostTest
    {
        public const string ITEM_CSV =
            "id,grade,name,weight,stackable,prices,upgrades,memo,desc\r\n" +
            "1,NORMAL,\"Sword, Long\",1.5,true,\"[10,20]\",\"[RARE,NORMAL]\",x,Line\\nTwo\r\n" +
            "2,RARE,NONE,2,false,[5],[RARE],y,{braces}\r\n";

        [Fact]
        public void ParseCSV_ReadsRowsIntoPublicFields()
        {
            Dictionary<string, ItemFieldRow> rows = CSVParser.Instance.ParseCSV<ItemFieldRow>(ITEM_CSV);

            Assert.Equal(new[] { "1NORMAL", "2RARE" }, rows.Keys);
            ItemFieldRow sword = rows["1NORMAL"];
            Assert.Equal(("Sword, Long", 1.5f, true, null, "Line\nTwo"), (sword.name, sword.weight, sword.stackable, sword.memo, sword.desc));
            Assert.Equal(new[] { 10, 20 }, sword.prices);
            Assert.Equal(new[] { E_GRADE.RARE, E_GRADE.NORMAL }, sword.upgrades);
            Assert.Equal(string.Empty, rows["2RARE"].name);
            Assert.Equal("{braces}", rows["2RARE"].desc);
            Assert.Empty(m_errors.ToString());
        }

        [Fact]
        public void ParseCSV_2_ReadsRowsIntoPublicProperties()
        {
            Dictionary<string, ItemPropertyRow> rows = CSVParser.Instance.ParseCSV_2<ItemPropertyRow>(ITEM_CSV);

            Assert.Equal(new[] { "1NORMAL", "2RARE" }, rows.Keys);
            ItemPropertyRow sword = rows["1NORMAL"];
            Assert.Equal(("Sword, Long", 1.5f, true, null, "Line\nTwo"), (sword.name, sword.weight, sword.stackable, sword.memo, sword.desc));
            Assert.Equal(new[] { 10, 20 }, sword.prices);
            Assert.Equal(new[] { E_GRADE.RARE, E_GRADE.NORMAL }, sword.upgrades);
            Assert.Equal(string.Empty, rows["2RARE"].name);
        }

        [Fact]
        public void BadCellAndRepeatedKey_AreLoggedAsErrors()
        {
            string csv = ITEM_CSV + "1,NORMAL,Copy,1,true,[1],[RARE],z,d\n3,NORMAL,Axe,heavy,true,[1],[RARE],z,d\n4,NORMAL,Bow,1,true,[1],[RARE],z,d";

            Dictionary<string, ItemFieldRow> byFields = CSVParser.Instance.ParseCSV<ItemFieldRow>(csv);
            Dictionary<string, ItemPropertyRow> byProperties = CSVParser.Instance.ParseCSV_2<ItemPropertyRow>(csv);

            // the repeated key is skipped, the bad cell ends the parse with the rows so far
            Assert.Equal(new[] { "1NORMAL", "2RARE" }, byFields.Keys);
            Assert.Equal("Sword, Long", byFields["1NORMAL"].name);
            Assert.Equal(new[] { "1NORMAL", "2RARE" }, byProperties.Keys);
            string errors = m_errors.ToString();
            Assert.Equal(2, errors.Split("Row[3] Key[1NORMAL] Already Exists").Length - 1);
            Assert.Equal(2, errors.Split("Row[4] Column[weight/Single], But CSVData[heavy]").Length - 1);
        }

        [Fact]
        public void EmptyCellsAndDecimalPoints_KeepTheirColumnsInAnyCulture()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                string csv = ITEM_CSV + "3,NORMAL,,2.5,true,[1],[RARE],,d";
                ItemFieldRow byField = CSVParser.Instance.ParseCSV<ItemFieldRow>(csv)["3NORMAL"];
                ItemPropertyRow byProperty = CSVParser.Instance.ParseCSV_2<ItemPropertyRow>(csv)["3NORMAL"];

                Assert.Equal((string.Empty, 2.5f, "d"), (byField.name, byField.weight, byField.desc));
                Assert.Equal((string.Empty, 2.5f, "d"), (byProperty.name, byProperty.weight, byProperty.desc));
                Assert.Equal(new[] { 0.5f, 1.5f }, CSVParser.Instance.ParseCSV<RateRow>("id,rates\n1,\"[0.5,1.5]\"")["1"].rates);
                Assert.Empty(m_errors.ToString());
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
