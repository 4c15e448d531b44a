/*
 * One-handed shooting version of the ranged-attack state, decided by the equipped weapon's attack
 * type.
 */
using System;
using Game.Constants;
using UnityEngine;

namespace Game.Character.PlayerAttack
{
    [Serializable]
    public class AttackShootState : RangeAttackState
    {
        public AttackShootState(HumanoidAttack entity, RangeAttackState copy) : base(entity, copy)
        {
        }
    
        public override bool IsActive => base.IsActive && CheckWeapon;

        /// <summary>
        /// When no weapon is equipped this check is false, so the state cannot start and counts as
        /// ended at once.
        /// </summary>
        public bool CheckWeapon => Entity.EquipedWeapon != null && Entity.EquipedWeapon.AttackType == AttackType.ShootOneHand;

        public override bool IsEnded => !CheckWeapon || base.IsEnded;
    }
}
