using System;
using System.IO;
using System.Reflection;
using Beebyte.Obfuscator;
using UnityEngine;
using Xunit;

namespace CommonFramework.Tests
{
    [Rename("Renamed"), DoNotFake, SkipRename]
    public class ObfuscatorMarked
    {
        [Skip, ReplaceLiteralsWithName]
        public int m_skipped;

        [ObfuscateLiterals, SuppressLog(MessageCode.UnityReflectionMethodNotFound)]
        public void Method()
        {
        }
    }

    public class UtilityTests : HostTest
    {
        [Fact]
        public void PlayerPrefsManager_SavesValuesAndReadsThemBack()
        {
            PlayerPrefsManager.Instance.SetValue("language", "ko");
            Assert.Equal("ko", PlayerPrefs.GetString("language"));

            // a new run of the game: not cached yet, read from PlayerPrefs and cached then
            PlayerPrefsManager.Instance.OnDestroy();
            Assert.Equal("ko", PlayerPrefsManager.Instance.GetValue("language"));
            PlayerPrefs.SetString("language", "en");
            Assert.Equal("ko", PlayerPrefsManager.Instance.GetValue("language"));
            Assert.Null(PlayerPrefsManager.Instance.GetValue("missing"));
        }

        [Fact]
        public void DateTimeManager_AdvancesTheServerTimeEachSecond()
        {
            DateTimeManager clock = DateTimeManager.Instance;
            clock.Init(1000);
            Assert.Equal(new DateTime(1970, 1, 1, 9, 0, 1), clock.CurrentDateTime);

            Host.RunFrame(1f);
            DateTime afterFirstSecond = clock.CurrentDateTime;
            RunFrames(3, 1f);

            Assert.Equal(afterFirstSecond.AddSeconds(3), clock.CurrentDateTime);
        }

        [Fact]
        public void Debugger_FormatsOnlyWithArguments()
        {
            var output = new StringWriter();
            TextWriter standardOutput = Console.Out;
            Console.SetOut(output);
            try
            {
                Debugger.Log("[{0}] {1}", "Table", 3);
                Debugger.Error("CSVData[{a,b}]");
            }
            finally
            {
                Console.SetOut(standardOutput);
            }

            Assert.Equal("[Table] 3", output.ToString().Trim());
            Assert.Equal("CSVData[{a,b}]", m_errors.ToString().Trim());
        }

        [Fact]
        public void ObfuscatorAttributes_AreReadByReflection()
        {
            var rename = typeof(ObfuscatorMarked).GetCustomAttribute<RenameAttribute>();

            Assert.Equal("Renamed", rename.GetTarget());
            Assert.NotNull(typeof(ObfuscatorMarked).GetMethod("Method").GetCustomAttribute<SuppressLogAttribute>());
        }
    }
}
