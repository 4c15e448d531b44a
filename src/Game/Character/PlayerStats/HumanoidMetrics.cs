/*
 * Keeps the player's health, thirst, hunger and energy, and changes them over time, from food and
 * across saves. Update applies one tick every _tickRate seconds: hunger and thirst drain, energy
 * rises, and health regenerates unless hunger or thirst is critical. ProgressStats runs the same
 * tick in a loop to fast-forward time, and stops early once a need becomes critical. The save and
 * load handlers write the four values under PLAYER_-prefixed keys, and on load grant energy for
 * the real time passed since the save. The eat handler applies a food record's regen values.
 */
using System;
using Game.Player;
using Game.Environment;
using Game.DataBase;
using Systems.TimeManager;
using Game.Use;
using Game.Tips;
using Game.UI;
using Game.Inventory;
using Patterns.SaveSystems;
using UnityEngine;


using Patterns.Portable.Singletons;
using Patterns.Portable.SQLiteDatabase.DatabasePrefs;
using Services.Analytics;
using Game.DataBase.Classes;

namespace Game.Character.PlayerStats
{
    public class HumanoidMetrics : LogicComponent<PlayerObject>
    {
        [SerializeField] private SerializedMetric _health;
        [SerializeField] private SerializedMetric _thirst;
        [SerializeField] private SerializedMetric _hunger;
        [SerializeField] private SerializedMetric _energy;

        /// <summary>
        /// Per-tick amounts, at one tick per second by default. From the new-game values, hunger
        /// (900) reaches 0 after 1080 ticks and thirst (350) after 1260.
        /// </summary>
        private const float baseHealthRegen = 0.3f;
        private const float baseHungerDrain = -0.8333333f;
        private const float baseThristDrain = -0.2777778f;
        private const float baseEnergyRegen = 0.0055555557f;

        private float currentHealthRegen;

        public Patterns.RangedFloat.RangedFloatValue Health => _health.Metric;
        public Patterns.RangedFloat.RangedFloatValue Hunger => _hunger.Metric;
        public Patterns.RangedFloat.RangedFloatValue Thirst => _thirst.Metric;
        public Patterns.RangedFloat.RangedFloatValue Energy => _energy.Metric;

        private readonly string[] _eatMsgs = new[] {"Im so hungry"};
        private readonly string[] _waterMsgs = new[] {"I need some water"};
        
        public const string PLAYER_STAT_KEY = "PLAYER_";


        /// <summary>
        /// float.MinValue makes the first Update tick at once, since MinValue plus 1 is never above
        /// Time.time.
        /// </summary>
        private float _tickTime = float.MinValue;
        private float _tickRate = 1;
        /// <summary>
        /// When false, Update stops all passive drain and regen. ProgressStats and the event
        /// handlers still change the values.
        /// </summary>
        public bool IsStatsTick = true;

        /// <summary>
        /// Repeats the new-game reset done in Initialize and re-enables ticking.
        /// </summary>
        public void Start()
        {
            if (SaveController.IsNewGame)
                SetDefaultStats();

            IsStatsTick = true;
        }

        protected void OnEnable()
        {
            ContextMenuUIController.OnEat += Eat;
            SaveController.OnLoad += OnLoadHandler;
            SaveController.OnSave += OnSaveHandler;
        }

        protected void OnDisable()
        {
            ContextMenuUIController.OnEat -= Eat;
            SaveController.OnLoad -= OnLoadHandler;
            SaveController.OnSave -= OnSaveHandler;
        }

        private void Update()
        {
            if (!IsStatsTick)
                return;

            if (_tickTime + _tickRate > Time.time)
                return;
            _tickTime = Time.time;

            currentHealthRegen = baseHealthRegen;

            _hunger.Metric.CurrentValue += baseHungerDrain;
            _thirst.Metric.CurrentValue += baseThristDrain;
            _energy.Metric.CurrentValue += baseEnergyRegen;

            // Starving turns any regen into a loss: 0.3 is capped at 0 and then lowered to -1 per
            // tick.
            if (IsCriticalHunger())
            {
                currentHealthRegen = Mathf.Min(currentHealthRegen, 0);
                currentHealthRegen--;
            }

            // Thirst removes one more point, capped at the base regen. On its own this gives 0.3 -
            // 1 = -0.7, and together with hunger it gives -1 - 1 = -2. IsCriticalWater is true
            // only once thirst is at 0, since any positive value is above a tenth of itself.
            if (IsCriticalWater())
            {
                currentHealthRegen = Mathf.Min(currentHealthRegen - 1, baseHealthRegen);
            }
            
            _health.Metric.CurrentValue += currentHealthRegen;
        }


