/*
 * Base component that drives a SmartAI state machine each tick. Subclasses create StateMachine in
 * Initialize, and Execute first picks a state with SelectStates and then runs the machine, doing
 * nothing while StateMachine is null.
 */
using Game.Environment.SmartAI;
using Patterns.Portable.SimpleStateMachine;
using UnityEngine;

namespace Game.SmartAI.Behaviour
{
    public class StateMachineManagerBase : MonoBehaviour, IExecutable
    {
        #region Fields

        public SimpleStateMachine<Game.Environment.SmartAI.SmartAI, SimpleState<Game.Environment.SmartAI.SmartAI>> StateMachine;

        #endregion

        #region Methods

        public bool CheckState(SimpleState<Game.Environment.SmartAI.SmartAI> state)
        {
            // Compares by reference against the current state.
            return state == StateMachine.CurrentState;
        }

        public virtual void Initialize(Game.Environment.SmartAI.SmartAI root)
        {

        }

        public virtual void Execute()
        {
            if (StateMachine == null)
            {
                return;
            }

            SelectStates(StateMachine);

            StateMachine.Execute();
        }

        public void SelectStates(SimpleStateMachine<Game.Environment.SmartAI.SmartAI, SimpleState<Game.Environment.SmartAI.SmartAI>> stateMachine)
        {
            // Scans from the last registered state down, so later states win. The current state
            // keeps control while not ended, and an ended one lets the scan continue to earlier
            // states. Any active state scanned before the current one takes over.
            for (int i = stateMachine.StatesList.Count - 1; i >= 0; i--)
            {
                if (stateMachine[i] == stateMachine.CurrentState)
                {
                    if (!stateMachine[i].IsEnded)
                    {
                        return;
                    }
                }
                else if (stateMachine[i].IsActive)
                {
                    stateMachine.ChangeState(stateMachine[i]);
                    return;
                }
            }

            // Nothing qualified, so the machine is left with no current state.
            stateMachine.ChangeState(null);
        }

        #endregion
    }
}
