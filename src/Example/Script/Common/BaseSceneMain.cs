using System.Collections;
using UnityEngine;

namespace CommonFramework
{
    /// <summary>
    /// base scene main => needs to be inherited from another scene main class
    /// interface is for all scene except welcome scene
    /// </summary>
    public abstract class BaseSceneMain : MonoBehaviour
    {
        /// <summary>
        /// Enter scene
        /// </summary>
        public abstract void EnterScene();

        /// <summary>
        /// Exit scene
        /// </summary>
        public abstract void ExitScene();

        /// <summary>
        /// Pre load scene
        /// </summary>
        public virtual IEnumerator PreloadScene()
        {
            // Default preload only waits one frame; subclasses override it to yield their own
            // loading work across frames.
            yield return null;
        }
    }
}
