using System.Collections.Generic;
using Patterns.Interfaces;
using System.Linq;
using Patterns.Portable;
using UnityEngine;
using System;




namespace Patterns.Modularity {
    /// <summary>
    /// [MonoList] counterpart for modules. Includes accessor for modularity.
    /// </summary>
    [Serializable]
    public abstract class MonoListModule<TList> : SerializableMonoModule, IModuleList<TList> where TList : class
    {
        [SerializeField]
        protected internal List<TList> _modules = new List<TList>();

        public List<TList> Modules { get { return _modules; } }

        /// <summary>
        /// Swaps in a new list, so references taken earlier from Modules keep the old contents.
        /// </summary>
        public void Initialize(params TList[] states)
        {
            _modules = new List<TList>(states);
        }

        /// <summary>
        /// Keeps each state at most once. Overrides such as ComponentsManagerBase also initialize
        /// the state here.
        /// </summary>
        public virtual void Register(TList state)
        {
            if (!_modules.Contains(state)) {
                _modules.Add(state);
            }
        }

        /// <summary>
        /// Removing a state that is not listed does nothing.
        /// </summary>
        public virtual void Unregister(TList state)
        {
            if (_modules.Contains(state)) {
                _modules.Remove(state);
            }
        }
    }


    /// <summary>
    /// Managable version of monolist module. Allows access to modules of TTarget type
    /// </summary>
    [Serializable]
    public abstract class MonoListManagerModule<TList> : MonoListModule<TList>, IManagableList<TList>
        where TList : class
    {
        public abstract TTarget Create<TTarget>() where TTarget : TList, new();
        public abstract void Destroy<TTarget>() where TTarget : TList, new();

        /// <summary>
        /// Returns the first module of TTarget type that matches the predicate, if given, or the default when none is listed.
        /// </summary>
        public virtual TTarget FirstOrDefault<TTarget>(Func<TList, bool> predicate = null) where TTarget : TList
        {
            return (TTarget)_modules.FirstOrDefault(x => x is TTarget && (predicate == null || predicate(x)));
        }

        /// <summary>
        /// Goes through Register, so overrides run for the created module and a duplicate is never
        /// added.
        /// </summary>
        public TTarget FirstOrCreate<TTarget>(Func<TList, bool> predicate = null) where TTarget : TList, new()
        {
            TTarget target = FirstOrDefault<TTarget>(predicate);
            if (target == null) {
                target = Create<TTarget>();
                Register(target);
            }
            return target;
        }
    }
}
