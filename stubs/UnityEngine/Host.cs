// Stand-in for the Unity engine (see README.md): the host API, the only part that is not Unity's.
// The example and the tests play the Unity editor's and player's part through it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary> Declares the next scene in build order: its name and the method that creates its objects </summary>
        public static void AddScene(string name, Action build)
        {
            SceneManager.s_buildScenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        /// <summary> Loads the scene of build index 0, as the player does when it starts </summary>
        public static void LoadFirstScene()
        {
            SceneManager.LoadScene(0, LoadSceneMode.Single);
        }

        /// <summary> A new prefab: a game object of no scene, that gets no messages </summary>
        public static GameObject Prefab(string name)
        {
            return new GameObject(name, null);
        }

        public static TextAsset Text(string name, string text)
        {
            return new TextAsset { name = name, text = text };
        }

        /// <summary> Places an asset at a Resources path "Folder/name" </summary>
        public static void PlaceResource(string path, Object asset)
        {
            Resources.s_assets[path] = asset;
        }

        /// <summary> The manifest that a main bundle holds </summary>
        public static AssetBundleManifest Manifest(params string[] bundleNames)
        {
            return new AssetBundleManifest { name = "AssetBundleManifest", m_bundleNames = bundleNames };
        }

        /// <summary> Serves a bundle of these assets (found by their names) at this url </summary>
        public static AssetBundle ServeBundle(string url, params Object[] assets)
        {
            var bundle = new AssetBundle { name = url };
            bundle.m_assets.AddRange(assets);
            UnityWebRequest.s_server[url] = bundle;
            return bundle;
        }

        /// <summary> A shader that Shader.Find finds </summary>
        public static Shader DeclareShader(string name)
        {
            var shader = new Shader { name = name };
            Shader.s_shaders.Add(shader);
            return shader;
        }

        /// <summary> Sets a field as the inspector does, private and inherited ones too </summary>
        public static void SetField(object target, string fieldName, object value)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (field != null)
                {
                    field.SetValue(target, value);
                    return;
                }
            }
            throw new MissingFieldException(target.GetType().Name, fieldName);
        }

        /// <summary>
        /// One frame: pending operations finish, then Start, Update, repeated invokes and coroutines
        /// </summary>
        public static void RunFrame(float deltaTime = 1f / 60f)
        {
            Time.deltaTime = deltaTime;
            Time.s_time += deltaTime;
            AsyncOperation.FinishPending();

            List<MonoBehaviour> behaviours = SceneManager.s_loadedScenes.SelectMany(scene => scene.m_roots.ToList())
                .SelectMany(root => root.GetComponentsInChildren<MonoBehaviour>(false))
                .ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(behaviour => !behaviour.m_isStarted))
            {
                behaviour.m_isStarted = true;
                behaviour.Call("Start");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(behaviour => behaviour && behaviour.gameObject.IsActive))
            {
                behaviour.Call("Update");
            }

            MonoBehaviour.RunRepeatings();
            Coroutine.ResumeAll();
        }

        /// <summary> Destroys every object and forgets scenes, assets, shaders, saved values and time </summary>
        public static void Reset()
        {
            foreach (Scene scene in SceneManager.s_loadedScenes)
            {
                scene.m_roots.ToList().ForEach(Object.Destroy);
            }
            SceneManager.s_buildScenes.Clear();
            SceneManager.s_loadedScenes.RemoveAll(scene => scene != SceneManager.s_dontDestroyScene);
            SceneManager.s_activeScene = new Scene { name = "Untitled" };
            SceneManager.s_loadedScenes.Add(SceneManager.s_activeScene);

            Coroutine.s_running.Clear();
            MonoBehaviour.s_repeatings.Clear();
            AsyncOperation.s_pending.Clear();
            Resources.s_assets.Clear();
            UnityWebRequest.s_server.Clear();
            Shader.s_shaders.Clear();
            PlayerPrefs.s_values.Clear();
            Time.s_time = 0f;
            Time.deltaTime = 0f;
        }
    }
}
