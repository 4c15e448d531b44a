/*
 * Decides, frame by frame, which one-time helper or tutorial message to show next. Awake loads the
 * message configuration, builds a fixed list of conditions and a list of actions keyed by
 * HelperMessageType, and loads the helper UI scene additively. Each Update walks the conditions in
 * list order and runs the action of the first unshown, available one. It records that type in
 * _showedMessages along with any linked types, so a type fires at most once while that list lasts.
 * The list is read from a progress file at start, restored and written through SaveController's
 * load and save events, and emptied by CleanTutorial.
 */
#region Namespaces

using HelperSystem.Actions;
using HelperSystem.Actions.Tutorial;
using HelperSystem.Containers;
using HelperSystem.Data;
using HelperSystem.Conditions;
using HelperSystem.Conditions.Tutorial;
using static Patterns.Base;
using Patterns.Portable.Singletons;
using Patterns.Portable.SQLiteDatabase.DatabasePrefs;
using Patterns.SaveSystems;
using System;
using System.Collections.Generic;
using System.IO;
using UI.Helper;
using UnityEngine;

#endregion

namespace HelperSystem
{
    public sealed class HelperController : AutoMonoSingleton<HelperController>
    {
        #region FIELDS

        /// <summary>
        /// Each file name begins with a slash because it is appended directly to a Unity data path
        /// in LoadConfig.
        /// </summary>
        private const string CONFIG_FILE_NAME = "/helperConfig.xml";
        /// <summary>
        /// Resources path with no extension, as Resources.Load expects; it is the last source tried
        /// before an empty configuration.
        /// </summary>
        private const string CONFIG_RESOURCE_PATH = "Configurations/helperConfig";
        private const string CONFIG_PROGRESS_FILE_NAME = "/helperProgress.xml";
        private const string HELPER_SCENE_NAME = "HelperInterface";
        private const string GAME_SCENE_NAME = "GameScene";

        /// <summary>
        /// Stored in PlayerPrefs, while the shown-message progress lives under
        /// LOCAL_HELPER_PROGRESS in DataBasePrefs, so the two are saved and cleared independently.
        /// </summary>
        private const string HELPER_STATE = "helper_state";
        private const string LOCAL_HELPER_PROGRESS = "helperLocalProgress";

        /// <summary>
        /// Every message type already handled, in the order it was added. Update, IsShowed,
        /// IsTutorialComplete and the save handler all read it, and several methods replace it
        /// wholesale, so code must not keep a reference to an old instance.
        /// </summary>
        private List<HelperMessageType> _showedMessages = new List<HelperMessageType>();
        private List<AbstractHelperCondition> _conditions;
        private List<AbstractHelperAction> _actions;
        private List<HelperMessageData> _messageData;

        private HelperUIController _uiController;

        /// <summary>
        /// Scratch fields reused by every Update pass; they hold the last condition and action
        /// looked at, not a current message.
        /// </summary>
        private AbstractHelperCondition _tempCondition;
        private AbstractHelperAction _tempAction;

        #endregion

        #region PROPERTIES

        public bool IsHelperEnabled
        {
            // A missing key defaults to 1, so the helper starts enabled on a fresh install.
            get { return PlayerPrefs.GetInt(HELPER_STATE, 1) == 1; }
            private set { PlayerPrefs.SetInt(HELPER_STATE, value ? 1 : 0); }
        }

        public event Action<HelperMessageType> OnCompleteCondition;
        public event Action<HelperMessageType> OnCompleteAction;

        public HelperEventListener EventListener { get; private set; }

        /// <summary>
        /// Reads the cached field rather than UIController, so it reports false until the UI has
        /// been found at least once.
        /// </summary>
        public bool IsShowing
        {
            get
            {
                if (_uiController == null)
                {
                    return false;
                }

                return _uiController.IsShowing;
            }
        }

