using System;
using Patterns.Interfaces;
using UnityEngine;




namespace Patterns.Modularity.ScriptableModularSystem {
    /// <summary>
    /// 
    /// This class contains properties in state machine. 
    /// 
    /// </summary>
    public abstract class ScriptablePropertiesMachineManager<TParent, TModule> : ScriptableStateMachine<TParent, TModule>
       where TParent : class
       where TModule : UnityEngine.Object, Patterns.Modularity.ScriptableModularSystem.IState, Patterns.Modularity.ScriptableModularSystem.IConditionsManager, new()
    {

        /// <summary>
        /// Keeps all the the properties, could be accessed in the nested states
        /// </summary>
        [SerializeField]
        protected PropertyList m_Properties;

        public PropertyList Properties
        {
            get
            {
                return m_Properties;
            }
        }

        /// <summary>
        /// Finds or Creates missing property for the super states
        /// </summary>
        public TProperty GetProperty<TProperty>(string properyName) where TProperty : PropertyBase, new()
        {
            // Returns null when no property list is assigned.
            if (m_Properties == null) {
                return null;
            }
            // Finds the first property of TProperty with this name or creates one. A created
            // property is renamed, so "Default" becomes the requested name, for example "Jump".
            var property = m_Properties.FirstOrCreate<TProperty>(x => x.Name == properyName);
            if (property.Name != properyName) {
                property.Initialize(properyName);
            }
            return property;
        }
        /// <summary>
        /// Reinitialize all the event properties
        /// </summary>
        public override void Execute()
        {
            // Substates run first and can read events raised since the last update. Events are
            // cleared afterwards, so each one is seen for a single update.
            base.Execute();
            if (m_Properties != null) {
                foreach (var m_Propertie in m_Properties.Modules) {
                    if (m_Propertie is EventProperty) {
                        ((EventProperty)m_Propertie).Execute();
                    }
                }
            }
        }

        public override void Initialize(TParent data)
        {
            // Copies the property list, so runtime values do not change the asset.
            base.Initialize(data);
            if (m_Properties != null) {
                m_Properties = Instantiate(m_Properties);
            }
        }
    }
}
