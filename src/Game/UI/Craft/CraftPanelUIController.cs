/*
 * Runs the crafting panel that shows a selected recipe or the craft in progress. SetCraftInfo
 * stores the chosen pivots and then shows either CraftManager's active craft or the selection.
 * UpdatePanel sets the state, fills result slots, fills resource slots through
 * CraftCheckUIController, and sets name and description. SetState switches between the child
 * controllers and TakePanel. Multiplier changes rebuild the view through OnMultiplierChange, and
 * the button methods pass on to CraftManager using the stored pivots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Constants;
using Game.DataBase.Classes;
using Game.DataBase;
using Game.Inventory;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Patterns.Portable.UI.UIController;
using Patterns.Portable.UI.UISlot;
using Patterns.Portable.Singletons;
using Systems.Pool;
using Game.Craft;
using Patterns;
using Plugins.SmartLocalization;

namespace Game.UI.Craft
{
    public class CraftPanelUIController : UIControllerParent
    {
        /// <summary>
        /// CantCraft leaves the current child controller and TakePanel as they are.
        /// </summary>
        public enum CraftStates
        {
            None,
            Recipie,
            Progress,
            Take,
            CantCraft
        }

        [SerializeField]
        private CraftCheckUIController checkPanelController;
        [SerializeField]
        public CraftProgressUIConroller craftProgressController;

        [SerializeField]
        private Transform _resultsRoot;
        [SerializeField]
        private GameObject _resourcePrefab;

        private List<SimpleUISlot> _resultSlots = new List<SimpleUISlot>();
        /// <summary>
        /// Holds the last array given to SetCraftInfo, which StartCraft and UpdateResourcesSlots
        /// reuse. UpdateResourcesSlots calls First(), so it needs a non-empty array.
        /// </summary>
        private CraftPivot[] _activePivot;

        [Header("Description")]
        [SerializeField]
        private Text PanelName;
        [SerializeField]
        private Text DescriptionText;

        [Space(10)]
        public GameObject TakePanel;

        public override void Initialize()
        {
            base.Initialize();

            // Starts with no child controller active and TakePanel hidden.
            SetState(CraftStates.None);
        }

        protected override void OnEnable()
        {
            // Subscribed only while enabled, so a hidden panel does not rebuild.
            CraftManager.OnMultiplierChange += UpdateResourcesSlots;
        }

        protected override void OnDisable()
        {
            CraftManager.OnMultiplierChange -= UpdateResourcesSlots;
        }

        /// <summary>
        /// factor is the new multiplier. For example, a first pivot Time of 30 and a factor of 3
        /// show "90".
        /// </summary>
        public void UpdateResourcesSlots(int factor)
        {
            SetCraftInfo(_activePivot);
            checkPanelController.UpdateCraftTime(_activePivot.First().Time * factor + "");
        }

        public void SetCraftInfo(CraftPivot[] pivot)
        {
            _activePivot = pivot;

            // While a craft runs, the shown pivots and state come from the active craft data. The
            // argument is still stored for later use.
            if (CraftManager.Instance.HasActiveCraft)
            {
                UpdatePanel(CraftManager.Instance.ActiveCraftingData.CraftingPivots, CraftManager.Instance.ActiveCraftingData.CraftState);
            }
            else
            {
                // A null or empty selection shows no child controller.
                var state = pivot==null || pivot.Length == 0 ? CraftStates.None : CraftStates.Recipie;
                UpdatePanel(pivot, state);
            }
        }

        private void UpdatePanel(CraftPivot[] pivot, CraftStates state)
        {
            SetState(state);
            SpawnResults(pivot);
            CreateRecipeSlots(pivot);
            string name = string.Empty;

            if(pivot != null)
            {
                // The name comes from the first pivot's ResultId and stays empty when the array is
                // null or holds only nulls.
                if(pivot.Any(x => x != null))
                {
                    var id = pivot.FirstOrDefault().ResultId;
                    name = id.ToName();
                }
            }

            InitializeDescription(name);

            if (PanelName)
            {
                PanelName.text = LocalizationManager.GetItemName(name);
            }
        }

        /// <summary>
        /// Shows an item that cannot be crafted: one result slot of count 1, no resource slots, and
        /// the CantCraft message. It is ignored while a craft is active.
        /// </summary>
        public void SetCraftInfoUnable(CraftRecord result)
        {
            if (CraftManager.Instance.HasActiveCraft)
            {
                Debug.Log("[CraftUIController] Try set info with active craft.");
                return;
            }

            SpawnResults(new CraftPivot(result.ResourceId, 1));
            CreateRecipeSlots(null);
            InitializeName(result.ResourceId);
            InitializeDescription(result.ResourceId.ToName());
            checkPanelController.SetActiveCraftButton(CraftManager.CanCraftResult.CantCraft, null);
            // Runs after the CantCraft message is set, so the check panel appears already showing
            // it.
            SetState(CraftStates.Recipie);
        }

        public void InitializeName(int ResourceId)
        {
            if (PanelName)
            {
                // Unlike UpdatePanel, this passes the localized name through InsertSymbol(' ').
                PanelName.text = (LocalizationManager.GetItemName(ResourceId.ToName()).InsertSymbol(' '));
            }
        }

        public void InitializeDescription(string recordName)
        {
            if (DescriptionText)
            {
                // The text is looked up in the "Description." category under ClearName of the
                // record name.
                DescriptionText.text = LocalizationManager.GetValueWithinCategory("Description.", recordName.ClearName());
            }
        }

        public void SpawnResults(params CraftPivot[] pivots)
        {
            // The pool and _resultSlots are cleared together, so the list matches the slots on
            // screen.
            SmartPool.Instance.DespawnAll(_resultsRoot);
            _resultSlots.Clear();

            if (pivots == null)
            {
                return;
            }

            foreach (var pivot in pivots)
            {
                var matSlot = SmartPool.Instance.Spawn(_resourcePrefab, _resultsRoot, Vector3.one);
                var slot = matSlot.GetComponent<SimpleUISlot>();
                // Slots are added here on every call; the list is cleared when slots are despawned.
                _resultSlots.Add(slot);
                slot.Clear();
                // The label shows "x" and the total only when the total is above one. For example,
                // a ResultCount of 2 with a multiplier of 3 gives "x6", while 1 × 1 leaves it
                // blank.
                slot.Init(pivot.ResultCount * CraftManager.Instance.CurrentMultiplier > 1 ? "x" + pivot.ResultCount * CraftManager.Instance.CurrentMultiplier : string.Empty, pivot.ResultId.ToSprite(), Color.white);
                slot.BackdroundColor = Color.clear;
            }
        }

        public void CreateRecipeSlots(CraftPivot[] pivots)
        {
            if(pivots == null || pivots.Length == 0)
            {
                checkPanelController.SpawnRecepies(null);
                Debug.LogWarning("[CraftPanel] Cant Craft Without Pivot");
                return;
            }
            // Reads every CraftRecord row for the first pivot's RecepieId; other pivots' recipe
            // ids are not used.
            var records = DataBaseManager.BalanceDataBase.Table<CraftRecord>().Where(rec => rec.RecepieId == pivots.First().RecepieId).ToArray();

            checkPanelController.SpawnRecepies(records);
            checkPanelController.UpdateCraftTime((pivots[0].Time * CraftManager.Instance.CurrentMultiplier).ToString());
            // Both the CanCraft result and the first pivot drive the button and the message.
            checkPanelController.SetActiveCraftButton(CraftManager.Instance.CanCraft(pivots, records), pivots[0]);
        }

        public void SetState(CraftStates craftState)
        {
            Debug.Log("[CraftProgressUIController] -> Set State " + craftState.ToString());
            switch (craftState)
            {
                case CraftStates.None:
                    SetActiveController(null);
                    TakePanel.SetActive(false);
                    break;
                case CraftStates.Recipie:
                    SetActiveController(checkPanelController);
                    TakePanel.SetActive(false);
                    break;
                case CraftStates.Progress:
                    SetActiveController(craftProgressController);
                    TakePanel.SetActive(false);
                    break;
                case CraftStates.Take:
                    SetActiveController(null);
                    TakePanel.SetActive(true);
                    break;
                case CraftStates.CantCraft:
                    break;
                default:
                    throw new ArgumentOutOfRangeException("craftState", craftState, null);
            }
        }

        public void TakeCrafted()
        {
            CraftManager.Instance.TakeCrafted();
        }

        public void StartCraft()
        {
            // Starts a craft with whatever SetCraftInfo stored last.
            CraftManager.Instance.StartCraft(_activePivot);
        }

        public void CancelCraft()
        {
            CraftManager.Instance.CancelCraft();
        }

        public void AccelerateCraft()
        {
            CraftManager.Instance.AccelerateCraft();
        }
    }
}
