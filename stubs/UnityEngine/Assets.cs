// Stand-in for the Unity engine (see README.md): asynchronous operations, Resources and asset bundles.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// An operation done at once, or on a later frame when it has work to finish then
    /// </summary>
    public class AsyncOperation
    {
        /// <summary> Operations that the next frame finishes </summary>
        internal static readonly List<AsyncOperation> s_pending = new List<AsyncOperation>();

        private readonly Action m_finish;

        public bool isDone { get; private set; }
        public float progress { get; private set; }

        internal AsyncOperation()
        {
            isDone = true;
            progress = 1f;
        }

        internal AsyncOperation(Action finish)
        {
            m_finish = finish;
            s_pending.Add(this);
        }

        internal static void FinishPending()
        {
            foreach (AsyncOperation operation in s_pending.ToList())
            {
                s_pending.Remove(operation);
                operation.m_finish();
                operation.progress = 1f;
                operation.isDone = true;
            }
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        /// <summary> Assets placed by the host part, by path "Folder/name" </summary>
        internal static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            return s_assets.TryGetValue(path, out Object asset) ? asset as T : null;
        }

        public static ResourceRequest LoadAsync(string path)
        {
            return new ResourceRequest { asset = Load<Object>(path) };
        }
    }

    public class AssetBundle : Object
    {
        internal readonly List<Object> m_assets = new List<Object>();

        public T LoadAsset<T>(string name) where T : Object
        {
            return m_assets.OfType<T>().FirstOrDefault(asset => asset.name == name);
        }

        public AssetBundleRequest LoadAssetAsync(string name)
        {
            return new AssetBundleRequest { asset = LoadAsset<Object>(name) };
        }
    }

    public class AssetBundleManifest : Object
    {
        internal string[] m_bundleNames;

        public string[] GetAllAssetBundles()
        {
            return (string[])m_bundleNames.Clone();
        }

        public Hash128 GetAssetBundleHash(string assetBundleName)
        {
            return new Hash128 { m_value = assetBundleName.GetHashCode() };
        }
    }

    public struct Hash128
    {
        internal int m_value;
    }
}
