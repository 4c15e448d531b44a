using Patterns.Interfaces;
using UnityEngine;




namespace Patterns.Modularity {
    /// <summary>
    /// This class is replacement for the non serializable module. Same functionality but mono behaviour and serializable data entity
    /// </summary>
    public abstract class MonoModule<T> : MonoBehaviour, IModule<T>, IInitializable<T> where T : class
    {
        [SerializeField]
        protected T _entity;
        protected bool _tryFind;

        /// <summary>
        /// Looks up T on the same object once when no entity is set. _tryFind stops repeated
        /// lookups even when none is found, and Initialize does not reset it.
        /// </summary>
        public virtual T Entity
        {
            get
            {
                if (_entity == null && !_tryFind) {
                    _entity = GetComponent<T>();
                    _tryFind = true;
                }
                return _entity;
            }
        }

        public virtual void Initialize(T data)
        {
            _entity = data;
        }
    }
}
