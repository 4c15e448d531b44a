using System;
using System.Collections;
using Game.CombatSystem;
using Game.DataBase.Classes;
using UnityEngine;

namespace Game.Character.PlayerAttack.Oblolete
{
    /// <summary>
    /// Plain weapon attack of the older attack system: Execute hits what the ray touches within
    /// the weapon's reach, and WaitForRecharge waits out the balance's cooldown.
    /// </summary>
    [Obsolete("Transfered to state machine")]
    [Serializable]
    public class AttackBehaviour : AttackWeaponBase
    {
        public override IEnumerator WaitForRecharge(Animator animator, AttackBalance balance)
        {
            float cooldown = balance != null ? balance.AttackCooldown : 0f;
            float end = Time.time + cooldown;
            while (Time.time < end)
            {
                yield return null;
            }
        }

        public override void Execute(Ray ray)
        {
            if (HumanoidAttack == null || HumanoidAttack.AttackBalance == null)
            {
                return;
            }
            RaycastHit hit;
            var target = HumanoidAttack.GetHitted<DamageReciever>(HumanoidAttack.AttackBalance, ray, out hit);
            if (target != null)
            {
                target.ProcessDamage(HumanoidAttack.AttackBalance, HumanoidAttack.transform, hit.collider);
            }
        }
    }
}
