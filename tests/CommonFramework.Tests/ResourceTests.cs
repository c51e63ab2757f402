using System.Linq;
using UnityEngine;
using Xunit;

namespace CommonFramework.Tests
{
    public class Coin : EntityObjectPoolCtrl
    {
        protected override void ActiveProcess()
        {
        }

        protected override void DeactiveProcess()
        {
        }
    }

    public class ItemTbl : BaseTbl<ItemPropertyRow>
    {
    }

    public class LevelRow
    {
        [CSVTableKeyProperty] public int level { get; set; }
        public E_GRADE grade { get; set; }
    }

    public class LevelTbl : BaseTbl<LevelRow>
    {
    }

    public class GradeRow
    {
        [CSVTableKeyProperty] public E_GRADE grade { get; set; }
        public int level { get; set; }
    }

    public class GradeTbl : BaseTbl<GradeRow>
    {
    }

    public class ResourceTests : HostTest
    {
        private readonly ResourceManager m_resources;
        private readonly GameObject m_coin = Host.Prefab("Coin");
        private readonly Material m_material = new Material { shader = new Shader { name = "Standard" } };

        public ResourceTests()
        {
            m_resources = ResourceManager.Instance;
            m_coin.AddComponent<ObjectPoolCtrl>();
            m_coin.AddComponent<Coin>();
            Host.SetField(m_coin.AddComponent<Renderer>(), "m_materials", new[] { m_material });
            Host.PlaceResource("Prefab/Coin", m_coin);
            Host.PlaceResource("Table/item", Host.Text("item", CSVParserTests.ITEM_CSV));
            Host.PlaceResource("Table/level", Host.Text("level", "level,grade\n1,NORMAL\n2,RARE"));
            TableManager.Instance.OnDestroy();
        }

        /// <summary> Serves the main bundle with its manifest and two bundles, as ResourceManager composes their urls </summary>
        private bool LoadBundles(string downloadUrl)
        {
            m_resources.IsAssetBundleMode = true;
            m_resources.AssetBundleExtension = "unity3d";
            m_resources.AssetBundleDownloadUrl = downloadUrl;
            string platform = Application.platform.ToString();
            string url = "http://localhost/bundles/" + platform + "/";
            Host.ServeBundle(url + platform + ".unity3d", Host.Manifest("items", "tables"));
            Host.ServeBundle(url + "items.unity3d", m_coin, Host.Text("icon_tex", "png"));
            Host.ServeBundle(url + "tables.unity3d", Host.Text("grade", "grade,level\nNORMAL,1\nRARE,2"));

            bool isLoaded = false;
            m_resources.StartLoadAssetBundle(() => isLoaded = true);
            RunFrames(5);
            return isLoaded;
        }

        private static string OriginName(GameObject obj)
        {
            return obj.GetComponent<ObjectPoolCtrl>().ObjectName;
        }

        [Fact]
        public void ResourcesMode_GivesAssetsAndNewInstancesOfPrefabs()
        {
            Assert.Equal("level,grade\n1,NORMAL\n2,RARE", m_resources.GetResource<TextAsset>("Table", "level").text);
            Assert.Same(m_coin, m_resources.GetResource("Prefab", "Coin"));

            ResRequest request = m_resources.GetResourceAsync("Prefab", "Coin");
            Assert.True(request.IsDone);
            GameObject coin = request.GetAsset<GameObject>();
            Assert.NotSame(coin, request.GetAsset<GameObject>());
            Assert.Equal(("Coin(Clone)", string.Empty), (coin.name, OriginName(coin)));
            GameObject origin = m_resources.GetOriginResourceAsync("Prefab", "Coin").GetAsset<GameObject>();
            Assert.Equal("Prefab/Coin", OriginName(origin));
            ResRequest missing = m_resources.GetResourceAsync("Prefab", "Missing");
            Assert.True(missing.IsDone);
            Assert.Null(missing.GetAsset<GameObject>());

            // a pooled object waiting is handed back first
            origin.GetComponent<ObjectPoolCtrl>().ReturnObjectPool();
            ResRequest pooled = m_resources.GetResourceAsync("Prefab", "Coin");
            Assert.IsType<ObjectPoolResRequest>(pooled);
            Assert.Same(origin, pooled.GetAsset<GameObject>());
        }

        [Fact]
        public void AssetBundleMode_LoadsEveryBundleThenGivesItsAssets()
        {
            Shader standard = Host.DeclareShader("Standard");
            Shader stripped = m_material.shader;
            Assert.True(LoadBundles("http://localhost/bundles"));

            Assert.Equal("NORMAL,1", m_resources.GetResourceAtAssetBundle<TextAsset>("Tables", "grade").text.Split('\n')[1]);
            Assert.Equal("png", m_resources.GetResourceAtAssetBundle<TextAsset>("items", "icon_tex").text);
            Assert.Null(m_resources.GetResourceAtAssetBundle<TextAsset>("missing", "icon_tex"));
            var coin = (GameObject)m_resources.GetResourceAtAssetBundle("items", "Coin");
            Assert.Equal(("Coin(Clone)", FrameworkDefinition.INSTANTIATE_POS), (coin.name, coin.transform.position));
            Assert.Same(standard, m_material.shader);

            m_material.shader = stripped;
            ResRequest request = m_resources.GetResourceAsyncAtAssetBundle("items", "Coin");
            Assert.True(request.IsDone);
            Assert.Equal(string.Empty, OriginName(request.GetAsset<GameObject>()));
            Assert.Same(standard, m_material.shader);
            Assert.Equal("items/Coin", OriginName((GameObject)m_resources.GetOriginResourceAtAssetBundle("items", "Coin")));
            Assert.Equal("items/Coin", OriginName(m_resources.GetOriginResourceAsyncAtAssetBundle("items", "Coin").GetAsset<GameObject>()));
            Assert.True(m_resources.GetResourceAsyncAtAssetBundle("items", "Missing").IsDone);

            // registering while the pool holds one of them adds new ones beside it
            ObjectPoolManager pool = ObjectPoolManager.Instance;
            ((GameObject)m_resources.GetOriginResourceAtAssetBundle("items", "Coin")).GetComponent<ObjectPoolCtrl>().ReturnObjectPool();
            pool.RegisterObject("items", "Coin", false, 2);
            pool.RegisterStart(null);
            RunFrames(10);
            Assert.Equal(3, Enumerable.Range(0, 3).Select(i => pool.GetObject("items", "Coin")).Distinct().Count());
        }

