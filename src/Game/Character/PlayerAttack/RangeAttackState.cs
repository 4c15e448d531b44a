/*
 * Runs a ranged attack with pooled projectiles. Enter refuses to start without a supply for the
 * equipped weapon, and it caches the weapon's WeaponObject. ProcessAttackActive(true) spawns a
 * held shell at the spawn point. ProcessAttackActive(false) spends one supply and one durability
 * point and throws the shell toward the crosshair target. SendDamage is passed to Throw as the
 * callback; it damages an active EnvironmentObject or else readies the arrow's DropModule.
 * _spawnedShell refers to a shell only while it is held, so Exit returns only an unthrown shell to
 * the pool.
 */
using Game.Character.PersonEquip;
using Game.Character.PlayerAttack;
using Game.CombatSystem;
using Game.DataBase;
using Game.DataBase.Classes;
using Game.Environment;
using Game.Interaction.GameInteractables;
using Game.Tips;
using Patterns.Portable.Extensions;
using Patterns.Portable.Singletons;
using System;
using System.Linq;
using Systems.Pool;
using UnityEngine;

namespace Game.Character.PlayerAttack
{
    public class RangeAttackState : AttackCooldownState
    {
        AttackIdleState _idleState;

        [Header("Bow")]
        [SerializeField]
        public Transform _shellSpawnDot;
        [SerializeField]
        public RigidbodyShellBehaviour _spawnedShell;
        [SerializeField]
        private WeaponObject _weaponObject;

        public RangeAttackState(HumanoidAttack entity) : base(entity)
        {
            _idleState = new AttackIdleState(entity);

            StateMachine.Initialize(_idleState);
        }
        /// <summary>
        /// Copies only the spawn point from copy; _spawnedShell and _weaponObject start empty and
        /// are filled later by Enter and SpawnShell.
        /// </summary>
        public RangeAttackState(HumanoidAttack entity, RangeAttackState copy) : base(entity)
        {
            _idleState = new AttackIdleState(entity);

            StateMachine.Initialize(_idleState);
            if (copy != null)
            {
                _shellSpawnDot = copy._shellSpawnDot;
            }
        }

        protected bool ChechSupply => SingletonMono<EquipController>.Instance.GetEquipedSupply(Entity.EquipedWeapon) != null;

        public override void Enter()
        {
            // Without a supply the method returns before base.Enter and before the nested state is
            // reset, so only the tip is shown.
            if (!ChechSupply)
            {
                AutoMonoSingleton<TipsManager>.Instance.AddTip("There is no supplies equiped.", 3.0f);
                return;
            }

            base.Enter();
            StateMachine.ChangeState(_idleState);

            _weaponObject = SingletonMono<EquipController>.Instance.EquipVisualManager._weaponEquiped.GetComponent<WeaponObject>();
        }
        public override void Exit()
        {
            base.Exit();
            DespawnShell();
        }


        protected void DespawnShell()
        {
            if (!_spawnedShell) return;

            AutoMonoSingleton<SmartPool>.Instance.Despawn(_spawnedShell.gameObject);
            _spawnedShell = null;
        }
        void SpawnShell()
        {
            //>Get Pose
            Transform spawnPoint = _shellSpawnDot;
            // The serialized _shellSpawnDot wins, and the weapon's own ShellSpawnDot is used only
            // when it is unset; with neither there is no shell.
            if (spawnPoint == null && _weaponObject != null)
                spawnPoint = _weaponObject.ShellSpawnDot;
            if (spawnPoint == null) return;

            //>Get object to spawn
            var suply = SingletonMono<EquipController>.Instance.GetEquipedSupply(Entity.EquipedWeapon);
            if (suply == null) return;

            //>Spawn Object
            GameObject spawedObject = AutoMonoSingleton<SmartPool>.Instance.Spawn("Items/" + suply.Name, spawnPoint.position, spawnPoint.rotation, spawnPoint, Vector3.one);
            _spawnedShell = spawedObject.GetComponent<RigidbodyShellBehaviour>();
            if (_spawnedShell == null)
            {
                Debug.LogError("[AttackSystem] ArrowScript Not Found");
                return;
            }

            _spawnedShell.SetActive(false);
        }
        protected override void ProcessAttackActive(bool state, int i)
        {
            //>At start of attack - just spawn shell
            if (state == true)
            {
                DespawnShell();
                SpawnShell();
                return;

            }

            //>At end of animation - throw shell
            if (Entity.Animator.IsInTransition(1)) return;
            if (_spawnedShell == null)
                SpawnShell();

            // If spawning failed (no spawn point, no supply or no shell component), no supply or
            // durability is spent and nothing is thrown.
            if (_spawnedShell == null) return;

            var wp = SingletonMono<EquipController>.Instance.EquipVisualManager._weaponEquiped.GetComponent<WeaponObject>();
            if (wp)
                Entity.StartCoroutine(wp.Flicker());
            var supply = SingletonMono<EquipController>.Instance.GetEquipedSupply(Entity.EquipedWeapon);
            SingletonMono<EquipController>.Instance.DiscardSupply(supply, 1);
            SingletonMono<EquipController>.Instance.Disdurable(Entity.EquipedWeaponDurability, Entity.EquipedWeapon, 1);

            var velocity = CalculateVelocity();

            _spawnedShell.Trajectory.SetActive(false);
            // Unparenting frees the shell from the weapon. Clearing _spawnedShell afterwards
            // leaves its lifetime to the pool despawn in SendDamage, so Exit no longer touches it.
            _spawnedShell.transform.SetParent(null);
            _spawnedShell.Throw(velocity, SendDamage);
            _spawnedShell = null;
        }

