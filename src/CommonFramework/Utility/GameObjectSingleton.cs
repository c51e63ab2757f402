/*
 * Lazily finds or creates the one component of type T for the current scene, without marking it
 * persistent. OnDestroy clears the cached instance, so the next access searches or creates again.
 */
using UnityEngine;

namespace CommonFramework
{
    public abstract class GameObjectSingleton<T> : MonoBehaviour where T : Component
    {
        private static T _instance;
        
        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    // FindObjectsOfType sees only active objects. With none, a new GameObject
                    // named after T is made at the origin. With two or more, an error is logged
                    // and null is returned, with a fresh search on the next access.
                    Object[] instances = FindObjectsOfType(typeof(T));
        
                    if (instances.Length == 0)
                    {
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

        // static Instance가 계속 붙잡고 있기 때문에 releard 될 수 없는 문제가 발생... MemoryProfiler로 분석... 이러한 사태(?) 해결
        protected virtual void OnDestroy()
        {
            _instance = null;
        }
    }
}
