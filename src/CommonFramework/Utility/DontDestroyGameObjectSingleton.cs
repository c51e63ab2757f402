/*
 * Lazily finds or creates the one component of type T and keeps it across scene loads. Awake marks
 * it persistent, and nothing here clears the cached instance.
 */
using UnityEngine;

namespace CommonFramework
{
    public abstract class DontDestroyGameObjectSingleton<T> : MonoBehaviour where T : Component
    {
        private static T _instance;
        
        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    // FindObjectsOfType sees only active objects. With none, it builds a new
                    // GameObject named after T, whose Awake runs during AddComponent. With two or
                    // more, it logs an error and returns null, and it searches again on the next
                    // access.
                    Object[] instances = FindObjectsOfType(typeof(T));
        
                    if (instances.Length == 0)
                    {
                        Debugger.Log("[{0}] Instance Creating", typeof(T).Name);

                        GameObject gameObject = new GameObject();
                        gameObject.name       = typeof(T).Name;
                        FrameworkDefinition.ResetTransform(gameObject.transform);
        
                        _instance = gameObject.AddComponent<T>();
                    }
                    else if (instances.Length == 1)
                    {
                        _instance = instances[0] as T;
                    }
                    else
                    {
                        Debug.LogError(string.Format("{0} Class is Singleton. Must exist only One.", typeof(T).Name));
                    }
                }
                return _instance;
            }
        }

        protected virtual void Awake()
        {
            DontDestroyOnLoad(this);
        }
    }
}
