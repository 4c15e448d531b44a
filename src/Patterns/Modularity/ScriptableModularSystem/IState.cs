using Patterns.Portable.SimpleStateMachine;

namespace Patterns.Modularity.ScriptableModularSystem
{
    /// <summary>
    /// A state of a state machine: the machine enters it while it is active, runs it, and may
    /// leave it when it is ended or interruptible.
    /// </summary>
    public interface IState : IExecutableBase
    {
        bool IsInteruptable { get; }
    }

    /// <summary>
    /// A machine that holds one current state at a time.
    /// </summary>
    public interface IStateMachine<T>
    {
        T CurrentState { get; }

        T PreviousState { get; }

        void ChangeState(T newState);
    }
}
