/*
 * Crossbow version of the ranged-attack state; it decides when the state starts and ends from the
 * equipped attack type.
 */
using System;
using Game.Constants;
using UnityEngine;

namespace Game.Character.PlayerAttack
{
    [Serializable]
    public class AttackCrossbowState : RangeAttackState
    {

        
        public AttackCrossbowState(HumanoidAttack entity, RangeAttackState copy) : base(entity, copy)
        {
        }

        public bool CheckWeapon => Entity.EquipedWeapon != null && Entity.EquipedWeapon.AttackType == AttackType.Crossbow;

        public override bool IsActive => base.IsActive && CheckWeapon;

        /// <summary>
        /// The weapon check is evaluated first, so once the crossbow is gone the state ends without
        /// consulting the base.
        /// </summary>
        public override bool IsEnded => !CheckWeapon || base.IsEnded;
    }
}
