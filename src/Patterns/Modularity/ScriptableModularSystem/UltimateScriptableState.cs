/*
 * Abstract ScriptableObject state that leaves the activity, ending and interruption checks and the
 * Enter, Execute and Exit steps to subclasses.
 */
using Patterns.Portable.SimpleStateMachine;
using UnityEngine;




namespace Patterns.Modularity.ScriptableModularSystem {
    public abstract class UltimateScriptableState : ScriptableObject, IState
    {
        public abstract void Execute();

        public abstract bool IsInteruptable { get; }

        public abstract bool IsActive { get; }

        public abstract bool IsEnded { get; }

        public abstract void Enter();

        public abstract void Exit();
    }

}