        [Fact]
        public void AssetBundleMode_WithoutUrlOrBundles_LogsErrorsAndCallsBack()
        {
            string url = "http://localhost/old/" + Application.platform + "/";
            Host.ServeBundle(url + Application.platform + ".unity3d", Host.Manifest("items"));
            Assert.True(LoadBundles(string.Empty));
            Assert.True(LoadBundles("http://localhost/old"));
            Assert.True(LoadBundles("http://localhost/none"));

            string errors = m_errors.ToString();
            Assert.Contains("Wrong AssetBundle download url", errors);
            Assert.Contains("AssetBundle download failed : " + url + "items.unity3d", errors);
            Assert.Contains("AssetBundle download failed : http://localhost/none/" + Application.platform, errors);
            Assert.Null(m_resources.GetResourceAsyncAtAssetBundle("items", "Coin"));
        }

        [Fact]
        public void ObjectPool_PreloadsHandsOutTakesBackAndClears()
        {
            ObjectPoolManager pool = ObjectPoolManager.Instance;
            bool isRegistered = false;
            Host.PlaceResource("Prefab/Plain", Host.Prefab("Plain"));
            pool.RegisterObject("Prefab", "Plain", true, 2);
            pool.RegisterObject("Prefab", "Missing", true);
            pool.RegisterObject("Prefab", "Coin", true, 3);
            pool.RegisterStart(() => isRegistered = true);
            RunFrames(20);

            Assert.True(isRegistered);
            Assert.Contains("ObjectPoolCtrl is null. bundleName : Prefab, resourceName : Plain", m_errors.ToString());
            Assert.Contains("resourceName : Missing", m_errors.ToString());
            Assert.Equal(3, pool.transform.childCount);
            Object[] coins = Enumerable.Range(0, 3).Select(i => pool.GetObject("Prefab", "Coin")).ToArray();
            Assert.Equal(3, coins.Distinct().Count());
            Assert.DoesNotContain(coins, coin => IsActive((GameObject)coin));
            Assert.Null(pool.GetObject("Prefab", "Coin"));

            GameObject origin = m_resources.GetOriginResourceAsync("Prefab", "Coin").GetAsset<GameObject>();
            origin.AddComponent<Animator>();
            origin.GetComponent<Coin>().Active();
            Assert.True(IsActive(origin));
            origin.GetComponent<Coin>().Deactive();
            Assert.False(IsActive(origin));
            Assert.Same(pool.transform, origin.transform.parent);
            Assert.Null(origin.GetComponent<Coin>());
            Assert.NotNull(origin.GetComponent<ObjectPoolCtrl>());
            Assert.NotNull(origin.GetComponent<Animator>());

            pool.ClearPool();
            Assert.False(origin);
            Assert.Null(pool.GetObject("Prefab", "Coin"));
        }

        [Fact]
        public void TableManager_LoadsTablesFromResourcesAndBundles()
        {
            TableManager tables = TableManager.Instance;
            Assert.True(LoadBundles("http://localhost/bundles"));
            tables.LoadTbl(typeof(ItemTbl), "Table", "item", false);
            tables.LoadTbl(typeof(LevelTbl), "Table", "level", false);
            tables.LoadTbl(typeof(GradeTbl), "tables", "grade");

            ItemTbl items = tables.GetTbl<ItemTbl>();
            Assert.Equal("Sword, Long", items.GetData("1NORMAL").name);
            Assert.Same(items.GetData("2RARE"), items.GetData(2, E_GRADE.RARE));
            Assert.Equal(2, items.GetDataList().Count);
            Assert.Equal(E_GRADE.RARE, tables.GetTbl<LevelTbl>().GetData(2).grade);
            Assert.Equal(2, tables.GetTbl<GradeTbl>().GetData(E_GRADE.RARE).level);
            Assert.Empty(m_errors.ToString());
        }

        [Fact]
        public void TableManager_LogsItsErrorsAndGivesNull()
        {
            TableManager tables = TableManager.Instance;
            tables.LoadTbl(typeof(ItemTbl), "Table", "item", false);
            tables.LoadTbl(typeof(ItemTbl), "Table", "item", false);
            tables.LoadTbl(typeof(LevelTbl), "Table", "missing", false);

            Assert.Null(tables.GetTbl<LevelTbl>());
            Assert.Null(tables.GetTbl<ItemTbl>().GetData("9RARE"));
            string errors = m_errors.ToString();
            Assert.Contains("Already Loaded Table : CommonFramework.Tests.ItemTbl", errors);
            Assert.Contains("No have missing CSV file", errors);
            Assert.Contains("No Loaded Tbl : CommonFramework.Tests.LevelTbl", errors);
            Assert.Contains("No Key. Table : ItemPropertyRow\nKey : 9RARE", errors);
        }
    }
}
