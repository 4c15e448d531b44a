/*
 * Tracks hunger and taming for a SmartAI. Taming runs through the IGameItemReciver side: while
 * IsTamable, an item named in PossibleNames is accepted, and ItemMoved calls Tame. Tame attaches a
 * pooled status canvas, restores or refills health and hunger, raises OnTameThis and sets up the
 * interaction components. From then on Update drains hunger and feeds both bars to the canvas, and
 * TamedAnimalSaveData carries hunger and prefab name alongside the base SmartAI save state.
 */
using Game.CombatSystem;
using Game.Player;
using Game.SmartAI;
using Game.Tips;
using Patterns;
using Patterns.Interfaces;
using Patterns.Portable.Extensions;
using Patterns.Portable.SQLiteDatabase;
using Patterns.Portable.Singletons;
using Patterns.RangedFloat;
using Game.UI;
using Game.Environment.SmartAI.Modules.TameInteraction;
using Systems.Pool;
using UnityEngine;
using System;
using System.Linq;
using UnityEngine.SceneManagement;

namespace Game.Environment.SmartAI.Modules
{
	public class SmartAITame : LogicComponent<SmartAI>, IInitializable<ITameBalance>, IGameItemReciver
	{
		public static event Action<SmartAITame> OnTameThis;
		[Header("Tame")]
		public RangedFloatValue Hunger = new RangedFloatValue(0, 100, 100);
		public RangedFloatValue Health
		{
			get
			{
				return Entity.FirstOrDefault<DamageReciever>().Health;
			}
		}


		public bool IsTamed
		{
			get
			{
				// Tamed means the animal's group is led by the player's attack controller
				// transform; without a group part, a group or a player instance it is not.
				return Entity.FirstOrDefault<SmartAIGroupPart>() && Entity.GroupPart.Group && PlayerObject.HasInstance && Entity.GroupPart.Group.Leader == PlayerObject.Instance.Input._attackController.transform;
			}
		}

		public bool IsTamable
		{
			get
			{
				// Tamable only while untamed, alive and worn down to the balance's TameHealth or
				// lower.
				return _balance != null && !IsTamed && IsAlive && Health.CurrentValue <= _balance.TameHealth;
			}
		}


		public bool IsAlive
		{
			get
			{
				return Health.Percents > 0;
			}
		}

		public bool IsHungerCritical
		{
			get
			{
				return Hunger.Percents < 0.15;
			}
		}

		public GameObject _TameCanvasGameObject;
		public SmartAITameUIController _tameUIController;

		private void Update()
		{
			// No canvas exists until Tame, so untamed animals skip hunger and UI updates.
			if (!_tameUIController)
			{
				return;
			}
			UpdateHunger();
			_tameUIController.SetHealth(Health.Percents);
			_tameUIController.SetHunger(Hunger.Percents);
		}

		public void Tame(TamedAnimalSaveData snapshot = null)
		{
			if (_tameUIController == null)
			{
				_TameCanvasGameObject = AutoMonoSingleton<SmartPool>.Instance.Spawn("TameCanvas");
				// The pooled canvas is moved into this animal's scene and parented with an
				// identity local transform.
				SceneManager.MoveGameObjectToScene(_TameCanvasGameObject, this.gameObject.scene);
				_TameCanvasGameObject.transform.SetParent(this.transform);
				_TameCanvasGameObject.transform.localPosition = Vector3.zero;
				_TameCanvasGameObject.transform.localRotation = Quaternion.identity;
				_TameCanvasGameObject.transform.localScale = Vector3.one;
				_tameUIController = _TameCanvasGameObject.GetComponent<SmartAITameUIController>();
			}


			// A fresh taming refills both bars; a save snapshot restores its stored values
			// instead.
			if (snapshot == null)
			{
				Health.CurrentValue = Health.MaxValue;
				Hunger.CurrentValue = Hunger.MaxValue;
			}
			else
			{
				snapshot.SetSnapshot(this);
			}
			if (OnTameThis != null)
			{
				OnTameThis(this);
			}
			gameObject.SetLayerRecursive(29);
			InitializeStates();
		}

