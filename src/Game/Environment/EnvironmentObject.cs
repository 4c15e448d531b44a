/*
 * A destroyable world object that sets up its drop and respawn modules from its balance data and
 * pays out drops as damage builds up. Initialize adds or removes a DropModule, and a RespawnModule
 * under a ConstantInstanceID module; Awake loads the respawn state. Damage from the player's
 * attack controller shows the target name and raises OnPlayerHit, and every hit feeds
 * CheckForDrop. When a drop finishes or the object dies, respawn state is saved. The object is
 * then dissolved first if it has a DissolveEffector, otherwise destroyed at once.
 */
using System;
using System.Linq;
using Game.CombatSystem;
using Game.Environment.Effector;
using Game.Interaction.GameInteractables;
using Game.Player;
using Game.UI;
using Patterns;
using Patterns.Modularity;
using Patterns.Portable.Singletons;
using UnityEngine;
using Patterns.SaveSystems;
using Services.Analytics;

namespace Game.Environment
{
	[Serializable]
	public class EnvironmentObject : DestroyableObject
	{
        /// <summary>
        /// Static, so subscribers hear experience from every instance. The float is the experience
        /// amount.
        /// </summary>
        public static event Action<float> OnAddExperience;
        /// <summary>
        /// A hit the player's attack dealt to this object.
        /// </summary>
        public static event Action<EnvironmentObject> OnPlayerHit;
        /// <summary>
        /// Looked up on each access without caching. It is null when there is no DropModule.
        /// </summary>
        public DropModule Drop { get { return this.FirstOrDefault<DropModule>(); } }
        public DissolveEffector _dissolver;
        private float _summaryDamage;
        /// <summary>
        /// Caches the DissolveEffector on this GameObject on first use. If none exists, it is
        /// looked up again on each access.
        /// </summary>
        public DissolveEffector Dissolver
        {
            get
            {
                if(_dissolver == null)
                {
                    _dissolver = GetComponent<DissolveEffector>();
                }
                return _dissolver;
            }
        }
        [SerializeField]
        public ConstantInstanceID ConstantInstanceId { get { return this.FirstOrDefault<ConstantInstanceID>(); } }
        [SerializeField]
        public RespawnModule RespawnSubModule { get { return ConstantInstanceId != null ? ConstantInstanceId.FirstOrDefault<RespawnModule>() : null; } }
        protected override void Awake()
        {
            base.Awake();
            if (RespawnSubModule)
            {
                // Loads respawn state under the global save id right after the base Awake.
                RespawnSubModule.Load(SaveController.GlobalSaveId);
            }
        }

