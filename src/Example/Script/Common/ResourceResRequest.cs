using UnityEngine;
using UnityEngine.Events;

namespace CommonFramework
{
    /// <summary>
    /// Resource mode (not from asset bundle) resource request class (mainly used for return texture, or other assets, but no prefab)
    /// </summary>
    public sealed partial class ResourceResRequest : ResRequest
    {
        // Object data
        private ResourceRequest m_resourceRequest;
        private bool m_isNeedOrigin;

        /// <summary>
        /// Constructor
        /// </summary>
        public ResourceResRequest(ResourceRequest resourceRequest, string bundleName, string resourceName, bool isNeedOrigin = false)
            : base(bundleName, resourceName)
        {
            m_resourceRequest = resourceRequest;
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
                if (m_resourceRequest != null && m_resourceRequest.isDone)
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
            // Call only after IsDone. Prefabs give a new instance per call, tagged for the pool
            // when isNeedOrigin is set; other assets come back as loaded.
            return InstantiateAsset<T>(m_resourceRequest.asset, m_isNeedOrigin);
        }
    }
}
