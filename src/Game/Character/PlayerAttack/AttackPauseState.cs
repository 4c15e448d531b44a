/*
 * Holds the attack animation while attack input stays down and counts the hold time in
 * PauseDuration. Every change, resets included, is reported through OnPauseProgress. On exit, the
 * duration is kept only if the hold lasted at least one second, so the melee state can read it for
 * a charged hit.
 */
using Patterns.Portable.SimpleStateMachine;
using UnityEngine;

namespace Game.Character.PlayerAttack
{
    public class AttackPauseState : SimpleState<HumanoidAttack>
    {
        public AttackPauseState(HumanoidAttack entity) : base(entity)
        {
        }

        private float _pauseDuration;

        public event System.Action<float> OnPauseProgress;
        /// <summary>
        /// Active only while attack input is held, and ended as soon as it is released.
        /// </summary>
        public override bool IsActive => InputData.IsAttack;
        public override bool IsEnded => !IsActive; 
        public float PauseDuration
        {
            get => _pauseDuration;
            set
            {
                _pauseDuration = value;
                OnPauseProgress?.Invoke(value);
            }
        }

        public override void Enter()
        {
            // The animator speed modifier is 0 here and is set back to 1 in Exit.
            Entity.Animator.SetFloat("AttackSpeedModifier", 0f);
            PauseDuration = 0;
        }

        public override void Execute()
        {
            PauseDuration += Time.deltaTime;
        }

        public override void Exit()
        {
            Entity.Animator.SetFloat("AttackSpeedModifier", 1f);
            // A 0.6 s hold is discarded on release. A 1.4 s hold survives Exit and is consumed by
            // the next melee hit.
            if (PauseDuration < 1)
            {
                PauseDuration = 0;
            }
        }
    }
}
