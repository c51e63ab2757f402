/*
 * Gives a plain class one lazily created shared instance: Instance builds it with new T() on first
 * access, and OnDestroy drops it so the next access builds a fresh one.
 */
namespace CommonFramework
{
    public abstract class ClassSingleton<T> where T : class, new()
    {
        private static T _instance;
        
        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new T();
                }
                return _instance;
            }
        }

        public virtual void OnDestroy()
        {
            _instance = null;
        }
    }
}
