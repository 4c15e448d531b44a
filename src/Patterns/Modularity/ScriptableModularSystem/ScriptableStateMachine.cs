/*
 * Hierarchical state machine stored as a ScriptableObject whose listed modules are its substates;
 * the machine is itself a state, so it can be nested. Initialize should run first: it replaces
 * each listed state asset with its own copy and passes the entity to any that can take it.
 * ChangeState exits the old state, records it as the previous one and enters the new one. Execute
 * runs only the current state; choosing which state to enter is left to callers or subclasses.
 */
using System;
using System.Linq;
using Patterns.Interfaces;
using UnityEngine;




namespace Patterns.Modularity.ScriptableModularSystem {
    /// <summary>
    /// [ScriptableStateMachine] is the base on which everything else here is based. It also includes the modules machinery.
    /// Transition machinery is included in [ScriptableMachineManager] class
    /// </summary>
    public abstract class ScriptableStateMachine<TParent, TModule> : ScriptableManagableList<TModule>, IState, IStateMachine<TModule>, IInitializable<TParent>
        where TParent : class
        where TModule : UnityEngine.Object, Patterns.Modularity.ScriptableModularSystem.IState, new()
    {
        [Header("Substates"), SerializeField]
        string _lastTransition;
        /// <summary>
        /// Starts true, so a machine can be interrupted unless a subclass changes this.
        /// </summary>
        protected bool _isInteruptable = true;

        public TModule CurrentState { get; protected set; }
        public TModule PreviousState { get; protected set; }
        public TModule this[int index]
        {
            get
            {
                return _modules[index];
            }
        }

        public int Length
        {
            get
            {
                return _modules.Count;
            }
        }

        public virtual bool IsInteruptable
        {
            get
            {
                return _isInteruptable;
            }
        }

        public virtual bool IsActive
        {
            get
            {
                // An empty machine counts as active; otherwise one active substate is enough.
                return _modules.Count == 0 || _modules.Any(x => x.IsActive);
            }
        }

        public virtual bool IsEnded
        {
            get
            {
                // Ended means no substate is current, which is also true before the first
                // ChangeState.
                return CurrentState == null;
            }
        }

        public virtual void Enter()
        {
        }

        public virtual void Execute()
        {
            if (CurrentState != null) {
                CurrentState.Execute();
            }
        }

        public virtual void Exit()
        {
            // Leaving the machine exits the current substate and clears it, and that substate
            // stays as PreviousState.
            ChangeState(null);
        }


        public virtual void ChangeState(TModule newState)
        {
            // Runs even when newState is the current state, so changing to the same state exits it
            // and enters it again.
            PreviousState = CurrentState;

            if (CurrentState != null) {
                CurrentState.Exit();
            }

            CurrentState = newState;

            if (CurrentState != null) {
                CurrentState.Enter();
            }

        }

        /// <summary>
        /// Modules should be independend from parent
        /// </summary>
        public virtual void Initialize(TParent data)
        {
            if (_modules != null) {
                for (int i = 0; i < _modules.Count; i++) {
                    if (_modules[i] == null) {
                        Debug.LogError("[ScriptableList] Null Module! Holder name: " + name + " index : " + i);
                    } else {
                        // Each asset is copied so runtime state lives in the copy rather than in
                        // the shared asset. A null entry is logged and left in place.
                        _modules[i] = Instantiate(_modules[i]);
                        if (_modules[i] is Patterns.Interfaces.IInitializable<TParent>) {
                            (_modules[i] as Patterns.Interfaces.IInitializable<TParent>).Initialize(data);
                        }
                    }
                }
            }
        }

        public override TTarget Create<TTarget>()
        {
            return (TTarget)(object)ScriptableObject.CreateInstance(typeof(TTarget));
        }

        public override void Destroy<TTarget>()
        {

        }
    }
}
