/*
 * Sets up the player's combat, armour, stats and camera-shake helpers, and connects the player to
 * global events. Initialize creates the helper components on first use. OnEnable and OnDisable
 * attach and detach the handlers for save, load, look-at requests, area loading, hits and blocks.
 * Start and Update raise static events that other code can listen to. The damage receiver's
 * transform is the one that is saved and restored, so it stands for the player's position.
 */
using System;
using Game.Character;
using Game.Character.PersonEquip;
using Game.Character.PlayerAttack;
using Game.Character.PlayerStats;
using Game.CombatSystem;
using Game.DataBase.Classes;
using Game.Environment;
using Game.Player.Input;
using Patterns;
using Patterns.Portable.Cameras;
using Patterns.Portable.Singletons;
using Patterns.SaveSystems;
using Patterns.Portable.SQLiteDatabase.DatabasePrefs;
using Systems.Seamless_World;
using UnityEngine;

namespace Game.Player
{
    public class PlayerObject : DestroyableObject
    {
        public static event Action OnPlayerStart;

        protected static void PlayerStart()
        {
            // The null check avoids a NullReferenceException when nothing has subscribed.
            if (OnPlayerStart != null) OnPlayerStart();
        }

        public static event Action OnPlayerUpdate;

        protected static void PlayerUpdate()
        {
            if (OnPlayerUpdate != null) OnPlayerUpdate();
        }
        private static PlayerObject _instance;

        public static PlayerObject Instance
        {
            get
            {
                // Searches the scene only while the field is empty. If no player exists this
                // returns null, and every later access searches again.
                if (_instance == null)
                    _instance = FindObjectOfType<PlayerObject>();
                return _instance;
            }
            set => _instance = value;
        }
        /// <summary>
        /// Reads the field directly, so it stays false until Initialize or the Instance getter has
        /// stored an object. It never starts a search.
        /// </summary>
        public static bool HasInstance => _instance != null;


        public PersonInput Input;
        public Game.Character.PlayerStats.HumanoidMetrics Metrics;

        [NonSerialized]
        public Game.Character.PlayerAttack.HumanoidAttack Attack;

        [NonSerialized]
        public CameraRotationShake CameraShake;

        public StaminaModule _staminaModule;

        public StaminaModule StaminaModule
        {
            get
            {
                // The GetComponent result is cached after the first lookup on this object.
                if (_staminaModule == null)
                    _staminaModule = this.GetComponent<StaminaModule>();
                return _staminaModule;
            }
        }

        /// <summary>
        /// Looks come from the first-person camera's position, not from the body's transform.
        /// </summary>
        public override Vector3 LookPosition =>
            Input._controller._firstPersonCamera.Camera.transform.position;


        [ContextMenu("[PlayerObject] Initialize")]
        public override void Initialize()
        {
            base.Initialize();
            Balance.FoodChain = 25;
            Balance.MaxHealth = (int) Metrics.Health.MaxValue;
            _instance = this;
            // The receiver reads its armour from the equipment controller singleton.
            FirstOrCreate<DamageReciever>().Armour = EquipController.Instance;
            Attack = FirstOrCreate<HumanoidAttack>();
            // The attack component must exist before it is initialized with this player as its
            // owner.
            Attack.Initialize(this);
            CameraShake = FirstOrCreate<CameraRotationShake>();
            FirstOrCreate<HumanoidMetrics>();
        }

        private void Start()
        {
            PlayerStart();
        }

        private void Update()
        {
            PlayerUpdate();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SaveController.OnLoad += OnLoadHandler;
            SaveController.OnSave += OnSaveHandler;
            LookAt.OnTargetRequest += InitializeLookAt;
            LocationManager.OnLoadingStateChanged += FallDefence;
            DamageReciever.OnDamageRecived += ProcessCameraShake;
            // Each event binds to the ProcessCameraShake overload that matches its delegate
            // signature. One passes 0.5 as the first Shake argument and the other passes 1.
            DamageReciever.Block.OnBlock += ProcessCameraShake;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // These lines mirror OnEnable, so static events stop calling a disabled or destroyed
            // player.
            SaveController.OnLoad -= OnLoadHandler;
            SaveController.OnSave -= OnSaveHandler;
            LookAt.OnTargetRequest -= InitializeLookAt;
            LocationManager.OnLoadingStateChanged -= FallDefence;
            DamageReciever.OnDamageRecived -= ProcessCameraShake;
            DamageReciever.Block.OnBlock -= ProcessCameraShake;
        }

        private void InitializeLookAt(LookAt obj)
        {
            obj.TargetTargetTransform = Input._controller._firstPersonCamera.Camera.transform;
        }

        private void ProcessCameraShake(AttackData obj)
        {
            // Unity's bool check is false before Initialize has run or after the component is
            // destroyed.
            if (CameraShake)
            {
                CameraShake.Shake(0.5f, 0.3f);
            }
        }

        private void ProcessCameraShake(AttackData data, Transform sender)
        {
            if (CameraShake)
            {
                CameraShake.Shake(1, .3f);
            }
        }

        public void OnSaveHandler(int id)
        {
            // Vectors are stored as their ToString text and parsed back with ToVector on load.
            DataBasePrefs.WriteKey("PlayerPosition", DamageReciever.transform.position.ToString("R"));
            DataBasePrefs.WriteKey("PlayerRotation", DamageReciever.transform.eulerAngles.ToString("R"));
        }

        public void OnLoadHandler(int id)
        {
            if (DataBasePrefs.HasKey("PlayerPosition"))
            {
                var from =
                    DataBasePrefs.GetKey<string>("PlayerPosition").ToVector(default(Vector3));
                // A zero vector counts as "no value". This covers the default(Vector3) fallback,
                // but it also means a saved position exactly at the world origin is ignored.
                if (from != Vector3.zero)
                {
                    DamageReciever.transform.position = from;
                }
            }

            if (DataBasePrefs.HasKey("PlayerRotation"))
            {
                var from =
                    DataBasePrefs.GetKey<string>("PlayerRotation").ToVector(default(Vector3));
                // Likewise, a genuine (0,0,0) rotation is skipped and the current rotation is
                // kept.
                if (from != Vector3.zero)
                {
                    DamageReciever.transform.eulerAngles = from;
                }
            }
        }

        private void FallDefence(bool state)
        {
            // True while loading disables the controller, and false re-enables it. The controller
            // always ends up enabled after loading, whatever its state was before.
            Input._controller.Cc.enabled = !state;
        }
    }
}
