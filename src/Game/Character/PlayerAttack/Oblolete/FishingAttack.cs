/*
 * Fishing-rod behaviour from the older attack set. Execute starts a coroutine that spawns a cork
 * from the pool, named after the equipped supply, and throws it forward. The coroutine waits for
 * the throw callback, then starts the fishing system if the cork hit a Water-tagged object and
 * despawns it otherwise. While the cork flies, Update and repeated Execute calls redraw the line
 * from cork to rod tip. OnEnd despawns the cork, wears the rod's durability by 1 and unsubscribes
 * from OnFishingBreak.
 */
using System.Collections;
using Game.Character.PersonEquip;
using Game.DataBase.Classes;
using Game.Fishing;
using Game.Interaction.GameInteractables;
using Game.Tips;
using Patterns.Portable.Singletons;
using Systems.Pool;
using UnityEngine;

namespace Game.Character.PlayerAttack.Oblolete
{
    [System.Serializable]
    public class FishingAttack : AttackBehaviour
    {
        [SerializeField] private Transform _corkSpawnDot;
        [SerializeField] private Transform _bendTransform;
        private CorkBehaviour _cork;
        /// <summary>
        /// Not null only while the throw coroutine runs; cleared at its end so a new throw can
        /// start.
        /// </summary>
        public IEnumerator _corkFlying;
        public DropInteractable WaterFound;
        /// <summary>
        /// Set by ProcessThrow to release the coroutine's wait loop.
        /// </summary>
        public bool Processed = false;

        #region max
        [Header("Сегменты удочки (гнущиеся):")] [SerializeField]
        private int _bendBones = 4;
        #endregion

        public override bool CanStart(Animator Animator)
        {
            // Refuses to start and shows a tip when no supply is equipped for the rod.
            var equipedSupply = SingletonMono<EquipController>.Instance.GetEquipedSupply(HumanoidAttack.EquipedWeapon);
            var result = equipedSupply != null;
            if (!result)
            {
                AutoMonoSingleton<TipsManager>.Instance.AddTip("Wrong Supply Equiped.");
            }
            return result; 
        }

        public override bool PauseCondition()
        {
	        // The attack pauses while a cork is in flight or fishing is running.
	        return _corkFlying != null || SingletonMono<FishingSystem>.Instance.IsActive;
        }

        public override void OnBegin()
        {
            base.OnBegin();
            // Called from ProcessThrow on each water hit, so each water landing adds one
            // subscription and each OnEnd removes one.
            FishingSystem.OnFishingBreak += OnEnd;
        }

        public override void Execute(Ray ray)
        {
            // The first call throws. Calls made while the cork is still flying only redraw the
            // line.
            if (_corkFlying == null)
            {
                _corkFlying = CorkFlying();
                HumanoidAttack.StartCoroutine(_corkFlying);
            }
            else
            {
                _cork.LineSetActive(_cork.transform.position, _corkSpawnDot.position);
            }
        }

        public void Update()
        {
            if (_corkFlying != null)
            {
                _cork.LineSetActive(_cork.transform.position, _corkSpawnDot.position);
            }
        }

        public override void OnEnd()
        {
            Debug.Log("Fishing OnEnd");
            DespawnCork();
            if (SingletonMono<EquipController>.Instance && HumanoidAttack)
            {
	            SingletonMono<EquipController>.Instance.Disdurable(HumanoidAttack.EquipedWeaponDurability, HumanoidAttack.EquipedWeapon, 1);
            }
            FishingSystem.OnFishingBreak -= OnEnd;
        }

        #region fishingMethods
        
        public IEnumerator CorkFlying()
        {
            // Reset before the throw, so a flag left from an earlier throw cannot end the wait at
            // once.
            Processed = false;
            // A cork left from an earlier throw is reused instead of spawning another.
            if (_cork == null)
            {
                _cork = CorkCreating();
            }
            // Bend and unbend both happen in the same frame as the throw.
            BendFunc(1f);
            _cork._condition.CollisionLayer = -2147483632;
            _cork.Throw(HumanoidAttack.transform.forward, ProcessThrow);
            BendFunc(0);
            // Checks once per frame until ProcessThrow sets Processed.
            while (!Processed)
            {
                yield return null;
            }

            if (WaterFound != null)
            {
                SingletonMono<FishingSystem>.Instance.StartFishing();

            }
            else
            {
                DespawnCork();
            }
            _corkFlying = null;
        }

        /// <summary>
        /// Callback from the cork's throw. It hides the projectile object first, and a null or
        /// non-Water transform clears WaterFound so the coroutine despawns the cork.
        /// </summary>
        public void ProcessThrow(RigidbodyShellBehaviour rigidbodyShellBehaviour, Transform transform)
        {
            Processed = true;
            rigidbodyShellBehaviour.SetActive(false);
            var water = transform;
            if (water == null || !water.CompareTag("Water"))
            {
                WaterFound = null;
                return;
            }
            OnBegin();
            Debug.Log("ProcessThrow " + transform.gameObject.name);
            WaterFound = water.GetComponent<DropInteractable>();
        }

        /// <summary>
        /// Returns null with no equipped supply. Otherwise it spawns the item prefab from the pool
        /// at the rod's spawn point and detaches it from any parent.
        /// </summary>
        private CorkBehaviour CorkCreating()
        {
            var supply = SingletonMono<EquipController>.Instance.GetEquipedSupply(HumanoidAttack.EquipedWeapon);
            if (supply == null)
                return null;
            var prefabName = "Items/" + supply.Name;
            var instance = AutoMonoSingleton<SmartPool>.Instance.Spawn(prefabName);
            instance.transform.position = _corkSpawnDot.position;
            instance.transform.rotation = _corkSpawnDot.rotation;
            instance.transform.parent = null;
            return instance.GetComponent<CorkBehaviour>();
        }

        private void DespawnCork()
        {
            // Unity's object check, so an already destroyed cork also counts as absent.
            if (!_cork)
                return;
            AutoMonoSingleton<SmartPool>.Instance.Despawn(_cork.gameObject);
            _cork = null;
        }

        /// <summary>
        /// Sets each bone's local rotation to bendForce degrees around Z. Example: force 1 with the
        /// default 4 bones sets four transforms to (0, 0, 1).
        /// </summary>
        private void BendFunc(float bendForce)
        {
            if (!_bendTransform)
                return;
            var bone = _bendTransform;
            for (int i = 0; i < _bendBones; i++)
            {
                // Each step moves up one parent from the bend transform; the field itself is kept,
                // so every call starts at the same bone.
                bone.localEulerAngles = Vector3.forward * bendForce;
                bone = bone.parent;
            }
        }
        #endregion
    }
}
