using System;
using System.Collections.Generic;
using System.Linq;
using Patterns.Interfaces;
using UnityEngine;




namespace Patterns.Modularity.ScriptableModularSystem {


    public abstract class ScriptableMachineManager<TParent, TModule> : ScriptablePropertiesMachineManager<TParent, TModule>, Patterns.Modularity.ScriptableModularSystem.IConditionsManager, IModule<TParent>
        where TParent : class
        where TModule : UnityEngine.Object, Patterns.Modularity.ScriptableModularSystem.IState, Patterns.Modularity.ScriptableModularSystem.IConditionsManager, new()
    {

        [SerializeField]
        TParent _entity;

        [SerializeField]
        List<SerializableCondition> _inConditions;
        [SerializeField]
        List<SerializableCondition> _outConditions;

        public TParent Entity { get { return _entity; } }

        /// <summary>
        /// State is inactive unless all the entrance conditions are met.
        /// </summary>
        public override bool IsActive
        {
            get
            {
                // A missing or empty entrance list counts as met. Otherwise all entrance
                // conditions must hold, and the substates must be active as well.
                return (_inConditions == null || _inConditions.Count == 0 || _inConditions.All(x => x.IsActive)) && base.IsActive;
            }
        }
        /// <summary>
        /// State can also be ended if any of the exit transitions was triggered.
        /// </summary>
        public override bool IsEnded
        {
            get
            {
                // Any active exit condition ends the state. It is also ended when no substate is
                // current.
                return (_outConditions != null && _outConditions.Any(x => x.IsActive)) || base.IsEnded;
            }
        }

        public List<SerializableCondition> InConditions
        {
            get
            {
                return _inConditions;
            }
        }

        public List<SerializableCondition> OutConditions
        {
            get
            {
                return _outConditions;
            }
        }

        /// <summary>
        /// Execute entrance and exit transitions if avaliable
        /// </summary>
        public override void ChangeState(TModule newState)
        {
            // The base exits and enters first. Conditions are executed only afterwards.
            base.ChangeState(newState);

            // Executes the previous state's exit conditions that are active now, for example
            // restarting a cooldown.
            if (PreviousState != null) {
                if (PreviousState.OutConditions != null) {
                    foreach (var condition in PreviousState.OutConditions) {
                        if (condition.IsActive) {
                            condition.Execute();
                        }
                    }
                }
            }

            // Executes the new state's entrance conditions that are active now.
            if (CurrentState != null) {
                if (CurrentState.InConditions != null) {
                    foreach (var condition in CurrentState.InConditions) {
                        if (condition.IsActive) {
                            condition.Execute();
                        }
                    }
                }
            }


        }

        /// <summary>
        /// Scarry decision maker! Check the stete if it could be interupted and select state according to it's priority.
        /// </summary>
        protected virtual void SelectStates(ScriptableStateMachine<TParent, TModule> stateMachine)
        {
            // With no substates, nothing changes.
            if (stateMachine._modules.Count == 0)
                return;
            // A non-interruptible state that has not ended keeps running this update.
            if (stateMachine.CurrentState != null) {
                if (!stateMachine.CurrentState.IsInteruptable) {
                    if (!stateMachine.CurrentState.IsEnded) {
                        return;
                    }
                }
            }
            // Scans from last to first, so later entries take priority. The first active one is
            // entered unless it is already current and has not ended.
            for (int i = stateMachine._modules.Count - 1; i >= 0; i--) {
                if (stateMachine[i] == null) {
                    continue;
                }
                if (stateMachine[i].IsActive) {
                    if (stateMachine[i] != stateMachine.CurrentState || stateMachine[i].IsEnded)
                        stateMachine.ChangeState(stateMachine[i]);
                    return;
                }
                else {
                    continue;
                }
            }
            // When no substate is active, the current one is cleared.
            stateMachine.ChangeState(null);
        }

        /// <summary>
        /// Executes the substates if avaliable
        /// </summary>
        public override void Execute()
        {
            // Selection runs before execution, so the chosen state runs in this same update.
            SelectStates(this);
            base.Execute();
        }
        /// <summary>
        /// Instantiates all the module arrays and inits new scriptable state instances
        /// </summary>
        public override void Initialize(TParent data)
        {
            // The base copies the substates and properties. Conditions are copied too, so each
            // instance keeps its own timers.
            base.Initialize(data);
            _entity = data;
            if (_inConditions != null) {
                for (int i = 0; i < _inConditions.Count; i++) {
                    _inConditions[i] = Instantiate(_inConditions[i]);
                }
            }
            if (_outConditions != null) {
                for (int i = 0; i < _outConditions.Count; i++) {
                    _outConditions[i] = Instantiate(_outConditions[i]);
                }
            }
        }
    }
}
