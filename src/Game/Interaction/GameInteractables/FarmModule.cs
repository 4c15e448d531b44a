/*
 * Turns a seed placed on this plot into a one-hour crop. Receiving seeds writes a ready time into
 * DatabasePrefs under FARM_KEY plus the plot's handler id. While that key exists the plot is
 * growing and takes no more seeds, and Start resumes it after a reload, OnEnable after the plot
 * was disabled. Each player update refreshes the progress canvas. Once the time has passed, the
 * plot's DropModule is set up so the crop can be collected. When a pickup leaves the drop
 * interactable inactive, the key is deleted and the plot is empty again.
 */
using Game.Environment;
using Game.UI;
using Patterns.Portable.SQLiteDatabase;
using Patterns.SaveSystems;
using Services.Analytics;
using System;
using System.Linq;
using Systems.TimeManager;
using UnityEngine;

namespace Game.Interaction.GameInteractables
{
    public class FarmModule : LogicComponentManager<InteractableModule, DestroyableObject>, IGameItemReciver
    {
        public DropModule _dropModule;

        /// <summary>
        /// Like the other getters here, it finds or adds the component, so it never returns null.
        /// </summary>
        public DropModule DropModule
        {
            get
            {
                if (_dropModule == null)
                {
                    _dropModule = GetComponent<DropModule>();
                }
                if (_dropModule == null)
                {
                    _dropModule = gameObject.AddComponent<DropModule>();
                }
                return _dropModule;
            }
        }

        [SerializeField] ConstantInstanceID _constantInstanceId;

        public ConstantInstanceID ConstantInstanceId
        {
            get
            {
                if (_constantInstanceId == null)
                {
                    _constantInstanceId = GetComponent<ConstantInstanceID>();
                }
                if (_constantInstanceId == null)
                {
                    _constantInstanceId = gameObject.AddComponent<ConstantInstanceID>();
                }
                return _constantInstanceId;
            }
        }

        [SerializeField] WorldCanvasProgress _progressCanvas;

        WorldCanvasProgress ProgressCanvas
        {
            get
            {
                if (_progressCanvas == null)
                {
                    _progressCanvas = GetComponent<WorldCanvasProgress>();
                }
                if (_progressCanvas == null)
                {
                    _progressCanvas = gameObject.AddComponent<WorldCanvasProgress>();
                }
                return _progressCanvas;
            }
        }

        public bool IsGrowing
        {
            get
            {
                // The saved key alone decides whether the plot is growing, so the state survives
                // scene reloads.
                return Patterns.Portable.SQLiteDatabase.DatabasePrefs.DataBasePrefs.HasKey(FARM_KEY + ConstantInstanceId.HandlerId);
            }
        }

        protected void Reset()
        {
            // Unity calls Reset in the editor, and assigning through the getters fills the
            // serialized fields with found or added components.
            _dropModule = DropModule;
            _constantInstanceId = ConstantInstanceId;
        }

        private bool _started;

        public void Start()
        {
            _started = true;
            CheckSavedData();
        }

        public void OnEnable()
        {
            // Resumes the progress updates that OnDisable stopped; the first enable leaves it to Start.
            if (_started) CheckSavedData();
        }

        public void OnDisable()
        {
            // Stops the progress updates when the plot is disabled; OnEnable resumes them.
            Player.PlayerObject.OnPlayerUpdate -= UpdateProgress;
        }

        public override void Initialize(MonoBehaviour data)
        {
            base.Initialize(data);
            FirstOrCreate<FarmInteractable>().Initialize(this);
        }

        public void InitializePlant()
        {
            ProgressCanvas.Initialize();
            ProgressCanvas.SetActive(true);
            // Subscribing to the player update is what drives UpdateProgress. Without it the
            // canvas never advances and the crop never ripens.
            Player.PlayerObject.OnPlayerUpdate += UpdateProgress;
        }

        public void CheckSavedData()
        {
            if (ConstantInstanceId && IsGrowing)
            {
                InitializePlant();
            }
        }

        public void UpdateProgress()
        {
            // A positive span means the crop is still growing. For example, 15 minutes left gives
            // 900 seconds, shown against the 3600-second total.
            TimeSpan left = GrowTime - TimeManager.CurrentDateTime;

            if (left.TotalSeconds > 0)
            {
                // 3600 is one hour in seconds, matching the AddHours(1) in SetTime.
                ProgressCanvas.Progress(left, 3600);
            }
            else
            {
                ProgressCanvas._gameCanvas.SetText("Grown!");
                // Unsubscribing here makes the ripening branch run only once.
                Player.PlayerObject.OnPlayerUpdate -= UpdateProgress;

                // The listener is attached before the drop is set up, so the harvest's
                // OnDropProcessed reaches OnStateEnter.
                DropModule.OnDropProcessed += OnStateEnter;
                DropModule.Initialize(Entity.Balance);
                DropModule.Initialize((MonoBehaviour)Entity);
                DropModule.FirstOrCreate<DropInteractable>().Initialize(DropModule);
                DropModule.FirstOrCreate<DropInteractable>().IsActive = true;
            }
        }

        public const string FARM_KEY = "FARMING_TIME";

        public DateTime _growTime;

        public DateTime GrowTime
        {
            get
            {
                // A default DateTime marks the time as not yet loaded, so it is read once from the
                // saved string. The setter keeps the field and the saved key in step.
                if(_growTime == default(DateTime))
                {
                    _growTime = DateTime.Parse(Patterns.Portable.SQLiteDatabase.DatabasePrefs.DataBasePrefs.GetKey<string>(FARM_KEY + ConstantInstanceId.HandlerId));
                }
                return _growTime;
            }
            set
            {
                _growTime = value;
                Patterns.Portable.SQLiteDatabase.DatabasePrefs.DataBasePrefs.WriteKey(FARM_KEY + ConstantInstanceId.HandlerId, value.ToString());
            }
        }

        public void OnStateEnter()
        {
            // Detaches itself, so each harvest is handled once.
            DropModule.OnDropProcessed -= OnStateEnter;

            // The plot is cleared only when the pickup left the drop interactable inactive.
            if (!DropModule.FirstOrCreate<DropInteractable>().IsActive)
            {
                AnalyticsService.SendEvent("Farm", "Pickuped", string.Empty);
                Delete();
            }
        }

        public void Delete()
        {
            ProgressCanvas.SetActive(false);
            // Removing the key makes IsGrowing false, so the plot accepts seeds again.
            Patterns.Portable.SQLiteDatabase.DatabasePrefs.DataBasePrefs.DeleteKey(FARM_KEY + ConstantInstanceId.HandlerId);
        }

        public string[] PossibleNames = { "Seeds" };

        public string DefautIconName()
        {
            // Returns the first accepted name, or null if the list is empty.
            return PossibleNames.FirstOrDefault();
        }

        public bool CheckName(string itemName)
        {
            return PossibleNames.Contains(itemName);
        }

        public void ItemMoved()
        {
            // Receiving an accepted item starts growth at once.
            InitializeFarm();
        }

        public bool IsReciverActive()
        {
            // The plot takes items only while nothing is growing.
            return !IsGrowing;
        }

        [ContextMenu("InitializeFarm")]
        public void InitializeFarm()
        {
            Debug.Log("InitializeFarm");

            // The progress display and update subscription start first, then the ready time is
            // saved one hour ahead.
            InitializePlant();
            SetTime();
        }

        public void SetTime()
        {
            GrowTime = TimeManager.CurrentDateTime.AddHours(1);
        }
    }
}
