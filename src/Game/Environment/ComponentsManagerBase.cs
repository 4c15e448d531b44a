/*
 * Component manager that gathers the SerializableMonoModule components on its game object and
 * binds each to itself. On Awake, if it has no entity, it first registers itself with a
 * ComponentsManagerBase found on the same object, then runs Initialize. Register sets a module's
 * entity to this manager and Unregister sets it to null, but neither touches the manager itself.
 */
using Patterns.Modularity;
using Patterns.Modularity.ScriptableModularSystem;
using Patterns.Portable.Extensions;
using UnityEngine;




namespace Game.Environment {
    public abstract class ComponentsManagerBase : LogicComponentManager<SerializableMonoModule, ComponentsManagerBase>
    {

        protected virtual void Awake()
        {
            if (this.Entity == null) {
                ComponentsManagerBase manager = GetComponent<Environment.ComponentsManagerBase>();
                if (manager != null) {
                    manager.Register(this);
                }
            }
            Initialize();
        }

      

        public virtual void Initialize()
        {
            var components = this.GetComponents<SerializableMonoModule>();
            foreach (var component in components) {
                Register(component);
            }
        }

        public override void Register(SerializableMonoModule state)
        {
            base.Register(state);
            // When the manager registers itself, this check stops it from setting its own entity
            // to itself.
            if (state != this) {
                state.Initialize(this);
            }
        }

        public override void Unregister(SerializableMonoModule state)
        {
            base.Unregister(state);
            if (state != this) {
                state.Initialize(null);
            }
        }
    }
}
