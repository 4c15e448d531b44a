/*
 * Fills the crafting menu's recipe list from pivot rows, taken either from the craft manager for
 * the active workbench kind or from the balance table by result. Rows are grouped by RecepieId
 * into one slot per recipe, and each slot carries its group's rows as callback data. Choosing a
 * slot stores those rows in SelectedRecipe and hands them to the craft panel.
 */
using System.Linq;
using Game.DataBase;
using Game.DataBase.Classes;
using Patterns.Portable.UI.UIController;
using Patterns.Portable.UI.UISlot;
using Patterns.Portable.UI.UISlot.Modules;
using UnityEngine;

namespace Game.Craft
{
    /// <summary>
    /// The recipe list of the crafting menu: one slot per recipe (its first result's icon and
    /// name); choosing a slot shows that recipe in the craft panel. CreateSlots lists what the
    /// active workbench (or the hand) makes; CreateSlotsByResult lists the recipes that make a
    /// given resource.
    /// </summary>
    public class CraftRecepiesUIController : UIController
    {
        public SpawnerUIModule Spawner;

        public CraftPivot[] SelectedRecipe { get; private set; }

        /// <summary>
        /// Reads the kind from the first balance row of the active bench. It falls back to 0
        /// (crafting by hand) when there is no manager, no bench, or no balance rows.
        /// </summary>
        public int ActiveWorkbenchType
        {
            get
            {
                var bench = CraftManager.Instance != null ? CraftManager.Instance.ActiveWorkbenchInteractable : null;
                if (bench == null || bench.WbBalances == null || bench.WbBalances.Length == 0)
                {
                    return 0;
                }
                return (int)bench.WbBalances[0].WorkbenchType;
            }
        }

        public void CreateSlots()
        {
            if (CraftManager.Instance == null)
            {
                return;
            }
            Show(CraftManager.Instance.GetAvalibleRecepies(ActiveWorkbenchType).ToArray());
        }

        public void CreateSlotsByResult(CraftRecord resource)
        {
            if (resource == null)
            {
                return;
            }
            // Only rows whose ResultId matches are kept, so each recipe group holds just the rows
            // that make this resource.
            var pivots = DataBaseManager.BalanceDataBase.Table<CraftPivot>().Where(x => x.ResultId == resource.ResourceId).ToArray();
            Show(pivots);
        }

        private void Show(CraftPivot[] pivots)
        {
            // The previous slots are cleared first, even when no spawner is set.
            Clear();
            if (Spawner == null)
            {
                return;
            }
            // Rows that share a RecepieId become one slot; for example, three rows with RecepieId
            // 5 give a single slot carrying all three.
            foreach (var recipe in pivots.GroupBy(x => x.RecepieId))
            {
                var recipePivots = recipe.ToArray();
                var first = recipePivots[0];
                SimpleUISlot slot = Spawner.Spawn();
                slot.SetIcon(first.ResultId.ToSprite());
                slot.SetText(first.ResultId.ToName());
                // The group's array is passed as callback data and cast back to CraftPivot[] on
                // click.
                slot.SetCallback((s, data) => Select(data as CraftPivot[]), recipePivots);
            }
        }

        public void Select(CraftPivot[] recipe)
        {
            // A null or empty recipe changes nothing, so SelectedRecipe keeps its last value.
            if (recipe == null || recipe.Length == 0)
            {
                return;
            }
            SelectedRecipe = recipe;
            if (CraftManager.Instance != null && CraftManager.Instance.PanelUiController != null)
            {
                CraftManager.Instance.PanelUiController.SetCraftInfo(recipe);
            }
        }

        public void Clear()
        {
            if (Spawner != null)
            {
                Spawner.Clear();
            }
        }
    }
}
