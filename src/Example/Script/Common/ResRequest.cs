using UnityEngine;
using UnityEngine.Events;

namespace CommonFramework
{
    /// <summary>
    /// Resource request abasract class
    /// </summary>
    public abstract class ResRequest
    {
        // Data
        protected string m_bundleName = string.Empty;
        protected string m_resourceName = string.Empty;

        /// <summary>
        /// Constructor
        /// </summary>
        protected ResRequest(string bundleName, string resourceName)
        {
            m_bundleName = bundleName;
            m_resourceName = resourceName;
        }

        /// <summary>
        /// Get asset, request the asset type, and use folling IsDone to check is asyc at second time
        /// </summary>
        /// <typeparam name="T">UnityEngine.GameObject</typeparam>
        /// <returns>T</returns>
        public abstract T GetAsset<T>() where T : UnityEngine.Object;

        /// <summary>
        /// Check if the async request is done
        /// </summary>
        /// <returns>Done or not</returns>
        public abstract bool IsDone { get; }

        /// <summary>
        /// Asset as T: a prefab gives a new instance on each call, registered to the object pool when the origin is needed
        /// </summary>
        protected T InstantiateAsset<T>(Object asset, bool isNeedOrigin) where T : UnityEngine.Object
        {
            // Non-GameObject assets such as textures come back as the loaded asset itself, not a
            // copy.
            GameObject prefab = asset as GameObject;
            if (prefab == null)
            {
                return asset as T;
            }

            // A new instance on every call.
            GameObject obj = FrameworkDefinition.Instantiate(prefab);
            if (isNeedOrigin)
            {
                // Tags the copy with its bundle and resource names so ReturnObject files it under
                // the matching pool key.
                ObjectPoolManager.ObjectPoolCtrlInit(obj, m_bundleName, m_resourceName);
            }
            // Null when T is neither GameObject nor a base type of it.
            return obj as T;
        }
    }
}
