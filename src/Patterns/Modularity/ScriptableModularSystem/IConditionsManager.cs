using System.Collections.Generic;
using Patterns.Portable.SimpleStateMachine;

namespace Patterns.Modularity.ScriptableModularSystem
{
    /// <summary>
    /// A state with entrance and exit conditions.
    /// </summary>
    public interface IConditionsManager
    {
        List<SerializableCondition> InConditions { get; }

        List<SerializableCondition> OutConditions { get; }
    }

    /// <summary>
    /// A transition condition: whether it holds now, and what it does when the transition runs.
    /// </summary>
    public interface ICondition : IExecutable
    {
        bool IsActive { get; }
    }
}
