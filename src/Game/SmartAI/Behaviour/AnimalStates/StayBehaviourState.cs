/*
 * Standing state that never activates itself and eases speed to zero on enter. Once entered, it
 * ends only when health percentage reaches zero or below.
 */
using Game.Environment.SmartAI;
using Game.SmartAI.Behaviour.ScriptableStates.Combat;
using UnityEngine;

namespace Game.SmartAI.Behaviour.AnimalStates
{
    [System.Serializable]
    [CreateAssetMenu(menuName = "ScriptableObjects/Behaviours/StayBehaviourState")]
    public class StayBehaviourState : NotfallableSelection
    {
        public override bool IsActive => false;
        public override bool IsEnded => Entity.DamageReciever.Health.Percents <= 0;


        public override void Enter()
        {
            Entity.Move.LerpSpeed(0);
        }


        public override void Execute()
        {
        }


        public override void Exit()
        {
        }


    }
}
