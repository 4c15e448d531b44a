/*
 * Block state that is active while block input is held. On entry it sets the animator's IsBlock
 * flag, turns on the damage receiver's block module and listens to its OnBlock event. Each blocked
 * hit stuns the blocker for the hit's AttackLock, and the state cannot end before both the input
 * is released and the stun has passed.
 */
using Game.DataBase.Classes;
using Game.CombatSystem;
using Patterns.Portable.SimpleStateMachine;
using UnityEngine;

namespace Game.Character.PlayerAttack
{
    [System.Serializable]
    public class BlockState : SimpleState<HumanoidAttack>
    {
        public BlockState(HumanoidAttack entity) : base(entity)
        {
        }

        public const string AnimatorBlockProperty = "IsBlock";

        public override bool IsActive => InputData.IsBlock;
        /// <summary>
        /// Example: a hit blocked at t=5 with AttackLock 0.8 holds the state until t=5.8, even if
        /// block input is released earlier.
        /// </summary>
        public override bool IsEnded => !IsActive && !IsStuned;

        public override void Enter()
        {
            Entity.Animator.SetBool(AnimatorBlockProperty, true);
            Entity.Entity.DamageReciever.Block.IsActive = true;
            // Added on every Enter and removed in Exit.
            Entity.Entity.DamageReciever.Block.OnBlock += ListenOnBlock;
        }

        /// <summary>
        /// Starts at float.MinValue, so there is no stun before the first blocked hit.
        /// </summary>
        float _stunTimer = float.MinValue;
        public bool IsStuned => Time.time < _stunTimer;
        private void ListenOnBlock(AttackData data)
        {
            // A later blocked hit replaces the stun end time rather than adding to it.
            _stunTimer = Time.time + data.AttackLock;
        }

        public override void Execute()
        {            
            
        }

        public override void Exit()
        {
            Entity.Animator.SetBool(AnimatorBlockProperty, false);
            Entity.Entity.DamageReciever.Block.IsActive = false;
            Entity.Entity.DamageReciever.Block.OnBlock -= ListenOnBlock;
        }
    } 
}
