/*
 * ScriptableObject lists of modules kept in a serialized list, plus a managable variant that looks
 * entries up by type. FirstOrCreate searches with FirstOrDefault. On a miss it calls the
 * subclass's Create and appends the result, so a later lookup with the same predicate finds that
 * entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Patterns.Portable;
using UnityEngine;




namespace Patterns.Modularity.ScriptableModularSystem {

    [Serializable]
    public abstract class ScriptableList<T> : ScriptableObject, IModuleList<T> where T : class
    {
        [SerializeField]
        protected internal List<T> _modules = new List<T>();

        public List<T> Modules { get { return _modules; } }

        public void Initialize(params T[] states)
        {
            // Replaces the list with a copy of the given array, so calling it with no arguments
            // leaves the list empty.
            _modules = new List<T>(states);
        }

        public void Register(T state)
        {
            // Adds without a duplicate check, so the same module can be listed twice.
            _modules.Add(state);
        }

        public void Unregister(T state)
        {
            _modules.Remove(state);
        }
    }


    public abstract class ScriptableManagableList<T> : ScriptableList<T>, IManagableList<T>
        where T : class, new()
    {
        public abstract TTarget Create<TTarget>() where TTarget : T, new();
        public abstract void Destroy<TTarget>() where TTarget : T, new();

        public TTarget FirstOrDefault<TTarget>(Func<T, bool> predicate = null) where TTarget : T
        {
            return (TTarget)_modules.FirstOrDefault(x => {
                // The type test comes first. The predicate runs only on entries that are already
                // TTarget, and a null predicate accepts any of them.
                var first = x is TTarget;
                if (first && predicate != null) {
                    first = predicate(x);
                }
                return first;
            });
        }

        public TTarget FirstOrCreate<TTarget>(Func<T, bool> predicate = null) where TTarget : T, new()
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
