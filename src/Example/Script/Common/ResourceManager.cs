/*
 * Loads assets either from AssetBundles downloaded at startup or from Resources folders, chosen by
 * IsAssetBundleMode. StartLoadAssetBundle downloads the platform manifest bundle and then every
 * bundle it lists into m_assetBundleRepo, and it must finish before the bundle getters can find
 * anything. Synchronous getters return the asset or a fresh instance. Async getters return a
 * ResRequest whose IsDone is polled before GetAsset is called. Non-origin async getters ask
 * ObjectPoolManager for a parked object first; the origin variants skip the pool and mark each
 * instance with its names so it can later be returned to the pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

namespace CommonFramework
{
    public sealed partial class ResourceManager : GameObjectSingleton<ResourceManager>
    {
        /// <summary>
        /// Assest bundle repository
        /// </summary>
        private Dictionary<string, AssetBundle> m_assetBundleRepo;

        /// <summary>
        /// Is AssetBundle Mode or Resource Mode
        /// </summary>
        public bool IsAssetBundleMode { get; set; }

        /// <summary>
        /// AssetBundle extension
        /// </summary>
        public string AssetBundleExtension { get; set; }

        /// <summary>
        /// AssetBundle download url
        /// </summary>
        public string AssetBundleDownloadUrl { get; set; }

        /// <summary>
        /// Is all asset load complete
        /// </summary>
        public bool IsAssetLoadComplete { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>        
        public ResourceManager()
        {
            // Keyed by the bundle names listed in the manifest; only LoadAssetBundle fills it.
            m_assetBundleRepo = new Dictionary<string, AssetBundle>();

            IsAssetLoadComplete = false;
            AssetBundleExtension = null;
            AssetBundleDownloadUrl = null;
        }

        /// <summary>
        /// InstantiateFromAsset
        /// </summary>
        /// <typeparam name="T">Asset<T></typeparam>
        /// <param name="bundleName">md5 name</param>
        /// <param name="resourceName">resource name</param>
        /// <param name="needOrigin">is return original resource object that matches paramater type</param>        
        /// <returns>Asset<T></returns>
        private T InstantiateFromAsset<T>(string bundleName, string resourceName, bool needOrigin = false) where T : UnityEngine.Object
        {
            // Stays null when not in bundle mode, when the bundle is not loaded, when the asset is
            // missing, or when CheckTextureResourceName classes the name as a texture.
            T reqAsset = default(T);

            // Bundle mode
            if (IsAssetBundleMode && m_assetBundleRepo.ContainsKey(bundleName))
            {
                var asset = m_assetBundleRepo[bundleName].LoadAsset<T>(resourceName);
                if (asset != null)
                {
                    if (FrameworkDefinition.CheckTextureResourceName(resourceName))
                    {
                        return reqAsset;
                    }
                    // A new copy is placed at INSTANTIATE_POS with no rotation; RestoreShader then
                    // gets it as a GameObject, or null for other asset types.
                    reqAsset = UnityEngine.Object.Instantiate(asset, FrameworkDefinition.INSTANTIATE_POS, Quaternion.identity);
                    FrameworkDefinition.RestoreShader(reqAsset as GameObject);
                }
            }

            return reqAsset;
        }

        /* Get resource */

        /// <summary>
        /// resrouce = > prefab (texture : asset itself)
        /// </summary>
        public T GetResourceAtAssetBundle<T>(string bundleName, string resourceName) where T : UnityEngine.Object
        {
            // Lowercased to match the repository keys, since Unity stores AssetBundle names in
            // lowercase; resourceName is used unchanged.
            bundleName = bundleName.ToLower();

            // Texture names return the loaded asset itself, never an instance; outside bundle mode
            // they give null.
            if (FrameworkDefinition.CheckTextureResourceName(resourceName))
            {
                if (IsAssetBundleMode && m_assetBundleRepo.ContainsKey(bundleName))
                {
                    return m_assetBundleRepo[bundleName].LoadAsset<T>(resourceName);
                }
                return null;
            }

            return InstantiateFromAsset<T>(bundleName, resourceName);
        }

        /// <summary>
        /// resrouce = > prefab
        /// </summary>
        public UnityEngine.Object GetResourceAtAssetBundle(string bundleName, string resourceName)
        {
            return GetResourceAtAssetBundle<UnityEngine.Object>(bundleName, resourceName);
        }

        /// <summary>
        /// resrouce = >prefab
        /// </summary>
        public ResRequest GetResourceAsyncAtAssetBundle(string bundleName, string resourceName, bool needOrigin = false, bool isCheckObjectPool = true)
        {
            bundleName = bundleName.ToLower();

            // A pool hit is returned already done. Example: ("UI", "Spark") looks up the pool key
            // "ui/Spark", because the name was lowercased first.
            if (isCheckObjectPool)
            {
                var obj = GameObjectSingleton<ObjectPoolManager>.Instance.GetObject(bundleName, resourceName);
                if (obj != null)
                {
                    return new ObjectPoolResRequest(obj, resourceName);
                }
            }

            // Bundle mode                        
            if (IsAssetBundleMode && m_assetBundleRepo.ContainsKey(bundleName))
            {
                // LoadAssetAsync starts loading now; BundleModeResRequest instantiates only when
                // GetAsset is called.
                return new BundleModeResRequest(m_assetBundleRepo[bundleName].LoadAssetAsync(resourceName), bundleName, resourceName, needOrigin);
            }

            // Null rather than a Resources fallback, so callers must handle it.
            return null;
        }

        /// <summary>
        /// Get origin resource : instantiate from asset bundle
        /// resrouce = > prefab
        /// </summary>
        public UnityEngine.Object GetOriginResourceAtAssetBundle(string bundleName, string resourceName)
        {
            bundleName = bundleName.ToLower();

            var obj = GameObjectSingleton<ObjectPoolManager>.Instance.GetObject(bundleName, resourceName);
            if (obj != null)
            {
                return obj;
            }

            // On a pool miss a fresh instance is made and given its bundle and resource name
            // through ObjectPoolCtrlInit, so it can later go back to the pool.
            var tempObj = InstantiateFromAsset<UnityEngine.Object>(bundleName, resourceName, true);
            ObjectPoolManager.ObjectPoolCtrlInit(tempObj, bundleName, resourceName);

            return tempObj;
        }

        /// <summary>
        /// Get original resource : instantiate from asset bundle
        /// resrouce = > prefab
        /// </summary>
        public ResRequest GetOriginResourceAsyncAtAssetBundle(string bundleName, string resourceName)
        {
            // needOrigin is on and the pool is skipped, so each GetAsset returns a new instance
            // that is ready for the pool.
            return GetResourceAsyncAtAssetBundle(bundleName, resourceName, true, false);
        }

        /* Get resource */

        /// <summary>
        /// Simple 
        /// resrouce = > texture, other resource file
        /// </summary>
        public T GetResource<T>(string path, string resourceName) where T : UnityEngine.Object
        {
            // The folder and name are joined with Path.Combine into one path relative to a
            // Resources folder, such as Prefabs plus Hero; gives null if nothing is found there.
            return Resources.Load<T>(Path.Combine(path, resourceName));
        }

        /// <summary>
        /// Simple 
        /// resrouce = > texture, other resource file
        /// </summary>
        public UnityEngine.Object GetResource(string path, string resourceName)
        {
            return GetResource<UnityEngine.Object>(path, resourceName);
        }

        /// <summary>
        /// Simple 
        /// resrouce = > texture, other resource file
        /// </summary>
        public ResRequest GetResourceAsync(string path, string resourceName, bool isCheckObjectPool = true)
        {
            // Unlike the bundle getters, path is not lowercased, so the pool key is
            // "path/resourceName" exactly as given.
            if (isCheckObjectPool)
            {
                var obj = GameObjectSingleton<ObjectPoolManager>.Instance.GetObject(path, resourceName);
                if (obj != null)
                {
                    return new ObjectPoolResRequest(obj, resourceName);
                }
            }
            // On a pool miss the load is always started; unlike the bundle variant, this never
            // returns null.
            return new ResourceResRequest(Resources.LoadAsync(Path.Combine(path, resourceName)), path, resourceName);
        }

        public ResRequest GetOriginResourceAsync(string path, string resourceName)
        {
            // Skips the pool and has ResourceResRequest pass the path and name to each created
            // instance's ObjectPoolCtrl.
            return new ResourceResRequest(Resources.LoadAsync(Path.Combine(path, resourceName)), path, resourceName, true);
        }

        /// <summary>
        /// Start load asset bundle
        /// </summary>
        public void StartLoadAssetBundle(Action callbackLoadComplete)
        {
            // In Resources mode there is nothing to download, so the callback runs synchronously.
            if (IsAssetBundleMode)
            {
                StartCoroutine(LoadAssetBundle(callbackLoadComplete));
            }
            else
            {
                if (callbackLoadComplete != null)
                    callbackLoadComplete();
            }
        }

        /// <summary>
        /// Load asset bundle
        /// </summary>
        private IEnumerator LoadAssetBundle(Action callbackLoadComplete)
        {
            // The RuntimePlatform name, such as Android, names both the server folder and the
            // manifest bundle.
            var platformName = Application.platform.ToString();

            // Load asset bundle
            if (!string.IsNullOrEmpty(AssetBundleDownloadUrl))
            {
                AssetBundle mainBundle = null;
                // For the Android platform the main bundle URL is
                // AssetBundleDownloadUrl/Android/Android.<AssetBundleExtension>.
                string downloadUrl = string.Format("{0}/{1}/{2}.{3}", AssetBundleDownloadUrl, platformName, platformName, AssetBundleExtension);
                var webRequest = UnityWebRequestAssetBundle.GetAssetBundle(downloadUrl);
                yield return webRequest.Send();
                mainBundle = DownloadHandlerAssetBundle.GetContent(webRequest);

                if (mainBundle == null)
                {
                    Debugger.Error("AssetBundle download failed : {0}", downloadUrl);
                }
                else
                {
                    // The main bundle holds the manifest, which lists every other bundle and its
                    // hash.
                    var mainAssetBundleManifest = mainBundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
                    var bundleNames = mainAssetBundleManifest.GetAllAssetBundles();
                    for (int i = 0; i < bundleNames.Length; i++)
                    {
                        downloadUrl = string.Format("{0}/{1}/{2}.{3}", AssetBundleDownloadUrl, platformName, bundleNames[i], AssetBundleExtension);
                        // Passing the manifest hash lets Unity's cache reuse a bundle whose hash
                        // is unchanged; a CRC of 0 skips the CRC check.
                        webRequest = UnityWebRequestAssetBundle.GetAssetBundle(downloadUrl, mainAssetBundleManifest.GetAssetBundleHash(bundleNames[i]), 0);
                        yield return webRequest.Send();
                        mainBundle = DownloadHandlerAssetBundle.GetContent(webRequest);

                        if (mainBundle == null)
                        {
                            // A failed bundle is logged and skipped, so it is absent from the
                            // repository; the loop goes on with the rest.
                            Debugger.Error("AssetBundle download failed : {0}", downloadUrl);
                        }
                        else
                        {
                            m_assetBundleRepo.Add(bundleNames[i], mainBundle);
                        }
                    }
                }
            }
            else
            {
                // With no URL nothing loads; the callback below still runs, so completion is
                // reported even when nothing was loaded.
                Debugger.Error("Wrong AssetBundle download url");
            }

            if (callbackLoadComplete != null)
                callbackLoadComplete();
        }
    }
}
