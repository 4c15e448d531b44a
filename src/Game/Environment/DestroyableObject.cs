/*
 * Base component for world objects that take damage. Initialize loads the SourceBalance row
 * matching its SourceName from the balance database. It then adds and initializes a DamageReciever
 * when MaxHealth is positive, or removes it when health is not positive but a source name is set.
 * While enabled it forwards the receiver's damage and death events to virtual handlers for
 * subclasses. GameDestroy raises OnDestroyHandler before returning the object to the pool.
 */
using System;
using Game.CombatSystem;
using Game.DataBase;
using Game.DataBase.Classes;
using Patterns.Bundles_Downloader;
using Patterns.Portable.Singletons;
using Systems.Pool;
using UnityEngine;
using UnityEngine.Serialization;

namespace Game.Environment
{
    public class DestroyableObject : ComponentsManager
    {
        #region Fields

        /// <summary>
        /// Serialized value; it is kept, or replaced by a new SourceBalance when null, if no
        /// database row is found.
        /// </summary>
        [SerializeField] private SourceBalance _balance;

        /// <summary>
        /// The object's own drop (one item named after it), used when no SourceDrop rows match.
        /// </summary>
        public int DropCount = 1;
        public float DropRate = 1f;

        #endregion

        #region Propertyes

        public SourceBalance Balance
        {
            get => _balance;
            private set => _balance = value;
        }

        /// <summary>
        /// Looked up on each access, so OnEnable and OnDisable act on whatever receiver exists at
        /// that moment, and attach nothing when none does.
        /// </summary>
        public virtual DamageReciever DamageReciever => this.FirstOrDefault<DamageReciever>();

        public virtual Vector3 LookPosition => DamageReciever.transform.position;

        #endregion

        #region Monobehaviour

        protected virtual void Reset()
        {
            base.Initialize();
        }

        protected virtual void OnEnable()
        {
            if (DamageReciever != null)
            {
                DamageReciever.OnDamageRecived += ListenDamageRecived;
                DamageReciever.OnDie += ListenDie;
            }
        }

        protected virtual void OnDisable()
        {
            if (DamageReciever != null)
            {
                DamageReciever.OnDamageRecived -= ListenDamageRecived;
                DamageReciever.OnDie -= ListenDie;
            }
        }

        #endregion

        #region Methods

        [ContextMenu("[DestroyableObject] Initialize")]
        public override void Initialize()
        {
            InitializeBalance();
            base.Initialize();

            // A balance with no health and an empty SourceName leaves any existing receiver
            // untouched.
            if (Balance.MaxHealth > 0)
                this.FirstOrCreate<DamageReciever>().Initialize(Balance);
            else if (!string.IsNullOrEmpty(Balance.SourceName))
                this.Destroy<DamageReciever>();
        }

        protected virtual void ListenDamageRecived(AttackData attackData, Transform damager)
        {
        }

        protected virtual void ListenDie(Transform killer)
        {
        }
        
        public event Action OnDestroyHandler;

        public virtual void GameDestroy()
        {
            OnDestroyHandler?.Invoke();
            // Despawned to the pool rather than destroyed, so the object can be spawned again.
            AutoMonoSingleton<SmartPool>.Instance.Despawn(gameObject);
        }

        public SourceBalance RecieveBalance(string sourceName)
        {
            // Returns null and logs a warning when no row has this source name.
            SourceBalance data = DataBaseManager.BalanceDataBase.GetRecord<SourceBalance>(x => x.SourceName == sourceName);

            if (data == null)
            {
                Debug.LogWarning("[DestroyableObject] Balance Data not found: " + sourceName);
            }

            return data;
        }
        
        protected virtual void InitializeBalance()
        {
            var data = RecieveBalance(SourceName);
            if (data != null)
                Balance = data;
            else
            {
                if (Balance == null)
                    Balance = new SourceBalance();

                Debug.LogWarning("InitializeBalance SourceBalance " + SourceName);

                return;
            }
            // BalanceVersion is updated only after a successful load; a failed lookup returns
            // early and leaves it as it was.
            BalanceVersion = BalanceLoader.CachedVersion;
        }

        #endregion
    }
}
