using System.Collections.Generic;
using Patterns.Interfaces;
using System.Linq;
using Patterns.Portable;
using UnityEngine;
using System;




namespace Patterns.Modularity {
    /// <summary>
    /// [ModuleList] extension. Since all interaction along side MonoBehviour is settled here. Could not mask out from the Modularity
    /// </summary>
    [Serializable]
    public abstract class MonoList<TList> : MonoBehaviour, IModuleList<TList>
        where TList : class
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
        /// A state already in the list is ignored, so each state appears at most once.
        /// </summary>
        public void Register(TList state)
        {
            if (!_modules.Contains(state)) {
                _modules.Add(state);
            }
        }

        /// <summary>
        /// Removing a state that is not listed does nothing.
        /// </summary>
        public void Unregister(TList state)
        {
            if (_modules.Contains(state)) {
                _modules.Remove(state);
            }
        }
    }

    public abstract class MonoListManager<TList> : MonoList<TList>, IManagableList<TList>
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
        /// A created module is appended directly, without Register's duplicate check.
        /// </summary>
        public TTarget FirstOrCreate<TTarget>(Func<TList, bool> predicate = null) where TTarget : TList, new()
        {
            var target = FirstOrDefault<TTarget>(predicate);
            if (target == null) {
                target = Create<TTarget>();
                _modules.Add(target);
            }
            return target;
        }
    }
}
