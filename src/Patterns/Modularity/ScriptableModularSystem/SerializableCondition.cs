using Patterns.Portable.SimpleStateMachine;
using UnityEngine;




namespace Patterns.Modularity.ScriptableModularSystem {
    /// <summary>
    /// Condition for state machines. Defines transition from state to state.
    /// Based on [ScriptableModule] and adds condition action.
    /// </summary>
    public abstract class SerializableCondition : ScriptableModule<MonoBehaviour>, ICondition
    {
        /// <summary>
        /// IsActive reports whether the condition holds now. The machine manager calls Execute on a
        /// state change, only for conditions that are active at that moment.
        /// </summary>
        public abstract bool IsActive { get; }

        public abstract void Execute();
    }
}
