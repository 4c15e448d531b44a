/*
 * Refills a bucket instead of swinging a weapon. The state is active only while the equipped
 * weapon's name contains "Bucket", and it ends early once it no longer does. When the hit window
 * opens, a crosshair ray within attack reach that meets a "Water" collider restores the durability
 * record to the weapon's full value and refreshes the equipment UI.
 */
using System;
using Game.Character.PersonEquip;
using Patterns.Portable.Singletons;
using UnityEngine;

namespace Game.Character.PlayerAttack
{
    /// <summary>
    /// Swinging a bucket: when its window opens on something tagged "Water" within reach, the
    /// bucket is filled, which sets its durability back to full.
    /// </summary>
    [Serializable]
    public class AttackBucketState : AttackCooldownState
    {
        public const string BucketName = "Bucket";
        public const string WaterTag = "Water";

        public AttackBucketState(HumanoidAttack entity) : base(entity)
        {
        }

        /// <summary>
        /// This is a substring test, so any weapon name containing "Bucket" qualifies.
        /// </summary>
        public bool CheckWeapon => Entity.EquipedWeapon != null && !string.IsNullOrEmpty(Entity.EquipedWeapon.Name) &&
                                   Entity.EquipedWeapon.Name.Contains(BucketName);

        public override bool IsActive => base.IsActive && CheckWeapon;

        public override bool IsEnded => base.IsEnded || !CheckWeapon;

        /// <summary>
        /// The base method is not called, so no ray strike is queued; only the weapon's trigger can
        /// still deal damage.
        /// </summary>
        protected override void ProcessAttackActive(bool state, int i)
        {
            if (!state || Entity.AttackBalance == null || Entity.EquipedWeaponDurability == null)
            {
                return;
            }

            RaycastHit hit;
            // Trigger colliders are included, so a trigger tagged Water also counts.
            if (Physics.Raycast(Entity.CurrentCrossHairRay, out hit, Entity.AttackBalance.AttackDistance, Physics.AllLayers,
                    QueryTriggerInteraction.Collide) && hit.collider.CompareTag(WaterTag))
            {
                Entity.EquipedWeaponDurability.Durability = Entity.EquipedWeapon.Durability;
                var equip = SingletonMono<EquipController>.Instance;
                if (equip != null)
                {
                    equip.UpdateUIController();
                }
            }
        }
    }
}