        public override void Initialize(MonoBehaviour data)
        {
            base.Initialize(data);

            // Maxima are applied on every start, loaded games included; current values are reset
            // only for a new game.
            InitializeStats();//dont rework to SetDefault stats

            if (SaveController.IsNewGame)
                SetDefaultStats();
        }

        public void InitializeStats()
        {
            _health.Metric.MaxValue = 600;
            _thirst.Metric.MaxValue = 1500;
            _hunger.Metric.MaxValue = 1500;
            _energy.Metric.MaxValue = 100;
        }

        public void SetDefaultStats() //new game
        {
            Debug.LogWarning("[HumanoidMetrics] SetDefaultStats");
            
            _health.Metric.CurrentValue = 600;
            _thirst.Metric.CurrentValue = 350;
            _hunger.Metric.CurrentValue = 900;
            _energy.Metric.CurrentValue = 100;
        }



        /// <summary>
        /// Raises health, thirst and hunger to at least the given fraction of their maximum and
        /// never lowers them; energy is untouched. With 0.5, health at 0.3 goes to 0.5 while hunger
        /// at 0.8 stays.
        /// </summary>
        public void SetStats(float percents)
        {
            if(_health.Metric.Percents < percents)
                _health.Metric.Percents = percents;
            
            if(_thirst.Metric.Percents < percents)
                _thirst.Metric.Percents = percents;
            
            if(_hunger.Metric.Percents < percents)
                _hunger.Metric.Percents = percents;
        }

        /// <summary>
        /// Fills health, thirst and hunger; energy keeps its value.
        /// </summary>
        public void SetMaxStats()
        {
            _health.Metric.SetCurrentToMax();
            _thirst.Metric.SetCurrentToMax();
            _hunger.Metric.SetCurrentToMax();
        }

        /// <summary>
        /// Simulates time seconds of ticks and returns how many seconds were actually applied. The
        /// loop runs while i is below time / _tickRate, so 2.5 seconds gives three ticks. It
        /// returns i * _tickRate at the first tick that makes hunger or thirst critical, before
        /// that tick's health regen; otherwise it returns time. Health here only ever gets the base
        /// regen.
        /// </summary>
        public float ProgressStats(float time)
        {
            for (int i = 0; i < time / _tickRate; i++)
            {
                currentHealthRegen = baseHealthRegen;

                _hunger.Metric.CurrentValue += baseHungerDrain;
                _thirst.Metric.CurrentValue += baseThristDrain;
                _energy.Metric.CurrentValue += baseEnergyRegen;

                if (IsCriticalHunger())
                    return i * _tickRate;

                if (IsCriticalWater())
                {
                    // Shown for 3 seconds, on top of any tip IsCriticalWater has just added.
                    TipsManager.Instance.AddTip(_waterMsgs[0], 3f, 0);
                    return i * _tickRate;
                }

                _health.Metric.CurrentValue += currentHealthRegen;
            }
            return time;
        }


        #region Stats Saves

        public void LoadWaterValue(int waterLevel)
        {
            _thirst.Metric.CurrentValue = waterLevel;
        }

        #endregion


        /// <summary>
        /// Hunger is stored under Eat and thirst under Water. The save time lets OnLoadHandler
        /// credit energy for the time away.
        /// </summary>
        public void OnSaveHandler(int id)
        {
            DataBasePrefs.WriteKey(PLAYER_STAT_KEY + "Health", _health.Metric.CurrentValue);
            DataBasePrefs.WriteKey(PLAYER_STAT_KEY + "Eat", _hunger.Metric.CurrentValue);
            DataBasePrefs.WriteKey(PLAYER_STAT_KEY + "Water", _thirst.Metric.CurrentValue);
            DataBasePrefs.WriteKey(PLAYER_STAT_KEY + "Energy", _energy.Metric.CurrentValue);
            DataBasePrefs.WriteKey(PLAYER_STAT_KEY + "EnergyTime", TimeManager.CurrentDateTime);
        }

