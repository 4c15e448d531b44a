using Patterns.Portable.SimpleStateMachine;
using UnityEngine;




namespace Patterns.Modularity.ScriptableModularSystem {
    /// <summary>
    /// Condition for state machines. Same as [SerializableCondition] but wraps around entity data.
    /// </summary>
    public abstract class Condition<T> : SerializableCondition where T : class
    {
        /// <summary>
        /// Null when the entity is unset or is not a T.
        /// </summary>
        public T Entity { get { return _entity as T; } }
    }
}
