/*
 * Fills the build menu with clickable slots: one per available craft recipe, with a row of
 * required resources beneath it, or one per construction item held in the inventory. Clicking a
 * recipe checks resources, closes the build menu and starts building. Clicking an item closes the
 * menu and builds that item. Every rebuild first calls Close, so earlier slots and their nested
 * resource rows are cleared.
 */
using System;
using System.Linq;
using Game.BuildSystem;
using Game.Constants;
using Game.Craft;
using Game.DataBase.Classes;
using Game.Inventory;
using Game.Tips;
using Patterns;
using Patterns.Portable.Singletons;
using Patterns.Portable.UI.UIController;
using Patterns.Portable.UI.UISlot;
using Plugins.SmartLocalization;
using UnityEngine;

namespace Game.UI.Build
{
    public class BuildRecepiesUIController : UIController
    {
        public SimpleUISlot _slot;
        public Patterns.Portable.UI.UISlot.Modules.SpawnerUIModule Spawner;

        public void Init()
        {
            CreateRecipies();
        }

        public void CreateRecipies()
        {
            Close();
            foreach (var rec in CraftManager.Instance.GetAvalibleRecepies(6))
            {
                Spawn(rec);
            }
        }

        public void CreateFurniture()
        {
            Close();
            var records = ItemStorageManager.Instance.inventoryStorage.FilteredRecords(rec =>
                GameConveter.ToItemType(rec.Id) == ItemTypes.Constructions && rec.Count > 0);
            foreach (var rec in records)
            {
                Spawn(rec);
            }
        }

        private void CallBuild(CraftPivot pivot)
        {
            // The recipe's cost rows are looked up again at click time, so the check uses the
            // current inventory.
            CraftRecord[] needResources = DataBase.DataBaseManager.BalanceDataBase.GetRecords<CraftRecord, CraftRecord>(
                expr => expr.RecepieId == pivot.RecepieId);
            if (CraftManager.HasEnoughResources(needResources))
            {
                GameUIManager.Instance.GetControllerRecursive<BuildMenuUIController>().SetActive(false);
                BuildController.Instance.BuildResources(pivot);
            }
            else
            {
                // Shown as a tip that expires after 3 seconds with priority 0.
                TipsManager.Instance.AddTip("Not enought resources!", 3);
            }
        }

        private void Spawn(CraftPivot pivot)
        {
            CraftRecord[] needResources = DataBase.DataBaseManager.BalanceDataBase.GetRecords<CraftRecord, CraftRecord>(
                expr => expr.RecepieId == pivot.RecepieId);

            SimpleUISlot modules = Spawner.Spawn();

            modules.SetIcon(pivot.ResultId.ToSprite());
            modules.SetText(LocalizationManager.GetItemName(pivot.ResultId.ToName()).InsertSymbol(' '));
            // The pivot is passed as the callback data and cast back when the slot is clicked.
            modules.SetCallback(
                (SimpleUISlot s, object obj) => { CallBuild((CraftPivot)obj); },
                pivot);

            // Each recipe slot holds its own spawner for the resource rows, which Close clears.
            var _itemsUIControllers = modules.FirstOrCreate<Patterns.Portable.UI.UISlot.Modules.SpawnerUIModule>();
            foreach (var rec in needResources)
            {
                var slot = _itemsUIControllers.Spawn();
                slot.SetIcon(rec.ResourceId.ToSprite());

                var items = ItemStorageManager.Instance.inventoryStorage.AllRecords.Where(x =>
                    x.Id == rec.ResourceId);
                // Counts are summed over all inventory stacks of the resource; stacks of 3 and 4
                // against a cost of 10 show 7/10 tinted red.
                int sum = items.Sum(x => x.Count);

                string count = string.Format("{0}/{1}", sum, rec.ResourceCount);
                slot.SetText(count);
                slot.SetIconColor(sum < rec.ResourceCount ? Color.red + Color.grey : Color.white);
                slot.SetTextColor(sum < rec.ResourceCount ? Color.red + Color.grey : Color.white);
            }
        }

        private void Spawn(ItemRecord record)
        {
            SimpleUISlot modules = Spawner.Spawn();

            modules.SetIcon(record.Id.ToSprite());
            modules.SetCallback((SimpleUISlot s, object obj) =>
            {
                GameUIManager.Instance.GetControllerRecursive<BuildMenuUIController>().SetActive(false);
                BuildController.Instance.Build(record);
            }, record);
        }

        public void Close()
        {
            // Nested resource rows are cleared before the top-level slots are despawned.
            foreach (var spawned in Spawner._spawned)
            {
                spawned.GetComponent<Patterns.Portable.UI.UISlot.Modules.SpawnerUIModule>().Clear();
            }
            Spawner.Clear();
        }
    }
}
