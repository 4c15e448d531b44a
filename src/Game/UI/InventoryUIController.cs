/*
 * Shows the inventory storage as a grid with one slot per place, rebuilt from scratch on every
 * storage event. Records are matched to places by SlotId, and each filled slot carries its record
 * as click data. A drop is handled by reading that record back from the dragged slot and moving it
 * to the index of the target slot.
 */
using System;
using Game.DataBase.Classes;
using Game.Inventory;
using Patterns.Portable.UI.UIController;
using Patterns.Portable.UI.UISlot;
using Patterns.Portable.UI.UISlot.Modules;
using Patterns.Portable.UI.UISlot.Modules.uGUI;
using Plugins.SmartLocalization;
using UnityEngine;

namespace Game.UI
{
    /// <summary>
    /// The grid of inventory slots: one slot per place of the inventory storage, filled from its
    /// records and rebuilt whenever a record changes or the inventory is resized. A tap opens the
    /// context menu on the slot; a slot dropped here moves its record into the inventory place.
    /// </summary>
    public class InventoryUIController : UIController, ISlotDropHandler
    {
        [SerializeField]
        private SpawnerUIModule _spawner;

        public SpawnerUIModule Spawner
        {
            get { return _spawner; }
        }

        /// <summary>
        /// The first slot that matches, or null.
        /// </summary>
        public SimpleUISlot GetSlot(Func<SimpleUISlot, bool> predicate)
        {
            return _spawner != null ? _spawner.GetSlot(predicate) : null;
        }

        /// <summary>
        /// Handlers are added here and removed in OnDisable, so a hidden grid is not rebuilt; the
        /// grid is also rebuilt immediately on enable.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            ItemStorageManager.OnRecordUpdated += ListenRecord;
            ItemStorageManager.OnRecordDelete += ListenRecord;
            ItemStorageManager.OnInventoryTableChanged += CreateSlots;
            ItemStorageManager.OnInventoryResized += CreateSlots;
            CreateSlots();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            ItemStorageManager.OnRecordUpdated -= ListenRecord;
            ItemStorageManager.OnRecordDelete -= ListenRecord;
            ItemStorageManager.OnInventoryTableChanged -= CreateSlots;
            ItemStorageManager.OnInventoryResized -= CreateSlots;
        }

        /// <summary>
        /// The changed record itself is not looked at; the whole grid is rebuilt.
        /// </summary>
        private void ListenRecord(ItemRecord record)
        {
            CreateSlots();
        }

        public void CreateSlots()
        {
            var storage = ItemStorageManager.Instance.inventoryStorage;
            var records = storage.AllRecords;
            _spawner.Clear();
            // Places run from 0 to Limit-1, so with a Limit of 20 the grid has 20 slots, and a
            // record whose SlotId is 20 or more gets no slot. When two records share a SlotId,
            // Find returns the first.
            for (int i = 0; i < storage.Limit; i++)
            {
                var slot = _spawner.Spawn();
                slot.Clear();
                var record = records.Find(x => x.SlotId == i);
                if (record != null)
                {
                    slot.Init(record.Count.ToString(), Game.Constants.GameConveter.ToSprite(record.Name), Color.white);
                    slot.FirstOrCreate<DescriptionUIModule>().SetDescription(LocalizationManager.GetItemName(record.Name));
                    // The record becomes the slot's click data, which HandleDrop later reads from
                    // the dragged slot.
                    slot.SetCallback(OpenContextMenu, record);
                }
                // Every slot, filled or empty, accepts drops, so an item can be moved into a free
                // place.
                slot.FirstOrCreate<DropUIModule>().SetHandler(this);
            }
        }

        private void OpenContextMenu(SimpleUISlot slot, object record)
        {
            ContextMenuUIController.Instance.SetActive(slot);
        }

        public void HandleDrop(SimpleUISlot dragObject, SimpleUISlot dropObject)
        {
            // A dragged slot whose data is not an ItemRecord is ignored.
            var record = dragObject.OnClickData as ItemRecord;
            if (record != null)
            {
                // The place is the drop slot's position in the spawned list, which matches its
                // place number because slots are spawned in place order after a clear; a slot not
                // in the list gives -1.
                ItemStorageManager.Instance.Move(record, ItemStorageManager.Instance.inventoryStorage, _spawner._spawned.IndexOf(dropObject));
            }
        }
    }
}
