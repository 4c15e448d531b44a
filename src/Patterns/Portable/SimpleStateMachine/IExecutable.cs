namespace Patterns.Portable.SimpleStateMachine
{
    /// <summary>
    /// Something its owner runs once per update.
    /// </summary>
    public interface IExecutable
    {
        void Execute();
    }

    /// <summary>
    /// A state: entered, run each update while current, and exited.
    /// </summary>
    public interface IExecutableBase : IExecutable
    {
        bool IsActive { get; }

        bool IsEnded { get; }

        void Enter();

        void Exit();
    }
}
