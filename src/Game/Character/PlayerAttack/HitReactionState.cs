/*
 * Flinch state entered by AttacksManager after damage. It stays active until Time.time reaches
 * HitReactionTime. Enter fires the HitReaction trigger and sets the HitReactionBool flag; Exit
 * resets both, so an unconsumed trigger does not replay later.
 */
using Patterns.Portable.SimpleStateMachine;
using UnityEngine;

namespace Game.Character.PlayerAttack
{
    [System.Serializable]
    public class HitReactionState : SimpleState<HumanoidAttack>
    {
        public const string HitReactionTrigger = "HitReaction";
        public const string HitReactionBool = "HitReactionBool";

        public HitReactionState(HumanoidAttack entity) : base(entity)
        {

        }

        /// <summary>
        /// Absolute game time at which the reaction ends, not a duration.
        /// </summary>
        public float HitReactionTime;
        public override bool IsActive => Time.time < HitReactionTime;
        public override bool IsEnded => !IsActive;
        public override void Enter()
        {
            Entity.Animator.SetTrigger(HitReactionTrigger);
            Entity.Animator.SetBool(HitReactionBool, true);
        }

        public override void Execute()
        {
            
        }

        public override void Exit()
        {
            Entity.Animator.ResetTrigger(HitReactionTrigger);
            Entity.Animator.SetBool(HitReactionBool, false);
        }
    } 
}
