/*
 * Creature component that requires an Animator and a NavMeshAgent and adds movement, taming,
 * targeting and attack modules according to its balance data; a behaviour asset drives it every
 * LateUpdate. Awake activates it, which initializes the modules. For a creature outside a group,
 * Awake also checks the saved respawn time and destroys the object while that time has not passed.
 * Damage registers the damager as an enemy with the target module. Death stores a respawn time in
 * the game database, grants experience when the player's attack controller made the kill, and
 * raises OnDieHandler, which SmartAIGroup.AddMember subscribes to.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using Game.CombatSystem;
using Game.Environment.SmartAI.Modules;
using Game.Interaction.GameInteractables;
using Game.SmartAI;
using Game.Player;
using Game.UI;
using Game.DataBase;
using Game.DataBase.Classes;
using Patterns.Modularity.ScriptableModularSystem;
using Patterns.Portable.Singletons;
using Systems.TimeManager;
using System.Linq;

namespace Game.Environment.SmartAI
{
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(NavMeshAgent))]
    public class SmartAI : EnvironmentObject
    {
        [Header("Data")]
        public AIBehavourBalance BehavourBalance;

        [Header("Behaviour Module")]
        [SerializeField]
        private SmartAIBehaviour _behaviour;
        /// <summary>
        /// With no asset assigned, an empty behaviour is created and bound. An asset whose Entity
        /// is still null is cloned with Instantiate, so each creature runs its own copy named after
        /// the asset and this game object, not the shared asset.
        /// </summary>
        public SmartAIBehaviour Behaviour {
            get {
                if (_behaviour == null) {
                    _behaviour = ScriptableObject.CreateInstance<SmartAIBehaviour>();
                    _behaviour.Initialize(this);
                }
                if (_behaviour.Entity == null) {
                    string persName = (_behaviour.name + "_" + gameObject.name);
                    _behaviour = Instantiate(_behaviour);
                    _behaviour.name = persName;
                    _behaviour.Initialize(this);
                }
                return _behaviour;
            }
        }

        /// <summary>
        /// Each module lookup searches again on every access and returns null when Initialize never
        /// created that module, for example Move when both speeds are zero.
        /// </summary>
        public SmartAIGroupPart GroupPart { get { return FirstOrDefault<SmartAIGroupPart>(); } }
        public SmartAITarget Target { get { return FirstOrDefault<SmartAITarget>(); } }
        public SmartAIMove Move { get { return FirstOrDefault<SmartAIMove>(); } }
        public SmartAIAttack Attack { get { return FirstOrDefault<SmartAIAttack>(); } }
        public SmartAITame Tame { get { return FirstOrDefault<SmartAITame>(); } }

        public event Action<SmartAI> OnDieHandler;

        #region Base Override Methods
        protected override void Reset()
        {
            base.Reset();
        }

        protected override void Awake()
        {
            base.Awake();
            SetActive(true);
            // Grouped creatures skip this check, because SmartAIGroup.OnLoadHandler runs the same
            // respawn-time test for its members.
            if (!GroupPart || !GroupPart.Group)
            {
                LoadHandler();
            }
        }

            

        private void LateUpdate()
        {
            // Without behaviour balance data the behaviour is not run at all.
            if (BehavourBalance == null) { return; }
            if (Behaviour) { Behaviour.Execute(); }
        }
        #endregion

        #region Methods
        public bool IsInitialized { get; set; }

        [ContextMenu("[SmartAI] Initialize")]
        public override void Initialize()
        {
            if (IsInitialized)
            {
                return;
            }
            base.Initialize();
            if (!Application.isPlaying)
            {
                Debug.Log("[SmartAI] Initialize");
            }
            // BehavourBalance must be set by now or this check throws. A Move module is created
            // only for a positive walk or run speed, and a Tame module only for positive tame
            // health. Target and Attack are always created.
            if((BehavourBalance.RunSpeed>0)|(BehavourBalance.WalkSpeed>0))
            FirstOrCreate<SmartAIMove>().Initialize(BehavourBalance);
            if(BehavourBalance.TameHealth>0)
            FirstOrCreate<SmartAITame>().Initialize(BehavourBalance);
            FirstOrCreate<SmartAITarget>();
            FirstOrCreate<SmartAIAttack>();
            Attack.Initialize(Balance);
            IsInitialized = true;
        }

        protected override void InitializeBalance()
        {
            base.InitializeBalance();
            // The balance row is looked up again by SourceName when it is missing, when its name
            // differs or is empty, in edit mode, or when the object is not in a loaded scene. If
            // no row matches, the old value stays and a warning is logged.
            if (BehavourBalance == null || SourceName != BehavourBalance.Name || string.IsNullOrEmpty(BehavourBalance.Name)
                || !Application.isPlaying || string.IsNullOrEmpty(gameObject.scene.name))
            {
                AIBehavourBalance balance = DataBaseManager.BalanceDataBase.Table<AIBehavourBalance>().FirstOrDefault(x => x.Name == SourceName);
                if (balance != null)
                {
                    BehavourBalance = balance;
                }
                else
                {
                    Debug.LogWarning("InitializeBalance SourceName " + SourceName);
                }
            }
        }

        public void LoadHandler()
        {
            if (!ConstantInstanceId) { return; }
            // The record is found by this instance's HandlerId. With no record, or an empty
            // RespawnTime, the creature simply stays alive.
            SmartAISaveData recordCurrent = DataBaseManager.GameDataBase.Table<SmartAISaveData>().FirstOrDefault(save => save.HandlerId == ConstantInstanceId.HandlerId);
            if (recordCurrent == null) { return; }
            if (!string.IsNullOrEmpty(recordCurrent.RespawnTime))
            {
                DateTime dt = DateTime.Parse(recordCurrent.RespawnTime);
                // Compare returns <= 0 while now is at or before the respawn time. Example: dying
                // with RespawnTime 300 stores now+300 s, so a load 200 s later destroys the object
                // and a load 400 s later keeps it.
                if (DateTime.Compare(TimeManager.CurrentDateTime, dt) <= 0)
                {
                    Destroy(gameObject);
                }
            }
        }

        protected override void ListenDamageRecived(AttackData attackBalance, Transform damager)
        {
            // Damage counts as the player's only when it comes from the transform of the player's
            // attack controller, and only then does the target panel show this creature's name.
            bool isPlayer = PlayerObject.HasInstance && damager == PlayerObject.Instance.Input._attackController.transform;
            if (isPlayer)
            {
                SingletonMono<TargetInfoUIController>.Instance.SetName(Balance.DisplayName);
            }
            if (damager && Target)
            {
                Target.AddEnemyByDamage(damager.GetComponent<DamageReciever>());
            }
        }

        protected override void ListenDie(Transform killer)
        {
            if (ConstantInstanceId)
            {
                SmartAISaveData record = new SmartAISaveData(this);
                // The respawn moment is the current game time plus Balance.RespawnTime seconds,
                // stored as text and parsed back by LoadHandler and SmartAIGroup.OnLoadHandler.
                record.RespawnTime = TimeManager.CurrentDateTime.AddSeconds(Balance.RespawnTime).ToString();
                DataBaseManager.GameDataBase.WriteSingle(record);
            }

            if (killer && PlayerObject.HasInstance && killer == PlayerObject.Instance.Input._attackController.transform)
            {
                OnAddExperienceInvoke(Balance.Experience);
            }
            // Listeners such as SmartAIGroup.RemoveMember drop the creature from their group here.
            if (OnDieHandler != null) { OnDieHandler(this); }
        }

        protected override void ListenDropProcessed()
        {
            GameDestroy();
        }

        /// <summary>
        /// Initializes first when needed, then switches the object, the target module, the move
        /// module and this component together. On activation, the behaviour is rebound to this
        /// creature.
        /// </summary>
        public void SetActive(bool state)
        {
            if (!IsInitialized) { Initialize(); }
            gameObject.SetActive(state);
            FirstOrCreate<SmartAITarget>().SetActive(state);
            if (Move != null) { Move.SetActive(state); }
            enabled = state;
            if (state && Behaviour) { Behaviour.Initialize(this); }
        }
        #endregion
    }
}
