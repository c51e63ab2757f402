using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CommonFramework.Example
{
    public enum E_SCENE
    {
        TITLE,
        LOADING,
        GAME
    }

    public enum E_UI
    {
        RESULT
    }

    public class ItemRow
    {
        [CSVTableKeyProperty] public int id { get; set; }
        public string name { get; set; }
        public int price { get; set; }
    }

    public class ItemTbl : BaseTbl<ItemRow>
    {
    }

    public class ResultUI : BaseUI<E_UI>
    {
        public override void Init()
        {
            Debug.Log("ResultUI ready");
        }
    }

    /// <summary> The game's UI manager: the result UI, created again at each scene </summary>
    public class ExampleUIManager : BaseUIManager<ExampleUIManager, E_UI>
    {
        public override IEnumerator Init()
        {
            GameObject prefab = ResourceManager.Instance.GetResource<GameObject>("UI", "ResultUI");
            CreateUI(FrameworkDefinition.Instantiate(prefab), E_UI_GROUP.POPUP, E_UI.RESULT);
            yield break;
        }

        public void OpenResult()
        {
            OpenBaseUI(E_UI.RESULT);
        }
    }

    /// <summary> Starts the scene controller on the first frame </summary>
    public class GameStarter : MonoBehaviour
    {
        private void Start()
        {
            SceneController.Instance.InitSceneManager((int)E_SCENE.TITLE, (int)E_SCENE.LOADING, new List<int>(), ExampleUIManager.Instance.Init, ExampleUIManager.Instance.Clear);
            SceneController.Instance.StartScene();
        }
    }

    public class TitleSceneMain : BaseSceneMain
    {
        public override void EnterScene()
        {
            Debug.Log("Enter Title");
            TableManager.Instance.LoadTbl(typeof(ItemTbl), "Table", "item", false);
            foreach (ItemRow row in TableManager.Instance.GetTbl<ItemTbl>().GetDataList())
            {
                Debug.Log(string.Format("Item {0}: {1}, {2} gold", row.id, row.name, row.price));
            }
            SceneController.Instance.ChangeScene(E_SCENE.GAME);
        }

        public override void ExitScene()
        {
            Debug.Log("Exit Title");
        }
    }

    public class LoadingSceneMain : BaseSceneMain
    {
        public override void EnterScene()
        {
            Debug.Log("Enter Loading");
        }

        public override void ExitScene()
        {
            Debug.Log("Exit Loading");
        }
    }

    public class GameSceneMain : BaseSceneMain
    {
        public static bool IsFinished { get; private set; }

        public override void EnterScene()
        {
            Debug.Log("Enter Game");
            ObjectPoolManager.Instance.RegisterObject("Prefab", "Coin", true, 3);
            ObjectPoolManager.Instance.RegisterStart(() =>
            {
                ResRequest first = ResourceManager.Instance.GetResourceAsync("Prefab", "Coin");
                ResRequest second = ResourceManager.Instance.GetResourceAsync("Prefab", "Coin");
                Debug.Log(string.Format("Got {0} from the pool: {1}, {2}", first.GetAsset<GameObject>().GetComponent<ObjectPoolCtrl>().ObjectName,
                    first is ObjectPoolResRequest, second is ObjectPoolResRequest));
                ExampleUIManager.Instance.OpenResult();
                Debug.Log("Result UI opened");
                IsFinished = true;
            });
        }

        public override void ExitScene()
        {
            Debug.Log("Exit Game");
        }
    }

    /// <summary>
    /// Plays Unity's part through the stand-in's host: declares the scenes and assets, loads the title and runs frames
    /// </summary>
    public static class Program
    {
        private const int MAX_FRAME_COUNT = 600;

        public static int Main()
        {
            Host.AddScene("Title", BuildTitle);
            Host.AddScene("Loading", () => NewSceneMain<LoadingSceneMain>());
            Host.AddScene("Game", () => NewSceneMain<GameSceneMain>());

            Host.PlaceResource("Table/item", Host.Text("item", "id,name,price\n1,Sword,100\n2,Shield,80"));
            GameObject coin = Host.Prefab("Coin");
            coin.AddComponent<ObjectPoolCtrl>();
            Host.PlaceResource("Prefab/Coin", coin);
            GameObject resultUI = Host.Prefab("ResultUI");
            resultUI.AddComponent<RectTransform>();
            resultUI.AddComponent<ResultUI>();
            Host.PlaceResource("UI/ResultUI", resultUI);

            Host.LoadFirstScene();
            for (int frame = 0; frame < MAX_FRAME_COUNT && !GameSceneMain.IsFinished; ++frame)
            {
                Host.RunFrame();
            }

            Debug.Log(GameSceneMain.IsFinished ? "Done" : "The game never reached its end");
            return GameSceneMain.IsFinished ? 0 : 1;
        }

        /// <summary> The title scene: its SceneMain, and the managers kept by DontDestroyOnLoad </summary>
        private static void BuildTitle()
        {
            var managers = new GameObject("Managers");
            managers.AddComponent<DontDestroyGameObject>();
            managers.AddComponent<SceneController>();
            managers.AddComponent<ResourceManager>();
            managers.AddComponent<ObjectPoolManager>();
            ExampleUIManager uiManager = managers.AddComponent<ExampleUIManager>();
            var groupParents = new Transform[(int)E_UI_GROUP.MAX];
            for (int i = 0; i < groupParents.Length; ++i)
            {
                groupParents[i] = new GameObject(((E_UI_GROUP)i).ToString()).transform;
                groupParents[i].SetParent(managers.transform);
            }
            Host.SetField(uiManager, "m_uiGroupParents", groupParents);
            managers.AddComponent<GameStarter>();

            NewSceneMain<TitleSceneMain>();
        }

        private static void NewSceneMain<T>() where T : BaseSceneMain
        {
            new GameObject(FrameworkDefinition.SCENE_MAIN_GAME_OBJECT_NAME).AddComponent<T>();
        }
    }
}
