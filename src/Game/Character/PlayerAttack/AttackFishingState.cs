/*
 * Fishing version of the ranged-attack state. Entering spawns a float at the spawn point, and the
 * attack throws it. The landing callback starts the fishing system only when the float hits
 * something tagged water that carries a DropInteractable. The fishing system's break event despawns
 * the float, which ends the state; Exit despawns the float and takes one durability from the rod.
 */
using System;
using Game.Character.PersonEquip;
using Game.Constants;
using Game.DataBase.Classes;
using Game.Fishing;
using Game.Interaction.GameInteractables;
using Patterns.Portable.Singletons;
using Systems.Pool;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Game.Character.PlayerAttack
{
    [Serializable]
    public class AttackFishingState : RangeAttackState
    {
        /// <summary>
        /// Set by the throw callback to the hit's DropInteractable; it is null when the float
        /// missed water.
        /// </summary>
        public DropInteractable WaterFound;

        public AttackFishingState(HumanoidAttack entity, RangeAttackState copy) : base(entity,
            copy)
        {
        }

        public override bool IsActive => base.IsActive && Entity.EquipedWeapon.AttackType == AttackType.Fishing;

        /// <summary>
        /// Ends only when the fishing system is idle and no float is held, so a live float keeps
        /// the state running.
        /// </summary>
        public override bool IsEnded =>
            SingletonMono<FishingSystem>.Instance.IsActive == false && _spawnedShell == null;

        public override void Enter()
        {
            base.Enter();
            // Subscribed on entry and removed again in Exit, so a break raised by the fishing
            // system ends the state, which the attack state machine then exits once.
            FishingSystem.OnFishingBreak += DespawnShell;
            _spawnedShell = CorkCreating();
        }

        public override void Execute()
        {
            if (_spawnedShell == null) return;

            ((_spawnedShell as CorkBehaviour))
                .LineSetActive(new[] { _spawnedShell.transform.position, _shellSpawnDot.position });
        }

        public override void Exit()
        {
            base.Exit();
            Debug.Log("[FishingAttack]  Fishing State Exit");
            DespawnShell();
        
            SingletonMono<EquipController>.Instance.Disdurable(Entity.EquipedWeaponDurability,
                Entity.EquipedWeapon, 1);
            FishingSystem.OnFishingBreak -= DespawnShell;
        }

        protected override void ProcessAttackActive(bool state, int i)
        {
            // Creates the float again when none is held, for example after a water hit without a
            // DropInteractable despawned it.
            if ((_spawnedShell as CorkBehaviour) == null)
            {
                _spawnedShell = CorkCreating();
            }

            _spawnedShell.transform.SetParent(null);
            _spawnedShell._condition.CollisionLayer = (1 << 4) | (1 << 31);
            // The launch impulse is stored in the float's local axes; TransformVector converts it
            // to world space so the throw follows the float's facing.
            _spawnedShell.Throw(_spawnedShell.transform.TransformVector(_spawnedShell.LaunchImpulse),
                ProcessThrow);
        }

        private void ProcessThrow(RigidbodyShellBehaviour rigidbodyShellBehaviour, Transform transform)
        {
            rigidbodyShellBehaviour.SetActive(false);

            if (transform == null || transform.CompareTag("Water") == false)
            {
                WaterFound = null;
                DespawnShell();
                return;
            }
            
            Debug.Log("ProcessThrow " +transform.gameObject.name);
            WaterFound = transform.GetComponent<DropInteractable>();
        
            if (WaterFound != null)
            {
                SingletonMono<FishingSystem>.Instance.StartFishing();
            }
            else
            {
                DespawnShell();
            }
        }

        private CorkBehaviour CorkCreating()
        {
            Supply supply = SingletonMono<EquipController>.Instance.GetEquipedSupply(Entity.EquipedWeapon);
            if (supply == null) return null;

            var go = AutoMonoSingleton<SmartPool>.Instance.Spawn("Items/" + supply.Name);
            go.transform.SetParent(_shellSpawnDot);
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;

            return go.GetComponent<CorkBehaviour>();
        }
    }
}
