/*
 * Abstract state contract for one entity type, derived directly from UnityEngine.Object.
 * Subclasses supply whether the state is active or ended, its entity, and the Enter, Execute and
 * Exit steps. IsInteruptable reports a private flag.
 */
using System;
using Patterns.Interfaces;
using Patterns.Modularity.ScriptableModularSystem;
using UnityEngine;




namespace Patterns.Modularity.ScriptableModularSystem {
    /// <summary>
    /// Same as [ScriptableMachineManager] utility, but targets single entity type to work with.
    /// </summary>
    public abstract class ScriptableMachineModule<T> : UnityEngine.Object, IInitializableModule<T>, IState, IModule<T>, IInitializable<T>
        where T : class
    {
        /// <summary>
        /// Private and read only through IsInteruptable; as a bool it starts false.
        /// </summary>
        bool _isInteruptable;

        public bool IsInteruptable
        {
            get
            {
                return _isInteruptable;
            }
        }

        public abstract bool IsActive { get; }

        public abstract bool IsEnded { get; }

        public abstract T Entity { get; }

        public abstract void Enter();

        public abstract void Execute();

        public abstract void Exit();

        public void Initialize(T data)
        {

        }
    }
}
