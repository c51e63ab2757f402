using UnityEngine;
using UnityEngine.Events;

namespace CommonFramework
{
    /// <summary>
    /// AssetBundle mode resource request class
    /// </summary>
    public sealed partial class BundleModeResRequest : ResRequest
    {
        // Object data
        private AssetBundleRequest m_assetBundleRequest;
        private bool m_isNeedOrigin;
        /// <summary>
        /// Constructor
        /// </summary>
        public BundleModeResRequest(AssetBundleRequest assetBundleRequest, string bundleName, string resourceName, bool isNeedOrigin = false)
            : base(bundleName, resourceName)
        {
            m_assetBundleRequest = assetBundleRequest;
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
                // Done only once a request exists and Unity reports it finished; a null request
                // never reports done.
                if (m_assetBundleRequest != null && m_assetBundleRequest.isDone)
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
            // Reads the request's asset, so call only after IsDone. Each call instantiates a new
            // copy when the asset is a prefab.
            T asset = InstantiateAsset<T>(m_assetBundleRequest.asset, m_isNeedOrigin);
            // For non-GameObject assets such as textures, the cast gives null.
            FrameworkDefinition.RestoreShader(asset as GameObject);
            return asset;
        }
    }
}
