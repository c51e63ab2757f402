using UnityEngine;
using UnityEngine.Events;

namespace CommonFramework
{
    /// <summary>
    /// Non AssetBundle mode resource request class
    /// </summary>
    public sealed partial class NonBundleModeResRequest : ResRequest
    {
        // Object data
        private Object m_asset;
        private bool m_isNeedOrigin;
        /// <summary>
        /// Constructor
        /// </summary>
        public NonBundleModeResRequest(Object asset, string bundleName, string resourceName, bool isNeedOrigin = false)
            : base(bundleName, resourceName)
        {
            m_asset = asset;
            m_isNeedOrigin = isNeedOrigin;
        }

        /// <summary>
        /// Check if the async request is done
        /// </summary>
        /// <returns>Done or not</returns>
        public override bool IsDone
        {
            get
            {
                // Done as soon as an asset was given, with no async step; a null asset never
                // reports done.
                if (m_asset != null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Get asset
        /// </summary>
        public override T GetAsset<T>()
        {
            // Prefabs give a new instance per call, set up for the object pool when isNeedOrigin
            // is set; other assets come back as loaded.
            return InstantiateAsset<T>(m_asset, m_isNeedOrigin);
        }
    }
}
