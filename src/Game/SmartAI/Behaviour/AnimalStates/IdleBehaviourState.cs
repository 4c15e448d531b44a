/*
 * Always-active state that never reports itself ended and eases movement speed to zero on enter.
 */
using Game.Environment.SmartAI;
using Patterns.Modularity.ScriptableModularSystem;
using UnityEngine;
using UnityEngine.AI;

namespace Game.SmartAI.Behaviour.AnimalStates
{
    [System.Serializable]
    [CreateAssetMenu(menuName = "ScriptableObjects/Behaviours/IdleBehaviourState")]
    public class IdleBehaviourState : SmartAiBehaviourModule
    {
        public override bool IsActive => true;
        public override bool IsEnded => false;


        public override void Enter()
        {
            Entity.Move.LerpSpeed(0);
        }


    }
}