		public const string HUNGER_WARNING = "Your animal {0} is hungry";
		public void UpdateHunger()
		{
			if (!IsAlive)
			{
				return;
			}
			if (IsTamed)
			{
				// Hunger falls one point per second only while tamed; once empty, health drains
				// half a point per second, so a full 100-point bar lasts 100 seconds before health
				// starts to drop. The tip is requested on every call while hunger is critical and
				// the animal is not tamable.
				Hunger.CurrentValue -= Time.deltaTime;
			}
			if (IsHungerCritical && !IsTamable)
			{
				AutoMonoSingleton<TipsManager>.Instance.AddTip(string.Format(HUNGER_WARNING, Entity.Balance.DisplayName), 3.0f);
			}
			if (Hunger.Percents <= 0)
			{
				Health.CurrentValue -= Time.deltaTime / 2;
			}
		}

		private ITameBalance _balance;
		public void Initialize(ITameBalance data)
		{
			_balance = data;
			// The balance sets both the top of the range and the starting hunger.
			Hunger = new RangedFloatValue(0, data.Hunger, data.Hunger);
            InitializeStates();
        }

        [ContextMenu("Editor : Initialize")]
		public void EditorInitialize()
		{
		}

		[ContextMenu("Initialize Tame States")]
		public void InitializeStates()
		{
			// Each state is fetched or added, so repeated calls reuse the components; RideModule
			// is initialized only when already present.
			TameInteractionState interactionState = GetComponent<TameInteractionState>();
			if (interactionState == null)
			{
				interactionState = gameObject.AddComponent<TameInteractionState>();
			}
			interactionState.Initialize(this);

			FeedTameState feedTameState = GetComponent<FeedTameState>();
			if (feedTameState == null)
			{
				feedTameState = gameObject.AddComponent<FeedTameState>();
			}
			feedTameState.Initialize(this);

			OrderStayTameState orderStayTameState = GetComponent<OrderStayTameState>();
			if (orderStayTameState == null)
			{
				orderStayTameState = gameObject.AddComponent<OrderStayTameState>();
			}
			orderStayTameState.Initialize(this);

			OrderDefaultTameState orderDefaultTameState = GetComponent<OrderDefaultTameState>();
			if (orderDefaultTameState == null)
			{
				orderDefaultTameState = gameObject.AddComponent<OrderDefaultTameState>();
			}
			orderDefaultTameState.Initialize(this);

			RideModule rideModule = GetComponent<RideModule>();
			if (rideModule != null)
			{
				rideModule.Initialize(this);
			}
		}

		public string[] PossibleNames = new[] { "AnimalFeed" };
		public string DefautIconName()
		{
			return PossibleNames.FirstOrDefault();
		}

		public bool CheckName(string itemName)
		{
			return PossibleNames.Contains(itemName);
		}

		public void ItemMoved()
		{
			Tame();
		}


		public bool IsReciverActive()
		{
			return IsTamable;
		}
	}

	[Table("TamedAnimalState")]
	public class TamedAnimalSaveData : Game.SmartAI.SmartAISaveData
	{
		public float BeastHungerLevel { get; set; }
		/// <summary>
		/// Captures the current hunger and the GameObject's name.
		/// </summary>
		public TamedAnimalSaveData(SmartAITame tame) : base(tame.Entity)
		{
			BeastHungerLevel = tame.Hunger.CurrentValue;
			PrefabName = tame.gameObject.name;
		}
		public string PrefabName { get; set; }

		public TamedAnimalSaveData()
		{

		}

		public void SetSnapshot(SmartAITame animalToTame)
		{
			// Restores the base SmartAI state first, then hunger.
			SetSnapshot(animalToTame.Entity);
			animalToTame.Hunger.CurrentValue = BeastHungerLevel;
		}
	}
}
