/*
 * ScriptableObject module that holds a serialized reference to its entity, which Initialize sets.
 */
using System;
using Patterns.Interfaces;
using UnityEngine;




namespace Patterns.Modularity.ScriptableModularSystem {
    /// <summary>
    /// Replacement for MonoModuleSystem
    /// </summary>
    [Serializable]
    public abstract class ScriptableModule<T> : ScriptableObject, IModule<T>, IInitializable<T> where T : class
    {
        [SerializeField]
        protected T _entity;

        public T Entity
        {
            get
            {
                return _entity;
            }
        }

        /// <summary>
        /// Entity returns whatever was last passed here, and an override that skips this base call
        /// leaves it unchanged.
        /// </summary>
        public virtual void Initialize(T data)
        {
            _entity = data;
        }
    }
}
