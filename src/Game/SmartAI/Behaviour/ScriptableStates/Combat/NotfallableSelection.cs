/*
 * Chooses the next state for a behaviour state machine, and several combat states derive from it.
 * A running state that is neither interruptable nor ended is kept. Otherwise, modules are scanned
 * from last to first. The first active module found before the current one replaces it. An unended
 * current state blocks every earlier module, and if nothing is active the machine is cleared.
 */
using Game.Environment.SmartAI;
using Patterns.Modularity.ScriptableModularSystem;
using UnityEngine;

namespace Game.SmartAI.Behaviour.ScriptableStates.Combat
{
    [System.Serializable,
     CreateAssetMenu(menuName = "ScriptableObjects/Behaviours/NotfallableSelection")]
    public class NotfallableSelection : SmartAiBehaviourModule
    {
        protected override void SelectStates(ScriptableStateMachine<Environment.SmartAI.SmartAI, SmartAiBehaviourModule> stateMachine)
        {
            if (stateMachine.CurrentState != null && stateMachine.CurrentState.IsInteruptable == false
                                                  && stateMachine.CurrentState.IsEnded == false)
                return;
            
            // Later modules take priority: with modules [A, B, C] and B running but not ended,
            // only C can take over.
            for (int i = stateMachine._modules.Count - 1; i >= 0; --i)
            {
                if (stateMachine[i] == null) continue;
                if (stateMachine[i] == stateMachine.CurrentState)
                {
                    if (stateMachine[i].IsEnded == false)
                        return;
                }
                else if (stateMachine[i].IsActive)
                {
                    stateMachine.ChangeState(stateMachine[i]);
                    return;
                }
            }

            stateMachine.ChangeState(null);
        }

    }
}
