using UnityEngine;

namespace Patterns.Portable.Singletons
{
    /// <summary>
    /// Scene singleton: the first instance that wakes registers itself; Instance finds one in the
    /// loaded scenes when none has registered yet. A destroyed instance clears the slot.
    /// </summary>
    public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                    _instance = FindObjectOfType<T>();
                return _instance;
            }
        }

        public static bool HasInstance
        {
            get { return Instance != null; }
        }

        protected virtual void Awake()
        {
            if (_instance == null)
            {
                _instance = this as T;
            }
            else if (_instance != this)
            {
                Debug.LogWarning("[SingletonMono] Second instance of " + typeof(T).Name + " on " + name);
            }
        }

        protected virtual void OnDestroy()
        {
            if (ReferenceEquals(_instance, this))
                _instance = null;
        }
    }
}
