/*
 * Torch attack state that wears down the equipped torch's durability by 1, through
 * EquipController, at most once per second of game time while it executes. Because the timer
 * starts at float.MinValue, the first Execute charges durability at once.
 */
using Game.Character.PersonEquip;
using Game.Constants;
using Patterns.Portable.Singletons;
using UnityEngine;

namespace Game.Character.PlayerAttack
{
    [System.Serializable]
    public class AttackTorchState : AttackCooldownState
    {
        public AttackTorchState(HumanoidAttack entity) : base(entity)
        {
        }

        public override bool IsActive => base.IsActive && Entity.EquipedWeapon.AttackType == AttackType.Torch;
        private float _durabilityTimer = float.MinValue;

        public override void Execute()
        {
            base.Execute();
            // Example: with the last charge at t=3.0, ticks up to t=4.0 do nothing, and the first
            // tick after t=4.0 charges again and moves the timer.
            if (Time.time - _durabilityTimer > 1f)
            {
                SingletonMono<EquipController>.Instance.Disdurable(Entity.EquipedWeaponDurability, 
                    Entity.EquipedWeapon, 1);
                _durabilityTimer = Time.time;
            }
        }
    }
}