        [ContextMenu("[EnvironmentObject] Initialize")]
		public override void Initialize()
		{
			base.Initialize();

            // The drop module is kept when drops are periodic (DropPeriod not -1) or health is -1;
            // otherwise it is removed. Example: DropPeriod 50 keeps it, while DropPeriod -1 with
            // MaxHealth 100 removes it.
            if (Balance != null && (Balance.DropPeriod != -1 || Balance.MaxHealth == -1))
            {
                this.FirstOrCreate<DropModule>().Initialize(Balance);
            }else
                this.Destroy<DropModule>();

            ConstantInstanceID mod = null;
            // At runtime the id module is only looked up, never added. In the editor it is created
            // if missing.
            if (Application.isPlaying)
                mod = this.FirstOrDefault<ConstantInstanceID>();
            else
                mod = this.FirstOrCreate<ConstantInstanceID>();

            if(mod != null)
            {
                mod.Initialize(this);
                // Balance is checked for null here, as in the check above.
                if(Balance != null && Balance.RespawnTime > 0f)
                {
                    // A positive respawn time gets a module. Zero or less removes it.
                    var respModul = mod.FirstOrCreate<RespawnModule>();
                    respModul.Initialize(Balance.RespawnTime);
                }
                else
                {
                    mod.Destroy<RespawnModule>();
                }
        }


        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Subscribed on enable and unsubscribed on disable, so a disabled object gets no drop
            // callbacks.
            if (Drop)
            {
                Drop.OnDropProcessed += ListenDropProcessed;
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (Drop)
            {
                Drop.OnDropProcessed -= ListenDropProcessed;
            }

        }
        /// <summary>
        /// Runs when the drop is processed. It saves respawn state, removes the object only when
        /// InteractTime is not -1, then reports this object's experience.
        /// </summary>
        protected virtual void ListenDropProcessed()
        {
            if (RespawnSubModule)
            {
                RespawnSubModule.Save(SaveController.GlobalSaveId);
            }else
                Debug.LogWarning("[EnvironmentObject] No respawn module " + gameObject.name + " " + gameObject.scene.name);

            if (Balance.InteractTime != -1)
            {
                if (Dissolver)
                {
                    Dissolver.StartDisolve(GameDestroy);
                }
                else
                {
                    GameDestroy();
                }
            }
            if(OnAddExperience != null)
            { 
                OnAddExperience(Balance.Experience);
            }
        }

        protected override void ListenDamageRecived(Game.DataBase.Classes.AttackData attackData, Transform damager)
        {
            base.ListenDamageRecived(attackData, damager);
            // Only hits whose damager is the player's attack controller transform count as player
            // hits.
            var showHP = PlayerObject.HasInstance && damager == PlayerObject.Instance.Input._attackController.transform;
            if (showHP)
            {
                TargetInfoUIController.Instance.SetName(this.Balance.DisplayName);
                OnPlayerHit?.Invoke(this);
            }

            // Every hit feeds the drop total, whoever dealt it. The damage passed in is recomputed
            // with CalculateDamage.
            this.CheckForDrop(damager, DamageReciever.CalculateDamage(attackData, damager).DamageScores);
        }

        protected override void ListenDie(Transform killer)
        {
            base.ListenDie(killer);
            if (PlayerObject.HasInstance && killer == PlayerObject.Instance.Input._attackController.transform)
            {
                AnalyticsService.SendEvent("Game", "EnvironmentDestroy", SourceName);
            }

            if (RespawnSubModule)
            {
                RespawnSubModule.Save(SaveController.GlobalSaveId);
            }
            else
                Debug.LogWarning("[EnvironmentObject] No respawn module " + this.gameObject.name + " " + gameObject.scene.name);

            if (Drop != null)
            {
                var drop = Drop.FirstOrDefault<DropInteractable>();
                if (drop != null)
                {
                    drop.Remove();
                }
            }

            // The dissolve callback destroys the object once the fade ends.
            if (Dissolver)
            {
                Dissolver.StartDisolve(GameDestroy);
            }else
                GameDestroy();


        }
        protected void OnAddExperienceInvoke(float value)
        {
            if (OnAddExperience != null)
            {
                OnAddExperience(value);
            }
        }


        /// <summary>
        /// Adds damage to a running total and pays at most one drop per call once the total reaches
        /// DropPeriod. Example: with DropPeriod 30 and hits of 20 then 25, the total is 20 after
        /// the first hit, so the call returns. After the second hit it is 45, a drop is paid if the
        /// player dealt it, and the total falls to 15. Damage from others still uses up the period
        /// without a drop.
        /// </summary>
        public void CheckForDrop(Transform sender, float damage)
        {
            // An empty source name turns drops off.
            if (SourceName == string.Empty) return;
            if (Balance == null || Balance.DropPeriod == -1) return;
            this._summaryDamage += damage;
            if (_summaryDamage < Balance.DropPeriod)
            {
                return;
            }
            if (sender && PlayerObject.HasInstance && sender == PlayerObject.Instance.Input._attackController.transform)
            {
                // Drop is read without a null check. Reaching this line needs DropPeriod not -1,
                // and in that case Initialize adds a DropModule.
                var drop = Drop.AddDrop();
                Drop.ProcessExtraDrop(this.transform.position + Vector3.up, drop);
                if (OnAddExperience != null)
                {
                    OnAddExperience(this.Balance.Experience);
                }
            }
            _summaryDamage -= Balance.DropPeriod;
        }

        [ContextMenu("Clear Drop")]
        public override void Clear()
        {
            base.Clear();
        }
    }
}
