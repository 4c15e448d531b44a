/*
 * Plain, non-serialized list of modules that are tied to a TParent entity.
 */
using System.Collections.Generic;
using Patterns.Modularity.ScriptableModularSystem;
using Patterns.Portable.SimpleStateMachine;
using Patterns.Portable.Extensions;
using UnityEngine;




namespace Patterns.Modularity {
    /// <summary>
    /// Non serialized ScriptableStateMachine and ModuleList with executable Modules
    /// </summary>
    public abstract class ModuleList<TParent, TModule> : IModuleList<TModule>
        where TParent : class
        where TModule : Module<TParent>
    {

        protected List<TModule> _modules = new List<TModule>();

        public List<TModule> Modules { get { return _modules; } }

        public void Initialize(params TModule[] states)
        {
            // Initialize replaces rather than appends: the list is cleared first, so calling it
            // with no arguments empties it.
            _modules.Clear();
            _modules.AddRange(states);
        }

        public void Register(TModule item)
        {
            // There is no duplicate check here; Unregister removes only the first matching entry.
            _modules.Add(item);
        }

        public void Unregister(TModule item)
        {
            _modules.Remove(item);
        }
    }
}
