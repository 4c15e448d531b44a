/*
 * Ties a placed workbench into crafting. CraftWorkbenchBalance holds a workbench's level, time
 * value and type and is read from the balance database by name. WorkbenchInteractable turns a
 * player interaction into the static OnSetActive event, which CraftManager uses to activate this
 * workbench's crafting. WorkbenchModule sets up those parts on Initialize, reloads its saved craft
 * when enabled and whenever any craft starts, and every frame shows either the remaining time or
 * "Complete!" above the workbench.
 */
using System;

using Game.Environment;
using Game.Interaction.GameInteractables;

using Patterns.SaveSystems;

using Patterns.Modularity;
using Game.Interaction;
using Game.Constants;
using Game.DataBase;
using Game.DataBase.Classes;
using Patterns.Portable.Singletons;
using Game.Inventory;
using UnityEngine;
using Game.Modules.Pickupable;
using System.Xml.Serialization;
using System.Linq;

namespace Game.Craft.Workbenches
{
    /// <summary>
    /// Unity-serialized balance entry; CraftManager compares the WorkbenchType of the first entry
    /// with a recipe's workbench type.
    /// </summary>
    [Serializable]
    public class CraftWorkbenchBalance
    {
        [SerializeField] private int _level;
        [SerializeField] private float _timeDiscard;
        [SerializeField] private Constants.Workbench _type;

        public CraftWorkbenchBalance()
        {
        }

        public CraftWorkbenchBalance(int level, Constants.Workbench wbType)
        {
            _level = level;
            _type = wbType;
        }

        /// <summary>
        /// Matched against the entity's SourceName to pick this workbench's entries.
        /// </summary>
        public string Name { get; set; }

        public int Level
        {
            get
            {
                return _level;
            }
            set
            {
                _level = value;
            }
        }

        public float TimeDiscard
        {
            get
            {
                return _timeDiscard;
            }
            set
            {
                _timeDiscard = value;
            }
        }

        public Constants.Workbench WorkbenchType
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }
    }

    public class WorkbenchInteractable : InteractableObject<WorkbenchModule>
    {
        public WorkbenchInteractable()
        {
        }

        /// <summary>
        /// The interaction completes after 0.1 seconds.
        /// </summary>
        public override float InteractTime
        {
            get
            {
                return 0.1f;
            }
        }

        public static event Action<WorkbenchModule> OnSetActive;

        public override void Use()
        {
            // Passes the owning WorkbenchModule, which CraftManager makes the active workbench.
            OnSetActive?.Invoke(Entity);
        }
    }

    public class WorkbenchModule : LogicComponentManager<MonoModule<MonoBehaviour>, DestroyableObject>, IReplacable
    {
        [SerializeField]
        private CraftWorkbenchBalance[] _wbBalances;

        [SerializeField]
        private WorldCanvasProgress _progressCanvas;

        public CraftWorkbenchBalance[] WbBalances
        {
            get
            {
                return _wbBalances;
            }
        }

        [SerializeField]
        private WorldCanvasProgress ProgressCanvas
        {
            // Uses the assigned canvas, else one already on the GameObject, else adds a new one,
            // so callers always get a component.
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

        public void OnEnable()
        {
            Load();
            // Any craft start reloads, so this workbench picks up a craft started on it without
            // polling the database.
            CraftManager.OnCraftStarted += Load;
        }

        public void OnDisable()
        {
            CraftManager.OnCraftStarted -= Load;
        }

        public void Update()
        {
            Execute();
        }

        public override void Initialize(MonoBehaviour data)
        {
            base.Initialize(data);
            if (Entity)
            {
                // Runs only with an entity, because the entries are chosen by its SourceName.
                _wbBalances = DataBaseManager.BalanceDataBase.Table<CraftWorkbenchBalance>().Where(x => x.Name == Entity.SourceName).ToArray();
            }
            // The instance id component is what the saved CraftingData row is keyed by.
            this.FirstOrCreate<ConstantInstanceID>().Initialize();
            this.FirstOrCreate<WorkbenchInteractable>().Initialize(this);
        }

        [ContextMenu("Load")]
        private void Load()
        {
            if (Entity != null)
            {
                // Reads the row under the entity's instance id; a missing row leaves the data
                // null.
                _workbenchData = CraftManager.LoadData(Entity.FirstOrCreate<ConstantInstanceID>().HandlerId);
            }
        }

        private CraftingData _workbenchData;

        /// <summary>
        /// Runs every frame: hides the canvas without an active craft, otherwise shows remaining
        /// time against total seconds, or a full bar with "Complete!" once time is up.
        /// </summary>
        public void Execute()
        {
            if (_workbenchData == null || !_workbenchData.IsInitialized)
            {
                ProgressCanvas.SetActive(false);
                return;
            }
            ProgressCanvas.SetActive(true);
            if (!ProgressCanvas.IsInitialized)
            {
                ProgressCanvas.Initialize();
            }

            if (_workbenchData.CurrentTime.TotalSeconds > 0)
            {
                ProgressCanvas.Progress(_workbenchData.CurrentTime, (float)_workbenchData.TotalTime.TotalSeconds);
            }
            else
            {
                ProgressCanvas.Progress(1);
                ProgressCanvas._gameCanvas.SetText("Complete!");
            }
        }

        public bool IsEmpty
        {
            get
            {
                // True when no craft is loaded or the loaded row was cleared.
                return (_workbenchData == null || !_workbenchData.IsInitialized);
            }
        }

        public void OnGameDestroy()
        {
        }
    }
}
