/*
 * Runs the player's crafting: it checks a recipe against player level, workbench and inventory,
 * takes the materials, saves a CraftingData row keyed by the active workbench's instance id, and
 * drives a per-frame coroutine that feeds the craft panel until the row's end time is reached. The
 * saved row is the shared state. ActiveCraftingData caches it, and changing workbench, a
 * save-load, cancel, take and acceleration each reload, rewrite or delete it. A craft goes
 * StartCraft, then Craft until progress reaches 1, then TakeCrafted, while CancelCraft refunds the
 * materials instead. Static events tell workbenches and the HUD when a craft starts, finishes or
 * is taken.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Game.Character;
using Game.Constants;
using Game.Craft.Workbenches;
using Game.DataBase;
using Game.DataBase.Classes;
using Game.Inventory;
using Game.Shop;
using Game.Tips;
using Game.UI;
using Game.UI.Craft;
using Game.UI.Player;

using Patterns.Portable.Singletons;
using Patterns.SaveSystems;

using Services.Analytics;

using Systems.TimeManager;
using Systems.Wallet;

using UnityEngine;

namespace Game.Craft
{
    public class CraftManager : SingletonMono<CraftManager>
    {
        /// <summary>
        /// Rebuilt with CreateSlots whenever the workbench changes, a save loads or the player
        /// levels up.
        /// </summary>
        [SerializeField]
        public CraftRecepiesUIController RecepiesUiController;

        /// <summary>
        /// Receives the state switches (Recipie, Progress, Take, None) and the per-frame progress
        /// values.
        /// </summary>
        [SerializeField]
        public CraftPanelUIController PanelUiController;

        /// <summary>
        /// Raised only by ChangeMultiplier; assigning CurrentMultiplier directly does not raise it.
        /// </summary>
        public static event Action<int> OnMultiplierChange;

        /// <summary>
        /// Raised by the Craft coroutine when progress reaches 1; this class subscribes itself to
        /// light the HUD craft indicator.
        /// </summary>
        public static event Action OnCraftFinished;

        /// <summary>
        /// Raised after the new row is saved; WorkbenchModule reloads its row from the database
        /// when it fires.
        /// </summary>
        public static event Action OnCraftStarted;

        /// <summary>
        /// Carries the first crafted record, or null when the recipe had no result pivots.
        /// </summary>
        public static event Action<ItemRecord> OnItemTaked;

        /// <summary>
        /// Kept at 1 or more by both the CurrentMultiplier setter and ChangeMultiplier.
        /// </summary>
        private int _multiplier = 1;

        public int CurrentInstanceId
        {
            get
            {
                // Yields 0 when no workbench is active, so a craft started without one is saved
                // and loaded under instance id 0.
                return ActiveWorkbenchInteractable != null ? ActiveWorkbenchInteractable.FirstOrDefault<ConstantInstanceID>(null).HandlerId : 0;
            }
        }

        public WorkbenchModule ActiveWorkbenchInteractable
        {
            get
            {
                return _activeWorkbenchInteractable;
            }
            set
            {
                _activeWorkbenchInteractable = value;
                // The cache must be replaced before HasActiveCraft is read, because
                // ActiveCraftingData only loads from the database while the cache is null.
                _craftingData = LoadData(CurrentInstanceId);
                if (HasActiveCraft)
                {
                    CurrentMultiplier = ActiveCraftingData.Multiplier;

                    PanelUiController.SetCraftInfo(ActiveCraftingData.CraftingPivots);
                    // Resumes the saved craft; progress is computed from stored times, so time
                    // that passed while away is already counted.
                    StartCraftCoroutine(ActiveCraftingData);
                }
                else
                {
                    if (_crafting != null)
                    {
                        // Stops a coroutine left running for the previously active workbench so it
                        // no longer drives the panel.
                        StopCoroutine(_crafting);
                        _crafting = null;
                        PanelUiController.SetState(CraftPanelUIController.CraftStates.Recipie);
                    }
                    CurrentMultiplier = 1;
                }

                RecepiesUiController.CreateSlots();
            }
        }

        public void Start()
        {
            // Passing null clears the craft indicator on the HUD.
            GameUIManager.Instance.GetController<GameCanvasUIController>().GetController<HudMenuUIContoller>().Craft.Indicate(null);
        }

        public void OnEnable()
        {
            PlayerLevelManager.OnLevelUp += UpdateGameUI;
            WorkbenchInteractable.OnSetActive += SetActiveWorkbench;
            SaveController.OnLoad += ListenLoad;
            // OnCraftFinished is static, so the handler is removed in OnDisable to keep a disabled
            // manager from being called.
            OnCraftFinished += UpdateIdicatiorOnCraftFinished;
        }

        public void OnDisable()
        {
            PlayerLevelManager.OnLevelUp -= UpdateGameUI;
            WorkbenchInteractable.OnSetActive -= SetActiveWorkbench;
            SaveController.OnLoad -= ListenLoad;

            OnCraftFinished -= UpdateIdicatiorOnCraftFinished;
        }

        private void ListenLoad(int id)
        {
            // The loaded save's id is not used; the row is re-read for whatever workbench is
            // currently active.
            _craftingData = LoadData(CurrentInstanceId);

            if (HasActiveCraft)
            {
                CurrentMultiplier = ActiveCraftingData.Multiplier;

                PanelUiController.SetCraftInfo(ActiveCraftingData.CraftingPivots);
                StartCraftCoroutine(ActiveCraftingData);
            }
            else
            {
                CurrentMultiplier = 1;
            }

            RecepiesUiController.CreateSlots();
        }

        public void SetActiveWorkbench(WorkbenchModule workbenchModule)
        {
            GameUIManager.Instance.SetActiveController<PlayerCanvasUIController>(true).SetActiveController<CraftingMenuUIController>(true);
            // The setter does the loading, resuming and slot rebuild for the chosen workbench.
            ActiveWorkbenchInteractable = workbenchModule;
        }

        public void UpdateIdicatiorOnCraftFinished()
        {
            if (GameUIManager.Instance)
            {
                GameUIManager.Instance.GetControllerRecursive<HudMenuUIContoller>().Craft.Indicate("!");
            }
        }

        public void UpdateGameUI(float level)
        {
            // The float level is truncated, so 5.9 counts as level 5.
            int nLevel = (int)level;

            // Counts recipes unlocked exactly at this level: for example, 12 recipes at level 5 or
            // lower minus 9 at level 4 or lower shows "3".
            int avalibleRecepies = GetAvalibleRecepiesByLevel(nLevel).Count - GetAvalibleRecepiesByLevel(nLevel - 1).Count;

            if (GameUIManager.Instance)
            {
                // A count of 0 passes null, which clears the badge.
                GameUIManager.Instance.GetControllerRecursive<HudMenuUIContoller>().Craft.Indicate(avalibleRecepies > 0 ? avalibleRecepies.ToString() : null);
            }
            RecepiesUiController.CreateSlots();
        }

        public List<CraftPivot> GetAllRecepies()
        {
            return DataBaseManager.BalanceDataBase.Table<CraftPivot>().ToList();
        }

        public List<CraftPivot> GetAvalibleRecepies(int wbType = 0)
        {
            // Type 0 is the default; CanCraft treats a recipe with type 0 as needing no workbench.
            var avRec = DataBaseManager.BalanceDataBase.Table<CraftPivot>().Where(x => x.WorkbenchType == wbType).ToList();

            return avRec;
        }

        public static List<CraftPivot> GetAvalibleRecepiesByLevel(int playerLevel = 100)
        {
            // The default of 100 returns every recipe whose required level is 100 or less.
            var avRec = DataBaseManager.BalanceDataBase.Table<CraftPivot>().Where(x => x.PlayerLevel <= playerLevel).ToList();

            return avRec;
        }

        public int CurrentMultiplier
        {
            get
            {
                return _multiplier;
            }
            set
            {
                // Unity's int Clamp tests the minimum first, so a value below 1 becomes 1 and any
                // other value stays: 0 gives 1, 4 gives 4.
                _multiplier = Mathf.Clamp(value, 1, value);
            }
        }

        /// <summary>
        /// Adds delta, floors the result at 1, then reports it: 1 with delta -1 gives 0, then 1.
        /// </summary>
        public int ChangeMultiplier(int delta)
        {
            _multiplier += delta;

            if (_multiplier < 1)
            {
                _multiplier = 1;
            }

            OnMultiplierChange?.Invoke(_multiplier);
            return _multiplier;
        }

        /// <summary>
        /// Stops the progress coroutine, gives back the materials saved with the craft at its
        /// stored multiplier, deletes the row and returns the panel to the recipe view.
        /// </summary>
        public void CancelCraft()
        {
            if (_crafting == null)
            {
                Debug.LogError("Craft Not Started");
                return;
            }

            StopCoroutine(_crafting);
            if (ActiveCraftingData != null)
            {
                // isAdd true adds Records × Multiplier back into the inventory instead of removing
                // it.
                DiscardResources(ActiveCraftingData.Records, ActiveCraftingData.Multiplier, true);
                DeleteData(ActiveCraftingData);
            }

            // Cleared so the next ActiveCraftingData read goes back to the database.
            _craftingData = null;
            _crafting = null;
            PanelUiController.SetState(CraftPanelUIController.CraftStates.Recipie);
        }

        /// <summary>
        /// Results of CanCraft; Yes means every check passed, and any other value names the first
        /// check that failed.
        /// </summary>
        public enum CanCraftResult : int
        {
            Yes,
            Resources,
            Workbench,
            PlayerLevel,
            CantCraft
        }

        /// <summary>
        /// Default test mode, free resources for debug
        /// </summary>
        public static bool TestMode = false;

        /// <summary>
        /// Checks in a fixed order and returns the first failure: test mode passes everything, then
        /// player level, then workbench, then materials at CurrentMultiplier. Only pivots[0] is
        /// read, and it must exist.
        /// </summary>
        public CanCraftResult CanCraft(CraftPivot[] pivots, CraftRecord[] craftRecords)
        {
            if (TestMode)
            {
                return CanCraftResult.Yes;
            }

            //обработка уровня игрока
            if (pivots[0].PlayerLevel > (int)PlayerLevelManager.Instance.Level)
            {
                return CanCraftResult.PlayerLevel;
            }

            //обработка воркбенча
            if (pivots[0].WorkbenchType != 0)
            {
                // A workbench recipe needs an active workbench whose first balance entry has the
                // same type.
                if (ActiveWorkbenchInteractable == null || pivots[0].WorkbenchType != (byte)ActiveWorkbenchInteractable.WbBalances[0].WorkbenchType)
                {
                    return CanCraftResult.Workbench;
                }
            }

            //обработка ресурсы есть или нет
            if (!HasEnoughResources(craftRecords, CurrentMultiplier))
            {
                return CanCraftResult.Resources;
            }

            //можно крафтить
            return CanCraftResult.Yes;
        }

        /// <summary>
        /// Sums the counts of every inventory record with the resource's id, so split stacks add
        /// up: a recipe needing 3 of an item at multiplier 2 needs 6 across all stacks. An empty
        /// record array returns true.
        /// </summary>
        public static bool HasEnoughResources(CraftRecord[] craftRecords, int multiplier = 1)
        {
            if (TestMode)
            {
                return true;
            }

            foreach (var craftRecord in craftRecords)
            {
                var items = ItemStorageManager.Instance.inventoryStorage.AllRecords.Where(rec => rec.Id == craftRecord.ResourceId);
                if (items == null || items.Sum(x => x.Count) < craftRecord.ResourceCount * multiplier)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// With isAdd false it removes ResourceCount × multiplier of each resource from the record
        /// found for that id. With isAdd true it adds that amount back instead.
        /// </summary>
        public static void DiscardResources(CraftRecord[] craftRecords, int multiplier, bool isAdd = false)
        {
            foreach (var craftRecord in craftRecords)
            {
                var res = ItemStorageManager.Instance.inventoryStorage.FilteredRecord(rec => rec.Id == craftRecord.ResourceId);

                if (isAdd)
                {
                    ItemRecord t = null;
                    if (res != null)
                    {
                        // Copies the found record and overrides only its count with the refund
                        // amount.
                        t = new ItemRecord(res);
                        t.Count = craftRecord.ResourceCount * multiplier;
                    }
                    else
                    {
                        // No matching record is left, so a new one is built from the resource id
                        // and its converted name.
                        t = new ItemRecord(craftRecord.ResourceId, GameConveter.ToName
                            (craftRecord.ResourceId), craftRecord.ResourceCount * multiplier);
                    }
                    // Anything that did not fit is only logged, not kept.
                    var lost = ItemStorageManager.Instance.inventoryStorage.Add(t);

                    if (lost != null)
                    {
                        Debug.LogError("[CraftManager] Discard : Item Losed " + lost);
                    }
                }
                else
                if (res != null)
                {
                    ItemStorageManager.Discard(res, craftRecord.ResourceCount * multiplier);
                }
                else
                {
                    Debug.LogError("[CraftManager] Try to discard null");
                }
            }
        }

        /// <summary>
        /// Takes the materials for the current multiplier, saves the craft under the current
        /// instance id with its end time, then starts the progress. Refused while a craft is
        /// saved for this instance or when CanCraft does not allow it.
        /// </summary>
        public void StartCraft(CraftPivot[] pivots)
        {
            if (pivots == null || pivots.Length == 0)
            {
                Debug.LogError("[CraftManager] -> StartCraft Without Pivot");
                return;
            }

            if (HasActiveCraft)
            {
                Debug.LogError("[CraftManager] -> StartCraft Craft Already Started");
                return;
            }

            // Every pivot shares one recipe, so the first one gives the materials and the time.
            CraftPivot pivot = pivots[0];
            // All material rows for this recipe, used for the checks, the removal and later a
            // cancel refund.
            var records = DataBaseManager.BalanceDataBase.Table<CraftRecord>().Where(rec => rec.RecepieId == pivot.RecepieId).ToArray();

            var canCraft = CanCraft(pivots, records);
            if (canCraft != CanCraftResult.Yes)
            {
                Debug.LogError("[CraftManager] -> StartCraft Cant Craft: " + canCraft);
                return;
            }

            // Read once so the removed materials and the saved row use the same multiplier.
            int multiplier = CurrentMultiplier;
            if (!TestMode)
            {
                DiscardResources(records, multiplier);
            }

            // End time is now plus Time × multiplier: a 30-second recipe at multiplier 3 ends 90
            // seconds after start.
            var data = new CraftingData(CurrentInstanceId, pivot.RecepieId, pivot.Time, multiplier, TimeManager.CurrentDateTime);
            // Saved before the event, because the workbenches reload their craft from the database
            // when it is raised.
            SaveData(data);
            _craftingData = data;

            AnalyticsService.SendEvent("Craft", "Started", GameConveter.ToName(pivot.ResultId));

            OnCraftStarted?.Invoke();
            // Started last so the panel moves to Progress only after the row exists.
            StartCraftCoroutine(data);
        }

        /// <summary>
        /// Only one progress loop runs: any running one is stopped and the panel set to None before
        /// the new one starts.
        /// </summary>
        public void StartCraftCoroutine(CraftingData data)
        {
            Debug.Log("[CraftManager] -> StartCraftCoroutine " + data);
            if (_crafting != null)
            {
                StopCoroutine(_crafting);
                _crafting = null;
                PanelUiController.SetState(CraftPanelUIController.CraftStates.None);
            }

            _crafting = Craft(data);
            StartCoroutine(_crafting);
        }

        /// <summary>
        /// Shows the results, then updates the progress bar every frame from remaining and total
        /// time until Progress reaches 1.
        /// </summary>
        public IEnumerator Craft(CraftingData data = null)
        {
            if (data == null)
            {
                Debug.LogWarning("[CraftManager] -> Craft  With All Data");
                yield break;
            }

            Debug.Log("[CraftManager] -> CraftProgress: " + data.IsInitialized);

            PanelUiController.SpawnResults(data.CraftingPivots);
            PanelUiController.SetState(CraftPanelUIController.CraftStates.Progress);

            // Progress comes from TimeManager's clock, so the loop ends on time even when frames
            // are skipped or the game was away.
            while (data.Progress < 1)
            {
                PanelUiController.craftProgressController.UpdateCraftProgress(data.CurrentTime.TotalSeconds, data.TotalTime.TotalSeconds);
                yield return null;
            }

            PanelUiController.SetState(CraftPanelUIController.CraftStates.Take);

            // The multiplier resets for the next craft; the saved row keeps its own value for
            // TakeCrafted.
            CurrentMultiplier = 1;
            OnCraftFinished?.Invoke();
            // Cleared last so code run by OnCraftFinished still sees the coroutine as set.
            _crafting = null;
        }

        /// <summary>
        /// Builds ResultCount × Multiplier of each result, adds them to the inventory, and only
        /// when all fit deletes the row and returns the panel to the recipe view.
        /// </summary>
        public void TakeCrafted()
        {
            if (ActiveCraftingData == null)
            {
                Debug.LogError("[CraftManager] Try to take null item;");
                return;
            }

            CraftPivot[] resultPivots = ActiveCraftingData.CraftingPivots;
            Debug.LogWarning("[CraftManager] -> TakeCrafted " + resultPivots.Length);
            List<ItemRecord> resultRecords = new List<ItemRecord>(resultPivots.Length);
            for (int i = 0; i < resultPivots.Length; i++)
            {
                resultRecords.Add(new ItemRecord(resultPivots[i].ResultId, GameConveter.ToName(resultPivots[i].ResultId), resultPivots[i].ResultCount * ActiveCraftingData.Multiplier));
                Debug.LogWarning("[CraftManager] -> TakeCrafted " + resultRecords[i]);

                AnalyticsService.SendEvent("Craft", "Finished", resultRecords[i].Name);
            }

            // When the inventory is full the row is kept, so the player can free space and take
            // again.
            if (!ItemStorageManager.Instance.CanAdd(resultRecords, ItemStorageManager.Instance.inventoryStorage))
            {
                TipsManager.Instance.AddTip("Inventory is full!", 3);
                return;
            }

            // If part is returned as extra, the method stops before deleting the row.
            var extra = ItemStorageManager.Instance.inventoryStorage.Add(resultRecords);

            if (extra != null && extra.Count > 0)
            {
                Debug.LogWarning("[CraftManager] -> TakeCrafted  Extra " + extra.Count);
                return;
            }

            DeleteData(ActiveCraftingData);
            _craftingData = null;

            OnItemTaked?.Invoke(resultRecords.FirstOrDefault());
            PanelUiController.SetState(CraftPanelUIController.CraftStates.Recipie);
            // The panel shows the recipe just taken so it can be started again.
            PanelUiController.SetCraftInfo(resultPivots);
        }

        /// <summary>
        /// Costs one SOFT unit per remaining second. With 120 s left and 50 SOFT it spends 50 and
        /// leaves 70 s. With 40 s left it spends 40 and moves the end time to now. A balance of 0
        /// opens the shop instead.
        /// </summary>
        public void AccelerateCraft()
        {
            int curValue = Wallet.GetCurrency("SOFT");
            if (curValue == 0)
            {
                ShopManager.OpenShopAdsSoft();
                return;
            }

            if (_crafting == null)
            {
                Debug.LogError(" AccelerateCraft (_crafting == null) ");
                return;
            }

            Debug.LogWarning("TOTAL SEC: " + ActiveCraftingData.CurrentTime.TotalSeconds);

            if (ActiveCraftingData.CurrentTime.TotalSeconds > curValue)
            {
                AnalyticsService.SendEvent("Craft", "Acceleration: ", curValue.ToString());
                ActiveCraftingData.EndTime = ActiveCraftingData.EndTime.AddSeconds(-curValue);
                Wallet.Spend("SOFT", curValue);
            }
            else
            {
                AnalyticsService.SendEvent("Craft", "Acceleration: ", ((int)ActiveCraftingData.CurrentTime.TotalSeconds).ToString());
                // The whole seconds left are spent, while the end time below moves by the full
                // fractional remainder.
                Wallet.Spend("SOFT", Mathf.Abs((int)ActiveCraftingData.CurrentTime.TotalSeconds));
                ActiveCraftingData.EndTime = ActiveCraftingData.EndTime.AddSeconds(-ActiveCraftingData.CurrentTime.TotalSeconds);
            }
            // Saved so the earlier end time holds across reloads and is seen by the workbench on
            // its next load.
            SaveData(ActiveCraftingData);

            StopCoroutine(_crafting);
            // Restarted so the panel immediately reflects the new end time.
            _crafting = Craft(ActiveCraftingData);
            StartCoroutine(_crafting);
        }

        /// <summary>
        /// Loads lazily from the database under the current instance id and caches the row; returns
        /// null when none is saved.
        /// </summary>
        public CraftingData ActiveCraftingData
        {
            get
            {
                if (_craftingData == null)
                {
                    _craftingData = LoadData(CurrentInstanceId);
                }
                return _craftingData;
            }
        }

        public bool HasActiveCraft
        {
            get
            {
                // A row counts as active only while its instance id is not -1, which DeleteData
                // sets.
                return ActiveCraftingData != null && ActiveCraftingData.IsInitialized;
            }
        }

        private void SaveData(CraftingData data)
        {
            if (data == null)
            {
                Debug.LogError("[CraftManager] -> SaveGameFiles Data NULL");
                return;
            }
            Debug.LogWarning("[CraftManager] -> SaveGameFiles Data!");
            // Writes the whole row keyed by its instance id; acceleration uses this to update the
            // end time.
            DataBaseManager.GameDataBase.WriteSingle(data, true);
        }

        private void DeleteData(CraftingData data)
        {
            if (data == null)
            {
                Debug.LogError("[CraftManager] -> Delete Data NULL");
                return;
            }
            DataBaseManager.GameDataBase.Delete(data);
            // Marks this object uninitialized so code still holding it no longer sees an active
            // craft.
            data.Clear();
        }

        public static CraftingData LoadData(int instanceId)
        {
            // Returns the first saved row with this instance id, or null when none exists.
            return DataBaseManager.GameDataBase.Table<CraftingData>().FirstOrDefault(x => x.InstanceId == instanceId);
        }

        private WorkbenchModule _activeWorkbenchInteractable;
        /// <summary>
        /// The running progress coroutine, or null when none runs.
        /// </summary>
        private IEnumerator _crafting;
        /// <summary>
        /// Cache behind ActiveCraftingData; setting it to null forces a reload.
        /// </summary>
        private CraftingData _craftingData;
    }
}
