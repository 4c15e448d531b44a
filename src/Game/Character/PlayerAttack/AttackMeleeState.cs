/*
 * Handles melee, spear and pickaxe attacks. When a swing becomes active while attack input is
 * still held, the state switches its inner machine to a pause sub-state that holds the swing and
 * counts hold time. While paused, collider hits are ignored. A hold longer than one second turns
 * the next hit into a charged hit, after which the counter is reset.
 */
using UnityEngine;

namespace Game.Character.PlayerAttack
{
    [System.Serializable]
    public class AttackMeleeState : AttackCooldownState
    {
        private AttackPauseState _pauseState;
        /// <summary>
        /// The pause sub-state is the only state in this inner machine, so the machine either runs
        /// it or runs nothing.
        /// </summary>
        public AttackMeleeState(HumanoidAttack entity) : base(entity)
        {
            _pauseState = new AttackPauseState(entity);
            StateMachine.Initialize(_pauseState);
        }

        public bool CheckWeapon => Entity.EquipedWeapon != null && (Entity.EquipedWeapon.AttackType == Constants.AttackType.Melee ||
                                   Entity.EquipedWeapon.AttackType == Constants.AttackType.Spear ||
                                   Entity.EquipedWeapon.AttackType == Constants.AttackType.Pickaxe);
        public override bool IsActive => base.IsActive && CheckWeapon;
        public override bool IsEnded => base.IsEnded || !CheckWeapon;

        /// <summary>
        /// The base handling runs first. When the attack window opens and attack input is still
        /// held, the swing pauses. When the window closes, any stored hold time is cleared, so a
        /// charge can't carry over into the next swing.
        /// </summary>
        protected override void ProcessAttackActive(bool state, int i)
        {
            base.ProcessAttackActive(state, i);
            if (state)
            {
                if (_pauseState.IsActive)
                {
                    StateMachine.ChangeState(_pauseState);
                }
            }
            else
            {
                _pauseState.PauseDuration = 0;
            }
        }

        /// <summary>
        /// A swing held in the pause sub-state deals no damage until it is released.
        /// </summary>
        protected override void OnAttackColliderEnter(object external)
        {
            if (StateMachine.CurrentState != _pauseState)
            {
                base.OnAttackColliderEnter(external);
            }
        }

        protected override void ProcessAttack(Game.CombatSystem.DamageReciever damageReciever, DataBase.Classes.AttackBalance attack, RaycastHit hit)
        {
            // Example: after a 1.2 s hold, damage 10 becomes 15 and stamina damage 2 becomes 6.
            // The scaled values go on a new instance, not on the passed-in attack. Zeroing the
            // duration afterwards sends any further hit to the plain branch.
            if (_pauseState.PauseDuration > 1f)
            {
                DataBase.Classes.AttackBalance finalAttack = new DataBase.Classes.AttackBalance(attack);
                finalAttack.DamageScores *= 1.5f;
                finalAttack.StaminaDamage *= 3f;
                Entity.StaminaModule.DrowStamina(finalAttack.StaminaValue);
                base.ProcessAttack(damageReciever, finalAttack, hit);
                _pauseState.PauseDuration = 0;
            }
            else
            {
                base.ProcessAttack(damageReciever, attack, hit);
            }
        }
    } 
}
