/*
 * Collects the InteractableModule components on the manager's GameObject at Awake and registers
 * each one, disabling it so the manager drives it. Unregister hands a module back by re-enabling
 * it. Subclasses can override Register, Unregister or the parameterless Initialize to change how
 * modules are gathered.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Interaction
{
    public abstract class InteractableManager<T, TList> : InteractableObject<T>, Patterns.Modularity.IModuleList<TList> where T : MonoBehaviour where TList : InteractableModule
    {
        [SerializeField]
        protected internal List<TList> _modules = new List<TList>();

        public List<TList> Modules => _modules;

        /// <summary>
        /// Replaces the list outright, and modules passed here are not disabled.
        /// </summary>
        public void Initialize(params TList[] states)
        {
            _modules = new List<TList>(states);
        }

        public virtual void Register(TList state)
        {
            // Skips duplicates and the manager itself, since GetComponents can return the manager
            // when it is also a TList.
            if (!_modules.Contains(state) && state != (this as Object))
            {
                _modules.Add(state);
                state.enabled = false;
            }
        }

        public virtual void Unregister(TList state)
        {
            if (_modules.Contains(state))
            {
                _modules.Remove(state);
                state.enabled = true;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            Initialize();
        }

        protected virtual void Initialize()
        {
            var list = GetComponents<TList>();
            foreach (var item in list)
            {
                Register(item);
            }
        }
    }
}
