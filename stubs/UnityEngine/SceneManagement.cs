// Stand-in for the Unity engine (see README.md): scenes declared by the host part, loaded by build index or name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public class Scene
    {
        internal readonly List<GameObject> m_roots = new List<GameObject>();
        internal int m_buildIndex = -1;

        public string name { get; internal set; }

        public void GetRootGameObjects(List<GameObject> rootGameObjects)
        {
            rootGameObjects.Clear();
            rootGameObjects.AddRange(m_roots);
        }
    }

    public static class SceneManager
    {
        /// <summary> Scenes in build order: a name and the method that creates its objects </summary>
        internal static readonly List<KeyValuePair<string, Action>> s_buildScenes = new List<KeyValuePair<string, Action>>();
        /// <summary> Loaded scenes, the one of the objects kept by DontDestroyOnLoad first </summary>
        internal static readonly Scene s_dontDestroyScene = new Scene { name = "DontDestroyOnLoad" };
        internal static Scene s_activeScene = new Scene { name = "Untitled" };
        internal static readonly List<Scene> s_loadedScenes = new List<Scene> { s_dontDestroyScene, s_activeScene };
        internal static Scene s_buildingScene;

        /// <summary> Where a new root object goes: the scene being built, else the active one </summary>
        internal static Scene SceneForNewObjects
        {
            get { return s_buildingScene ?? s_activeScene; }
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= s_buildScenes.Count)
            {
                Debug.LogError(string.Format("Scene with build index {0} couldn't be loaded", sceneBuildIndex));
                return null;
            }
            return new AsyncOperation(() => LoadScene(sceneBuildIndex, mode));
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return LoadSceneAsync(s_buildScenes.FindIndex(scene => scene.Key == sceneName), mode);
        }

        public static Scene GetSceneByBuildIndex(int sceneBuildIndex)
        {
            return s_loadedScenes.LastOrDefault(scene => scene.m_buildIndex == sceneBuildIndex);
        }

        public static Scene GetSceneByName(string name)
        {
            return s_loadedScenes.LastOrDefault(scene => scene.name == name);
        }

        public static Scene GetActiveScene()
        {
            return s_activeScene;
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!s_loadedScenes.Contains(scene))
            {
                return false;
            }
            s_activeScene = scene;
            return true;
        }

        /// <summary>
        /// Single: every loaded scene but the DontDestroyOnLoad one is destroyed first, and the new one is the active one
        /// </summary>
        internal static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (Scene loadedScene in s_loadedScenes.Where(loadedScene => loadedScene != s_dontDestroyScene).ToList())
                {
                    loadedScene.m_roots.ToList().ForEach(Object.Destroy);
                    s_loadedScenes.Remove(loadedScene);
                }
            }

            var scene = new Scene { name = s_buildScenes[sceneBuildIndex].Key, m_buildIndex = sceneBuildIndex };
            s_loadedScenes.Add(scene);
            if (mode == LoadSceneMode.Single)
            {
                s_activeScene = scene;
            }

            s_buildingScene = scene;
            try
            {
                s_buildScenes[sceneBuildIndex].Value();
            }
            finally
            {
                s_buildingScene = null;
            }
        }
    }
}
