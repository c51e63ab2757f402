using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace CommonFramework.Tests
{
    public enum E_SCENE
    {
        NONE = -1,
        TITLE,
        LOADING,
        GAME,
        EXTRA
    }

    public class RecordingSceneMain : BaseSceneMain
    {
        public List<string> m_log;

        public override IEnumerator PreloadScene()
        {
            m_log.Add(name + ".Preload");
            yield return null;
        }

        public override void EnterScene()
        {
            m_log.Add(name + ".Enter");
        }

        public override void ExitScene()
        {
            m_log.Add(name + ".Exit");
        }
    }

    public class SceneTests : HostTest
    {
        private readonly List<string> m_log = new List<string>();
        private readonly SceneController m_controller;

        public SceneTests()
        {
            foreach (string sceneName in new[] { "Title", "Loading", "Game", "Extra" })
            {
                Host.AddScene(sceneName, () =>
                {
                    RecordingSceneMain sceneMain = new GameObject(FrameworkDefinition.SCENE_MAIN_GAME_OBJECT_NAME).AddComponent<RecordingSceneMain>();
                    sceneMain.name = sceneName;
                    sceneMain.m_log = m_log;
                });
            }

            // the managers are kept on a DontDestroyOnLoad object, as a game keeps them
            var managers = new GameObject("Managers");
            managers.AddComponent<DontDestroyGameObject>();
            m_controller = managers.AddComponent<SceneController>();
            managers.AddComponent<ResourceManager>();
            managers.AddComponent<ObjectPoolManager>();
            Host.LoadFirstScene();
            m_controller.InitSceneManager(0, 1, new List<int> { 0 }, InitUI, () => m_log.Add("UI.Clear"));
        }

        private IEnumerator InitUI()
        {
            m_log.Add("UI.Init");
            yield break;
        }

        /// <summary> Runs frames, then gives the log so far and clears it </summary>
        private string[] Run()
        {
            RunFrames(20);
            string[] log = m_log.ToArray();
            m_log.Clear();
            return log;
        }

        [Fact]
        public void ChangeScene_GoesThroughTheLoadingSceneUnlessListed()
        {
            m_controller.StartScene();
            Assert.Equal(new[] { "Title.Preload", "UI.Init", "Title.Enter" }, Run());
            Assert.Equal(0, m_controller.CurrentSceneIndex);
            ObjectPoolCtrl pooled = new GameObject("Pooled").AddComponent<ObjectPoolCtrl>();
            ObjectPoolManager.Instance.ReturnObject(pooled);
            Scene title = SceneManager.GetActiveScene();
            var titleRoots = new List<GameObject>();
            title.GetRootGameObjects(titleRoots);

            m_controller.ChangeScene(E_SCENE.GAME);
            Assert.Equal(new[] { "UI.Clear", "Title.Exit", "Loading.Preload", "UI.Init", "Loading.Enter", "Game.Preload", "UI.Clear", "Loading.Exit", "UI.Init", "Game.Enter" }, Run());
            Assert.Equal((2, 1f, "Game"), (m_controller.CurrentSceneIndex, m_controller.SceneLoadProgress, SceneManager.GetActiveScene().name));
            Assert.False(pooled || titleRoots[0]);
            var gameRoots = new List<GameObject>();
            SceneManager.GetActiveScene().GetRootGameObjects(gameRoots);
            Assert.Equal("Game", gameRoots[0].GetComponent<RecordingSceneMain>().name);

            m_controller.ChangeScene(E_SCENE.TITLE);
            Assert.Equal(new[] { "UI.Clear", "Game.Exit", "Title.Preload", "UI.Init", "Title.Enter" }, Run());
        }

        [Fact]
        public void AddScene_LoadsAnAdditiveSceneBesideTheCurrentOne()
        {
            m_controller.StartScene();
            Run();

            m_controller.AddScene(E_SCENE.EXTRA);
            Assert.Equal(new[] { "Extra.Enter" }, Run());
            Assert.Equal("Extra", m_controller.AdditiveSceneName);
            Assert.NotNull(SceneManager.GetSceneByName("Title"));
            m_controller.AddScene(E_SCENE.EXTRA);
            Assert.Equal(new[] { "Extra.Exit", "Extra.Enter" }, Run());
        }

        [Fact]
        public void AssetBundleMode_ChangesAndAddsScenesByName()
        {
            ResourceManager.Instance.IsAssetBundleMode = true;
            m_controller.StartScene();
            Run();

            m_controller.ChangeScene(E_SCENE.GAME, "scenes", "Game");
            Assert.Equal(new[] { "UI.Clear", "Title.Exit", "Loading.Preload", "UI.Init", "Loading.Enter", "UI.Clear", "Loading.Exit", "Game.Preload", "UI.Init", "Game.Enter" }, Run());
            m_controller.ChangeScene(E_SCENE.TITLE, "scenes", "Title");
            Assert.Equal(new[] { "UI.Clear", "Game.Exit", "Title.Preload", "UI.Init", "Title.Enter" }, Run());
            Assert.Equal(0, m_controller.CurrentSceneIndex);
            m_controller.AddScene("scenes", "Extra");
            Assert.Equal(new[] { "Extra.Enter" }, Run());
            Assert.Empty(m_errors.ToString());
        }

        [Fact]
        public void StartThisSceneToolAndErrors_LoadNothingMore()
        {
            m_controller.StartThisScene();
            Assert.Equal(new[] { "UI.Init", "Title.Enter" }, Run());

            m_controller.ChangeSceneForTool(E_SCENE.GAME, "scenes", "Game");
            m_controller.ChangeScene(E_SCENE.NONE);
            m_controller.ChangeScene(E_SCENE.GAME, "scenes", string.Empty);
            m_controller.AddScene(E_SCENE.NONE);
            m_controller.AddScene("scenes", string.Empty);
            m_controller.ChangeSceneForTool(E_SCENE.GAME, string.Empty, "Game");
            m_controller.ChangeScene(E_SCENE.GAME, "scenes", "Game");
            m_controller.AddScene("scenes", "Extra");

            Assert.Empty(Run());
            Assert.Equal("Title", SceneManager.GetActiveScene().name);
            Assert.Equal(2, m_errors.ToString().Split("Not Exist SceneIndex : NONE").Length - 1);
            Assert.Equal(2, m_errors.ToString().Split("Not Exist SceneName : ").Length - 1);
            Assert.Contains("Additive Scene Name is Empty", m_errors.ToString());
            Assert.Equal(2, m_errors.ToString().Split("Not AssetBundle Mode : scenes/").Length - 1);
        }
    }
}
