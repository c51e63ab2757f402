using UnityEngine;
using UnityEngine.Events;

namespace CommonFramework
{
    /// <summary>
    /// ObjectPool mode resource request class
    /// </summary>
    public sealed partial class ObjectPoolResRequest : ResRequest
    {
        // Object data
        private Object m_asset;

        /// <summary>
        /// Constructor
        /// </summary>
        public ObjectPoolResRequest(Object asset, string resourceName)
            : base(string.Empty, resourceName)
        {
            m_asset = asset;
        }

        /// <summary>
        /// Check if the async request is done
        /// </summary>
        /// <returns>Done or not</returns>
        public override bool IsDone
        {
            get
            {
                // Pooled objects already exist, so the request is done at once; a null object
                // never reports done.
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
            // Returns the pooled object itself, not a copy, so repeated calls give the same
            // object; null when it is not a T.
            return m_asset as T;
        }
    }
}
