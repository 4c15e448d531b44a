/*
 * Generic manager base whose Entity is the stored entity cast to TParent, or null when the cast
 * fails. Create obtains a TTarget through FindChildOrCreateComponent and points it at this manager
 * without listing it. Destroy removes the first listed TTarget from the list before destroying it.
 */
using System.Collections.Generic;
using Patterns.Modularity;
using Patterns.Modularity.ScriptableModularSystem;
using Patterns.Portable.Extensions;
using UnityEngine;




namespace Game.Environment {
    public abstract class LogicComponentManager<TList, TParent> : MonoListManagerModule<TList>
        where TList : MonoBehaviour, Patterns.Interfaces.IInitializable<MonoBehaviour>
        where TParent : class
    {

        public TParent Entity
        {
            get
            {
                return _entity as TParent;
            }
        }

        public override TTarget Create<TTarget>()
        {
            TTarget module = gameObject.FindChildOrCreateComponent<TTarget>();
            module.Initialize(this);
            return module;
        }

        public override void Destroy<TTarget>()
        {
            TTarget module = FirstOrDefault<TTarget>();
            if (module != null) {
                _modules.Remove(module);
                Destroy(module);
            }
        }
    }
}