        /// <summary>
        /// Aims at the hit point when GetHittedAll finds a DamageReciever with IsActive true along
        /// CurrentCrossHairRay (triggers ignored), using the length of LaunchImpulse as the speed.
        /// Otherwise LaunchImpulse is turned by the shell's rotation, e.g. (0, 0, 20) becomes 20
        /// units along the shell's forward axis. Needs _spawnedShell set.
        /// </summary>
        public Vector3 CalculateVelocity()
        {
            RaycastHit hit;
            DamageReciever probablyTarget = Entity.GetHittedAll<DamageReciever>(Entity.AttackBalance, Entity.CurrentCrossHairRay, out hit, 0.3f, (x) => x.IsActive, QueryTriggerInteraction.Ignore);

            Debug.DrawRay(Entity.CurrentCrossHairRay.origin, Entity.CurrentCrossHairRay.direction * Entity.AttackBalance.AttackDistance, Color.red * 0.75f);

            if (probablyTarget)
                return _spawnedShell.Rigidbody.CalculateVelocity(hit.point, _spawnedShell.LaunchImpulse.magnitude);
            return _spawnedShell.transform.rotation * _spawnedShell.LaunchImpulse;
        }
        public void SendDamage(RigidbodyShellBehaviour arrow, Transform transform)
        {
            Debug.Log("[BowAttack] SendDamage");

            if (transform == null) return;
            arrow.SetActive(false);

            AutoMonoSingleton<SmartPool>.Instance.Despawn(arrow.gameObject, 60);//За это время стрела исчезнет

            // Damage goes only to an active DamageReciever on an EnvironmentObject above the hit
            // transform. Any other hit initialises the arrow's DropModule, when it has one, as an
            // interactable.
            var target = transform.GetComponentInParent<EnvironmentObject>();
            if (!target || !target.DamageReciever.IsActive)
            {
                var drop = arrow.GetComponent<DropModule>();
                if (drop)
                {
                    drop.Initialize(null);
                    drop.InitializeInteractable();
                }
                return;
            }

            arrow.transform.SetParent(target.transform);
            // The supply is read again at hit time, so it is whatever is equipped when the arrow
            // lands.
            var suply = SingletonMono<EquipController>.Instance.GetEquipedSupply(Entity.EquipedWeapon);
            if (suply != null)
            {
                var balance = DataBaseManager.BalanceDataBase.Table<AttackBalance>().FirstOrDefault(x => x.AttackSource == suply.Name);
                if (balance != null)
                {
                    // The attacker's balance and the supply's balance row are summed field by
                    // field, e.g. DamageScores 10 on the weapon and 5 on the arrow give 15.
                    // Without a matching row, no damage is sent.
                    var summaryAttackBalance = new AttackBalance(Entity.AttackBalance);
                    summaryAttackBalance.DamageScores += balance.DamageScores;
                    summaryAttackBalance.Slash += balance.Slash;
                    summaryAttackBalance.Crush += balance.Crush;
                    summaryAttackBalance.Pierce += balance.Pierce;
                    target.DamageReciever.ProcessDamage(summaryAttackBalance, Entity.transform);
                }
                else
                    Debug.LogError("No Supply Balance");
            }
            else
                target.DamageReciever.ProcessDamage(Entity.AttackBalance, Entity.transform);
        }

    }
}