        /// <summary>
        /// Runs from the Inspector context menu; it empties only the in-memory list, and stored
        /// progress changes only on the next save.
        /// </summary>
        [ContextMenu("Clear_ShowedMessages")]
        private void ClearShowedMessages()
        {
            _showedMessages = new List<HelperMessageType>();
        }

        public HelperUIController UIController
        {
            get
            {
                // Unity's bool conversion also treats a destroyed controller as missing, so a
                // reloaded UI scene is found again; while none exists, FindObjectOfType runs on
                // every access.
                if (!_uiController)
                {
                    _uiController = FindObjectOfType<HelperUIController>();
                }
                return _uiController;
            }
        }

        #endregion

        #region Unity_Methods

        /// <summary>
        /// Order matters: the configuration is loaded before actions and conditions exist, and the
        /// scene load comes last so the UI it brings in is hidden once it arrives.
        /// </summary>
        public override void Awake()
        {
            base.Awake();
            if (_uiController)
            {
                _uiController.HideMessage();
            }

            // SetHelperState and CleanTutorial call EventListener.Clean without a null check, so
            // this component is expected on the same GameObject.
            EventListener = GetComponent<HelperEventListener>();

            LoadConfig();
            SetActions();
            SetConditions();

            LoadHelperScene();
        }

        /// <summary>
        /// Subscriptions are paired with OnDisable, so a disabled controller neither restores nor
        /// saves progress.
        /// </summary>
        private void OnEnable()
        {
            SaveController.OnLoad += OnLoadHandler;
            SaveController.OnSave += OnSaveHandler;
        }

        private void OnDisable()
        {
            SaveController.OnLoad -= OnLoadHandler;
            SaveController.OnSave -= OnSaveHandler;
        }

        /// <summary>
        /// Replaces whatever LoadConfig read from the progress file with the value stored for the
        /// loaded save.
        /// </summary>
        private void OnLoadHandler(int id)
        {
            // An absent key empties the list, but the method still goes on to read the key below.
            if (!DataBasePrefs.HasKey(LOCAL_HELPER_PROGRESS))
            {
                _showedMessages = new List<HelperMessageType>();
            }

            var progress = DataBasePrefs.GetKey<string>(LOCAL_HELPER_PROGRESS);

            if (string.IsNullOrEmpty(progress))
            {
                _showedMessages = new List<HelperMessageType>();
            }
            else
            {
                Debug.Log("[HelperController] Loaded -> " + progress);
                // Progress that cannot be read starts afresh, as an empty value does.
                _showedMessages = XmlSerial.SafeParceXML<List<HelperMessageType>>(progress) ?? new List<HelperMessageType>();
            }
        }

        /// <summary>
        /// Stores the list as XML text under the same key OnLoadHandler reads; a null list leaves
        /// the stored value untouched.
        /// </summary>
        private void OnSaveHandler(int id)
        {
            if (_showedMessages == null)
            {
                return;
            }

            var str = XmlSerial.GetXML(_showedMessages);
            DataBasePrefs.WriteKey(LOCAL_HELPER_PROGRESS, str);
        }

