using UnityEngine;




namespace Patterns.Modularity {


    /// <summary>
    /// Base class for any type of module. Links data to some parent entity. Forget about pointing back and forth.
    /// </summary>
    public abstract class Module<T> : IModule<T> where T : class
    {

        [SerializeField]
        private T _entity;

        /// <summary>
        /// The entity is fixed at construction, since it has no setter.
        /// </summary>
        protected Module(T entity)
        {
            _entity = entity;
        }

        public T Entity { get { return _entity; } }
    }

}
