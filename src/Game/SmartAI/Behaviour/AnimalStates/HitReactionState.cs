/*
 * Stagger state that stays active until Time.time passes HitReactionTime. SmartAIBehaviour's
 * damage listener sets that time. Enter stops movement and raises the animator's HitReaction bool,
 * and Exit lowers it.
 */
using System;
using Game.Attack;
using Game.Environment;
using Game.Environment.SmartAI;
using Game.SmartAI.Behaviour.ScriptableStates.Combat;
using Patterns.Modularity.ScriptableModularSystem;
using Patterns.Portable.GameConditions;
using UnityEngine;

namespace Game.SmartAI.Behaviour.AnimalStates
{
    [System.Serializable]
    [CreateAssetMenu(menuName = "ScriptableObjects/Behaviours/HitReactionState")]
    public class HitReactionState : NotfallableSelection
    {
        public const string HitReactionBool = "HitReaction";
        public float HitReactionTime;
        
        /// <summary>
        /// Example: a hit at time 12 with AttackLock 0.5 sets 12.5, so the state is active until
        /// then.
        /// </summary>
        public override bool IsActive => Time.time < HitReactionTime;
        public override bool IsEnded => !IsActive;


        public override void Enter()
        {
            Entity.Attack.Animator.SetBool(HitReactionBool, false);
            Entity.Attack.Animator.SetBool(HitReactionBool, true);
            Entity.Move.SetSpeed(0);
        }


        public override void Execute()
        {
        }


        public override void Exit()
        {
            Entity.Attack.Animator.SetBool(HitReactionBool, false);
        }


    }
}
