/*
 * Limits the shared ranged-attack state to bows: it can start and keep running only while the
 * equipped weapon's attack type is bow.
 */
using System;
using Game.Constants;
using Game.DataBase.Classes;
using UnityEngine;

namespace Game.Character.PlayerAttack
{
	[Serializable]
	public class AttackBowState : RangeAttackState
	{
		public AttackBowState(HumanoidAttack entity, RangeAttackState copy) : base(entity, copy)
		{
		}

		public override bool IsActive => base.IsActive && CheckWeapon;

		public             bool CheckWeapon => Entity.EquipedWeapon != null && Entity.EquipedWeapon.AttackType == AttackType.Bow;

		/// <summary>
		/// Switching away from the bow ends the state even partway through an attack.
		/// </summary>
		public override bool IsEnded => base.IsEnded || !CheckWeapon;
	}
}
