using UnityEngine;

namespace Patterns.Portable.Singletons
{
    /// <summary>
    /// Singleton that creates its own GameObject on first access when the scene holds none.
    /// With DontDestroy the object survives scene loads.
    /// </summary>
    public class AutoMonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;
        private static bool _quitting;

        public virtual bool DontDestroy { get; protected set; }

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                    if (_instance == null && !_quitting)
                    {
                        // AddComponent runs Awake, which registers the new instance.
                        var go = new GameObject(typeof(T).Name);
                        var created = go.AddComponent<T>();
                        if (_instance == null)
                            _instance = created;
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// True when an instance exists; never creates one.
        /// </summary>
        public static bool HasInstance
        {
            get
            {
                if (_instance == null)
                    _instance = FindObjectOfType<T>();
                return _instance != null;
            }
        }

        public virtual void Awake()
        {
            if (_instance == null)
            {
                _instance = this as T;
            }
            else if (_instance != this)
            {
                Debug.LogWarning("[AutoMonoSingleton] Second instance of " + typeof(T).Name + " on " + name + " removed");
                Destroy(this);
                return;
            }

            if (DontDestroy)
                DontDestroyOnLoad(gameObject);
        }

        protected virtual void OnApplicationQuit()
        {
            _quitting = true;
        }

        protected virtual void OnDestroy()
        {
            if (ReferenceEquals(_instance, this))
                _instance = null;
        }
    }
}
