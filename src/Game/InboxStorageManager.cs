/*
 * Holds the inbox: an ItemStorage on handler 2 with no practical slot cap, kept across scene
 * loads. Public Add stores a record and raises OnRecordAdd. MoveToInventory removes a record
 * through ItemStorageManager, clears its slot and passes it to the inventory storage.
 */
using Game.DataBase.Classes;
using Game.Inventory;
using Patterns.Portable.Singletons;
using Patterns.Portable.UI.UISlot;
using System;
using System.Collections.Generic;

namespace Game
{
    public class InboxStorageManager : AutoMonoSingleton<InboxStorageManager>
    {
        public override bool DontDestroy { get => true; protected set { } }
        public ItemStorage InboxStorage => _inboxStorage;

        private ItemStorage _inboxStorage = new ItemStorage(2, int.MaxValue);

        public static event Action OnRecordAdd;

        public void Add(ItemRecord record)
        {
            _inboxStorage.Add(record);

            OnRecordAdd?.Invoke();
        }

        private void Add(List<ItemRecord> records)
        {
            _inboxStorage.Add(records);
        }

        private void Add(ItemRecord[] records)
        {
            _inboxStorage.Add(records);
        }

        /// <summary>
        /// record arrives as object from a UI slot callback; a value that is not an ItemRecord
        /// becomes null through the as cast.
        /// </summary>
        public void MoveToInventory (SimpleUISlot arg1, object record)
        {
            var rec = record as ItemRecord;
            ItemStorageManager.Delete(rec);

            // Clearing SlotId means the receiving storage does not reuse the inbox slot number.
            rec.SlotId = null;

            ItemStorageManager.Instance.inventoryStorage.Add(rec);
        }
    }
}