        /// <summary>
        /// Picks at most one message per frame, and only while no message is on screen, with the UI
        /// present and both lists built.
        /// </summary>
        private void Update()
        {
            // The tutorial still runs when the helper is switched off; the switch takes effect
            // only after all three tutorial phases are recorded.
            if (IsTutorialComplete() && !IsHelperEnabled)
            {
                return;
            }

            if (IsShowing)
            {
                return;
            }

            if (!UIController)
            {
                return;
            }

            if ((_conditions == null) || (_actions == null))
            {
                return;
            }

            // Compares counts only. Linked types, types without a condition and the duplicates
            // CompleteTutorial can add all count, so the loop stops once the list is as long as
            // the condition list, whatever it holds.
            if (_showedMessages.Count == _conditions.Count)
            {
                return;
            }

            // List order is priority: the first unshown, available condition with a matching
            // action wins. For example, if the three tutorial phases are recorded and the HUD-open
            // event makes both GoalOpenInventory and TutorialOpenCraft available,
            // GoalOpenInventory runs this frame.
            for (var i = 0; i < _conditions.Count; i++)
            {
                _tempCondition = _conditions[i];

                if (IsShowed(_tempCondition.HelperMessageId))
                {
                    continue;
                }

                if (_tempCondition.IsAvailable())
                {
                    // Actions are found only by the type of an available condition. An action
                    // whose type has no condition is never run from here, and a condition whose
                    // type has no action is passed over each frame without being recorded.
                    _tempAction = _actions.Find(act => act.HelperMessageId == _tempCondition.HelperMessageId);

                    if (_tempAction != null)
                    {
                        _tempAction.Execute();
                        // Recorded right after Execute, so the same condition cannot fire again
                        // next frame even while its event stays set.
                        _showedMessages.Add(_tempCondition.HelperMessageId);
                        // Linked types are marked as shown without running their actions, so they
                        // are suppressed from now on.
                        CheckLinkedMessages(_tempCondition.HelperMessageId);

                        // OnCompleteCondition fires when a message starts; OnCompleteAction is
                        // raised separately by the action through the callback given in
                        // SetActions.
                        RaiseOnCompleteCondition(_tempCondition.HelperMessageId);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Runs after every Update, so the listener's per-frame step sees this frame's condition
        /// checks and message choice.
        /// </summary>
        private void LateUpdate()
        {
            if (EventListener != null)
            {
                EventListener.UpdateLoop();
            }
        }

        /// <summary>
        /// Linear scan; the list is small and holds at most a few dozen types.
        /// </summary>
        public bool IsShowed(HelperMessageType messageType)
        {
            for (var i = 0; i < _showedMessages.Count; i++)
            {
                if (_showedMessages[i] == messageType)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Persists the switch at once through PlayerPrefs and clears the listener's events, so
        /// none recorded earlier make a condition available right after the switch.
        /// </summary>
        public void SetHelperState(bool isEnabled)
        {
            IsHelperEnabled = isEnabled;
            EventListener.Clean();
        }

        /// <summary>
        /// Clears all progress, including the tutorial phases, so the tutorial starts again on the
        /// next Update.
        /// </summary>
        public void CleanTutorial()
        {
            _showedMessages = new List<HelperMessageType>();
            EventListener.Clean();
        }

        /// <summary>
        /// True only when all three phase types are in the list, whether they were shown or added
        /// by CompleteTutorial.
        /// </summary>
        public bool IsTutorialComplete()
        {
            return IsShowed(HelperMessageType.TutorialPhase1)
                && IsShowed(HelperMessageType.TutorialPhase2)
                && IsShowed(HelperMessageType.TutorialPhase3);
        }

        /// <summary>
        /// Appends the three phases even if some are already present, so the list can hold
        /// duplicates.
        /// </summary>
        [ContextMenu("CompleteTutorial")]
        public void CompleteTutorial()
        {
            Debug.Log("[Helper] Force - CompleteTutorial");

            _showedMessages.Add(HelperMessageType.TutorialPhase1);
            _showedMessages.Add(HelperMessageType.TutorialPhase2);
            _showedMessages.Add(HelperMessageType.TutorialPhase3);
        }

        /// <summary>
        /// Adds each linked type that is not yet recorded; a null result from HelperLinkedMessages
        /// means there are none.
        /// </summary>
        private void CheckLinkedMessages(HelperMessageType message)
        {
            var linkedMessages = HelperLinkedMessages.GetLinkedMessages(message);
            if (linkedMessages != null)
            {
                foreach (var item in linkedMessages)
                {
                    if (!IsShowed(item))
                    {
                        _showedMessages.Add(item);
                    }
                }
            }
        }

        [ContextMenu("Load scene")]
        private void LoadHelperScene()
        {
            // Subscribed before the load starts so the loaded event cannot be missed; the handler
            // removes itself once the helper scene arrives.
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoadedHandler;
            if (Systems.SceneLoader.SceneLoader.Instance)
            {
                // Additive, so the helper UI sits beside the game scene instead of replacing it.
                Systems.SceneLoader.SceneLoader.Instance
                       .LoadScene(HELPER_SCENE_NAME, UnityEngine.SceneManagement.LoadSceneMode.Additive);
            }
            else
            {
                // Without the scene loader the helper scene is never loaded, so Update keeps
                // returning early until a HelperUIController exists.
                Debug.LogWarning("[HelperController] -> !SceneLoader.Instance");
            }
        }

        private void OnSceneLoadedHandler(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
        {
            // Other scenes loading in the meantime leave the subscription in place.
            if (scene.name != HELPER_SCENE_NAME)
            {
                return;
            }
            Debug.Log("[HelperController] -> SCENE LOADED");
            UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnSceneLoadedHandler;
            // Goes through UIController so the controller that just arrived is found and cached
            // before it is hidden.
            UIController.HideMessage();
        }

        #endregion

        #region Configuration load/save

        /// <summary>
        /// Tries each source in turn until one yields a list: a file in persistentDataPath, then
        /// one in streamingAssetsPath, then the Resources text asset, and finally an empty list, so
        /// _messageData is never null afterwards.
        /// </summary>
        private void LoadConfig()
        {
            var path = Application.persistentDataPath + CONFIG_FILE_NAME;
            if (File.Exists(path))
            {
                _messageData = XmlSerial.ReadXml<List<HelperMessageData>>(path);
            }

            if (_messageData == null)
            {
                path = Application.streamingAssetsPath + CONFIG_FILE_NAME;
                if (File.Exists(path))
                {
                    _messageData = XmlSerial.ReadXml<List<HelperMessageData>>(path);
                }
            }

            if (_messageData == null)
            {
                var configFile = Resources.Load<TextAsset>(CONFIG_RESOURCE_PATH);
                if (configFile != null)
                {
                    // Text is parsed rather than read from a path, since a Resources asset is not
                    // a file on disk.
                    _messageData = XmlSerial.SafeParceXML<List<HelperMessageData>>(configFile.text);
                }
            }

            if (_messageData == null)
            {
                _messageData = new List<HelperMessageData>();
            }

            // A progress file, if present, replaces _showedMessages; a later SaveController load
            // replaces it again.
            path = Application.persistentDataPath + CONFIG_PROGRESS_FILE_NAME;
            if (File.Exists(path))
            {
                _showedMessages = XmlSerial.ReadXml<List<HelperMessageType>>(path);
            }
        }

        /// <summary>
        /// Returns the first entry with the given type, or null with a warning, so callers must
        /// handle null.
        /// </summary>
        public HelperMessageData GetConfiguration(HelperMessageType messageType)
        {
            var result = _messageData.Find(data => data.HelperMessageId == messageType);
            if (result == null)
            {
                Debug.LogWarning("[HelperController] -> Config Notfound! " + messageType);
            }
            return result;
        }

        #endregion

        #region Events

        /// <summary>
        /// Checked before the call so raising with no subscribers does nothing.
        /// </summary>
        private void RaiseOnCompleteCondition(HelperMessageType messageType)
        {
            if (OnCompleteCondition != null)
            {
                OnCompleteCondition(messageType);
            }
        }

        private void RaiseOnCompleteAction(HelperMessageType messageType)
        {
            if (OnCompleteAction != null)
            {
                OnCompleteAction(messageType);
            }
        }

        #endregion

        #region Setup

        /// <summary>
        /// Builds the conditions in priority order for Update. The three tutorial phases come
        /// first, so while any of them is available no later message can be picked. Each
        /// ConditionBasic takes a message type, the scene name and a list of event types.
        /// </summary>
        private void SetConditions()
        {
            // Every condition here names GAME_SCENE_NAME as its scene.
            _conditions = new List<AbstractHelperCondition>()
            {
                new ConditionTutorialPhase1(),
                new ConditionTutorialPhase2(),
                new ConditionTutorialPhase3(),

                new ConditionBasic(HelperMessageType.GoalOpenInventory, GAME_SCENE_NAME,
                    new HelperEventType[]
                    {
                        HelperEventType.InterfaceHudOpen,
                    }),

                new ConditionBasic(HelperMessageType.TutorialPhase4, GAME_SCENE_NAME,
                    new HelperEventType[]
                    {
                        HelperEventType.TutorialPhase4,
                    }),

                new ConditionBasic(HelperMessageType.TutorailEquipItem, GAME_SCENE_NAME,
                    new HelperEventType[]
                    {
                        HelperEventType.InterfaceInventoryOpen,
                        HelperEventType.InventoryHasEquipableItem,
                    }),

                new ConditionBasic(HelperMessageType.TutorialOpenCraft, GAME_SCENE_NAME,
                    new HelperEventType[]
                    {
                        HelperEventType.InterfaceHudOpen,
                    }),

                new ConditionBasic(HelperMessageType.CraftSelectItem, GAME_SCENE_NAME,
                    new HelperEventType[]
                    {
                        HelperEventType.InterfaceCraftOpen
                    }),

                new ConditionBasic(HelperMessageType.CraftStartCraft, GAME_SCENE_NAME,
                    new HelperEventType[]
                    {
                        HelperEventType.CraftItemSelected,
                        HelperEventType.InterfaceCraftOpen
                    }),

                new ConditionBasic(HelperMessageType.CraftTakeCrafted, GAME_SCENE_NAME,
                    new HelperEventType[]
                    {
                        HelperEventType.CraftFinished,
                        HelperEventType.InterfaceCraftOpen
                    }),

                new ConditionBasic(HelperMessageType.TutorialAttack, GAME_SCENE_NAME,
                    new HelperEventType[]
                    {
                        HelperEventType.EquipMeleeWeapon,
                        HelperEventType.InterfaceHudOpen
                    }),

                new ConditionBasic(HelperMessageType.StoreOpened, GAME_SCENE_NAME,
                    new HelperEventType[]
                    {
                        HelperEventType.InterfaceStoreOpen
                    }),

                new ConditionBasic(HelperMessageType.BuildMenuOpen, GAME_SCENE_NAME,
                    new HelperEventType[]
                    {
                        HelperEventType.LevelUp3,
                        HelperEventType.InterfaceHudOpen
                    }),

                new ConditionBasic(HelperMessageType.GoalOpenMap, GAME_SCENE_NAME,
                    new HelperEventType[]
                    {
                        HelperEventType.LevelUp5,
                        HelperEventType.InterfaceHudOpen
                    }),

                new ConditionBasic(HelperMessageType.RunButton, GAME_SCENE_NAME,
                    new HelperEventType[]
                    {
                        HelperEventType.Run,
                        HelperEventType.InterfaceHudOpen
                    }),

                new ConditionBasic(HelperMessageType.CrouchButton, GAME_SCENE_NAME,
                    new HelperEventType[]
                    {
                        HelperEventType.Crouch,
                        HelperEventType.InterfaceHudOpen
                    }),

                new ConditionBasic(HelperMessageType.TutorialInteraction, GAME_SCENE_NAME,
                    new HelperEventType[]
                    {
                        HelperEventType.AbleToInteract
                    }),

                new ConditionBasic(HelperMessageType.PlayerLevelUp, GAME_SCENE_NAME,
                    new HelperEventType[]
                    {
                        HelperEventType.PlayerLevelUp
                    }),

                new ConditionBasic(HelperMessageType.StatsLowFood, GAME_SCENE_NAME,
                    new HelperEventType[]
                    {
                        HelperEventType.StatsLowFood,
                        HelperEventType.InterfaceHudOpen
                    }),

                new ConditionBasic(HelperMessageType.StatsLowEnergy, GAME_SCENE_NAME,
                    new HelperEventType[]
                    {
                        HelperEventType.StatsLowEnergy,
                        HelperEventType.InterfaceHudOpen
                    }),

                new ConditionBasic(HelperMessageType.StatsLowWater, GAME_SCENE_NAME,
                    new HelperEventType[]
                    {
                        HelperEventType.StatsLowWater,
                        HelperEventType.InterfaceHudOpen
                    }),

                new ConditionBasic(HelperMessageType.WorkbenchEatPlaced, GAME_SCENE_NAME,
                    new HelperEventType[]
                    {
                        HelperEventType.WorkbenchEatPlaced
                    }),

                new ConditionBasic(HelperMessageType.WorkbenchSmithyPlaced, GAME_SCENE_NAME,
                    new HelperEventType[]
                    {
                        HelperEventType.WorkbenchSmithyPlaced
                    }),

                new ConditionBasic(HelperMessageType.WorkbenchStonePlaced, GAME_SCENE_NAME,
                    new HelperEventType[]
                    {
                        HelperEventType.WorkbenchStonePlaced
                    }),

                new ConditionBasic(HelperMessageType.WorkbenchWoodPlaced, GAME_SCENE_NAME,
                    new HelperEventType[]
                    {
                        HelperEventType.WorkbenchWoodPlaced
                    }),

                new ConditionBasic(HelperMessageType.DetectResource, GAME_SCENE_NAME,
                    new HelperEventType[]
                    {
                        HelperEventType.InteractionHasTarget
                    }),

                new ConditionNoInterface(HelperMessageType.EquipBow, GAME_SCENE_NAME,
                    HelperEventType.WeaponBowEquiped, true),

                new ConditionNoInterface(HelperMessageType.EquipFishingRod, GAME_SCENE_NAME,
                    HelperEventType.WeaponFishingRodEquiped, true),

                new ConditionNoInterface(HelperMessageType.EquipBucket, GAME_SCENE_NAME,
                    HelperEventType.WeaponBucketEquiped, true),

                new ConditionBasic(HelperMessageType.FishingTap, GAME_SCENE_NAME,
                    new HelperEventType[]
                    {
                        HelperEventType.FishingTap
                    }),

                new ConditionBasic(HelperMessageType.FishingSwipe, GAME_SCENE_NAME,
                    new HelperEventType[]
                    {
                        HelperEventType.FishingSwipe
                    })
            };
        }

        /// <summary>
        /// Each action receives RaiseOnCompleteAction so it can raise OnCompleteAction itself. Only
        /// order inside this list affects nothing, since Update finds actions by message type
        /// rather than by position.
        /// </summary>
        private void SetActions()
        {
            _actions = new List<AbstractHelperAction>
            {
                new ActionTutorialPhase1(RaiseOnCompleteAction),
                new ActionTutorialPhase2(RaiseOnCompleteAction),
                new ActionTutorialPhase3(RaiseOnCompleteAction),

                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.TutorialOpenCraft, false),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.TutorailEquipItem),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.GoalOpenInventory, false),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.TutorialPhase4, false),

                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.RunButton),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.CrouchButton),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.StoreOpened),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.CraftSelectItem),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.InventoryOpened),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.OpenHud),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.GoalOpenMap),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.BuildMenuOpen),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.BedPicked),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.RoofPicked),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.WallPicked),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.PlayerLevelUp),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.StatsLowFood),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.StatsLowEnergy),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.StatsLowWater),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.InventoryOpenEat),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.InventoryOpenWeapons),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.InventoryOpenConstructions),

                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.WorkbenchEatPlaced),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.WorkbenchSmithyPlaced),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.WorkbenchStonePlaced),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.WorkbenchWoodPlaced),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.DetectResource),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.EquipBow),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.EquipFishingRod),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.EquipBucket),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.TutorialAttack),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.CraftStartCraft),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.CraftTakeCrafted)
            };
        }

        #endregion
    }
}