        public void OnLoadHandler(int id)
        {
            _health.Metric.CurrentValue = DataBasePrefs.GetKey<float>(PLAYER_STAT_KEY + "Health");
            _hunger.Metric.CurrentValue = DataBasePrefs.GetKey<float>(PLAYER_STAT_KEY + "Eat");
            _energy.Metric.CurrentValue = DataBasePrefs.GetKey<float>(PLAYER_STAT_KEY + "Energy");
            _thirst.Metric.CurrentValue = DataBasePrefs.GetKey<float>(PLAYER_STAT_KEY + "Water");

            var energyTime = DataBasePrefs.GetKey<DateTime>(PLAYER_STAT_KEY + "EnergyTime");
            // An absent key reads as the default DateTime, which skips the catch-up.
            if (energyTime != default)
            {
                var timeLeft = (TimeManager.CurrentDateTime - energyTime).TotalSeconds;
                // 5 минут 300 сек
                if (timeLeft > 300)
                {
                    // One energy point per full 300 seconds since the save: 1000 seconds gives 3.
                    _energy.Metric.CurrentValue += (int)(timeLeft / 300);
                }
            }
        }

        /// <summary>
        /// Looks up the Food balance record for the eaten item, adds its four regen values, then
        /// removes one of the item from storage. When no record exists it logs and returns without
        /// using up the item.
        /// </summary>
        private void Eat(ItemRecord record)
        {
            Food food = DataBaseManager.BalanceDataBase.GetUltimateRecord<Food, Patterns.Portable.SQLiteDatabase.UltimateData>(record.Id, x => x.Id == record.Id);
            if (food == null)
            {
                Debug.LogError("Food is null.");
                return;
            }

            Debug.Log("Eat Food : " + food);

            _hunger.Metric.CurrentValue += food.FoodRegen;
            _thirst.Metric.CurrentValue += food.WaterRegen;
            _health.Metric.CurrentValue += food.HealthRegen;
            _energy.Metric.CurrentValue += food.EnergyRegen;

            ItemStorageManager.Discard(record, 1);
        }

        private bool _lastCriticalHealth;
        /// <summary>
        /// Analytics get an event only when the 20% state flips. The return compares against 20% of
        /// the maximum, which is 120 of 600 health.
        /// </summary>
        public bool IsCriticalHealth()
        {
            if (_lastCriticalHealth != _health.Metric.Percents <= 0.2f)
            {
                _lastCriticalHealth = _health.Metric.Percents <= 0.2f;
                AnalyticsService.SendEvent("Player", "IsCriticalHealth", _lastCriticalHealth.ToString());
            }
            return _health.Metric.CurrentValue <= _health.Metric.MaxValue * 0.2f;
        }
        
        private bool _lastCriticalFood;
        /// <summary>
        /// Critical means hunger is exactly 0. Each flip, into or out of that state, adds the
        /// hunger tip and sends an analytics event, so calling this every tick shows the tip only
        /// on a change.
        /// </summary>
        public bool IsCriticalHunger()
        {
            if (_lastCriticalFood != (_hunger.Metric.CurrentValue == 0))
            {
                _lastCriticalFood = _hunger.Metric.CurrentValue == 0;
                TipsManager.Instance.AddTip(_eatMsgs[0], 5f, 0);
                AnalyticsService.SendEvent("Player", "IsCriticalFood", _lastCriticalFood.ToString());
            }
            return _lastCriticalFood;
        }

        public bool IsLowHunger()
        {
            // 15% of the maximum: 225 of 1500.
            return _hunger.Metric.CurrentValue <= _hunger.Metric.MaxValue * 0.15f;
        }

        public bool IsLowHealth()
        {
            // Uses baseHealthRegen's 0.3 as the fraction, which is 180 of 600 health.
            return _health.Metric.CurrentValue <= _health.Metric.MaxValue * baseHealthRegen;
        }
        
        private bool _lastCriticalWater;
        public bool IsCriticalWater()
        {
            // Same flip handling as IsCriticalHunger, with the water tip, for thirst at exactly 0.
            if (_lastCriticalWater != (_thirst.Metric.CurrentValue == 0))
            {
                _lastCriticalWater = _thirst.Metric.CurrentValue == 0;
                TipsManager.Instance.AddTip(_waterMsgs[0], 5f, 0);
                AnalyticsService.SendEvent("Player", "IsCriticalWater", _lastCriticalWater.ToString());
            }
            return _thirst.Metric.CurrentValue <= _thirst.Metric.CurrentValue * 0.1f;
        }

        public bool IsLowWater()
        {
            // 10% of the maximum: 150 of 1500.
            return _thirst.Metric.CurrentValue <= _thirst.Metric.MaxValue * 0.1f;
        }
    }
}
