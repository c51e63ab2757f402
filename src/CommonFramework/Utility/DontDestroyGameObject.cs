/*
 * Keeps the component's object across scene loads from Awake onward.
 */
using UnityEngine;

namespace CommonFramework
{
    public class DontDestroyGameObject : MonoBehaviour
    {
        protected virtual void Awake()
        {
            DontDestroyOnLoad(this);
        }
    }
}
