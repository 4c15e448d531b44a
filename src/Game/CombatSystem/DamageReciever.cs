/*
 * Holds an object's health and turns incoming attacks into health loss. ProcessDamage passes a new
 * AttackData through invulnerability, block and armour in that order, then subtracts what remains.
 * It plays the damage audio when set, raises OnDamageRecived, and raises OnDie once health is zero
 * or below. Armour must be assigned before the first hit, which Initialize does while also setting
 * health from the balance record. While enabled, the receiver is registered in _damagableList when
 * one is assigned.
 */
using Game.Character;
using Game.Character.PlayerStats.Interfaces.Stats;
using Game.DataBase;
using Game.DataBase.Classes;
using Game.Environment;
using Game.Environment.Effector;
using Game.Player;
using Game.UI;
using SciptableObjects.AudioEvents;
using SciptableObjects.SerializableList;
using System;
using UnityEngine;
using JetBrains;
using JetBrains.Annotations;
using Patterns;
using Patterns.Interfaces;
using Patterns.Portable.Singletons;
using Patterns.RangedFloat;
using System.Linq;

namespace Game.CombatSystem
{
    //>DemageReciever - entity component
    //Обработчик урона
    public class DamageReciever : LogicComponent<ComponentsManagerBase>, IDamageReciever, IHealth, IInitializable<IDamageRecieverBalance>
    {
        [SerializeField]
        protected DamageRecieverList _damagableList;
        public float Invisibility = 0;
        [SerializeField]
        protected SerializedMetric _health;

        private Collider _rigidCollider;
        [SerializeField]
        private ParticlesVisualEffector _effector;

        [SerializeField]
        ScriptableAudio _damageAudio;
        [SerializeField]
        protected AudioSource _audioSource;


        /// <summary>
        /// Health at or below zero makes the receiver inactive, which both ProcessDamage and the
        /// ranged attack's targeting check.
        /// </summary>
        public virtual bool IsActive => Health.CurrentValue > 0;

        public event Action<AttackData, Transform> OnDamageRecived;
        public event Action<Transform> OnDie;



        /// <summary>
        /// Reading or writing before a metric exists creates one through InitializeEditor.
        /// </summary>
        public RangedFloatValue Health
        {
            get
            {
                if (_health == null)
                    InitializeEditor();
                return _health.Metric;
            }
            set
            {
                if (_health == null)
                    InitializeEditor();
                _health.Metric = value;
            }
        }
        public Collider RigidCollider
        {
            get
            {
                // Picks the first non-trigger collider among the children, inactive ones included,
                // and caches it.
                if (!_rigidCollider)
                    _rigidCollider = GetComponentsInChildren<Collider>(true).FirstOrDefault(x => !x.isTrigger);
                return _rigidCollider;
            }
        }

        IInvulModule _invul;
        public IInvulModule Invul
        {
            get
            {
                if (_invul == null)
                    _invul = new SimpleInvuleModule();
                return _invul;
            }
            set => _invul = value;
        }
        IBlockModule _block;
        public IBlockModule Block
        {
            get
            {
                if (_block == null)
                    _block = new SimpleBlockModule(this, Entity.FirstOrDefault<StaminaModule>(null), _block as SimpleBlockModule);
                return _block;
            }
            set => _block = value;
        }
        public IArmourModule Armour { get; set; }
        public ParticlesVisualEffector Effector
        {
            get
            {
                if (_effector == null)
                    _effector = GetComponent<ParticlesVisualEffector>();
                return _effector;
            }
        }
        public AudioSource AudioSource
        {
            get
            {
                if (_audioSource == null)
                    _audioSource = GetComponent<AudioSource>();
                // Adds an AudioSource when none exists, so the damage audio has a source to play
                // on.
                if (_audioSource == null)
                    _audioSource = gameObject.AddComponent<AudioSource>();
                return _audioSource;
            }
        }

        protected virtual void OnEnable()
        {
            if (_damagableList)
                _damagableList.Register(this);
        }
        protected virtual void OnDisable()
        {
            if (_damagableList)
                _damagableList.Unregister(this);
        }

        public void ProcessDamage(AttackData data, Transform sender, Collider hitCollider = null)
        {
            // An inactive receiver ignores hits, so OnDie fires once per drop from positive health
            // to zero or below.
            if (!IsActive)
                return;


            var finalData = CalculateDamage(data, sender);
            float damage = finalData.DamageScores;

            // Hits that were fully blocked, cancelled by invulnerability or absorbed end here,
            // with no sound and no events.
            if (damage == 0) return;

            // The hit counts as the player's when the sender is the player's attack controller
            // transform; only then is the target UI pointed at this health.
            bool IsPlayer = PlayerObject.HasInstance && sender == PlayerObject.Instance.Input._attackController.transform;
            //Если игрок наносит урон - отображаем его в UI T
            if (IsPlayer)
                SingletonMono<TargetInfoUIController>.Instance.SetTracking(_health);
            //Уменьшение здоровья
            Health.CurrentValue -= damage;
            if (_damageAudio)
                _damageAudio.Play(AudioSource);

            //Действия при получении урона
            OnDamageRecived?.Invoke(data, sender);

            // E.g. 30 health and a final 30 damage leave 0, so OnDie fires. OnDamageRecived
            // listeners get the incoming data, not finalData.
            if (Health.CurrentValue > 0) return;
            //Действия при смерти
            OnDie?.Invoke(sender);
        }

        public AttackData CalculateDamage(AttackData data, Transform sender)
        {
            AttackData resultData = new AttackData(data);

            // Reads the _invul field rather than Invul, so invulnerability applies only after
            // Invul has been set or read. Block, by contrast, is created on demand.
            if (_invul != null)
                _invul.Process(resultData);
            Block.ProcessBlock(resultData, sender);
            Armour.ProcessArmour(resultData);
            return resultData;
        }

        [ContextMenu("Editor : Initialize")]
        public void InitializeEditor()
        {
            _health = ScriptableObject.CreateInstance<SerializedMetric>();

            // Replaces any existing metric; this is also the fallback the Health property uses.
            _health.Metric = new RangedFloatValue(0, 100, 50);
        }

        public void Initialize([NotNull] IDamageRecieverBalance data)
        {
            //Initialize Heealth
            if (!_health)
                _health = ScriptableObject.CreateInstance<SerializedMetric>();
            if (Block == null)
                Block = new SimpleBlockModule(this, Entity.FirstOrDefault<StaminaModule>(null), Block as SimpleBlockModule);

            if (data == null)
                throw new ArgumentNullException("data");

            // A MaxHealth of 0 keeps the current metric; otherwise a new one is built from (0,
            // MaxHealth, MaxHealth). The armour record used is the one whose Source equals
            // data.SourceName.
            if (data.MaxHealth != 0)
                _health.Metric = new RangedFloatValue(0, data.MaxHealth, data.MaxHealth);

            //Initialize Armour
            Armour = new ArmourModule(DataBaseManager.BalanceDataBase.GetRecord<ArmourData>((x) => x.Source == data.SourceName));
        }
    }
}
