/*
 * Builds one slot per inbox record. A slot can be tapped only when the item fits into the
 * inventory, and tapping moves the item there and rebuilds the list. The indicator shows the inbox
 * count. Inbox additions refresh only the indicator, while item deletions from the inbox's handler
 * rebuild the slots. Both subscriptions last only while the panel is enabled.
 */
using Game.DataBase.Classes;
using Game.Inventory;
using Patterns.Portable.Singletons;
using Patterns.Portable.UI.Buttons;
using Patterns.Portable.UI.UISlot;
using Patterns.Portable.UI.UISlot.Modules;
using Plugins.SmartLocalization;
using System.Linq;
using UnityEngine;

namespace Game
{
    public class InboxUIController : MonoBehaviour
    {
        public SpawnerUIModule _spawner;

        public SimpleUISlot prefab;
        public GameButtonIndicator indicator;

        private void OnEnable()
        {
            // Rebuilds on enable only when the spawner already holds something named like the
            // prefab.
            if(_spawner._spawned.Any(x=>x.name == prefab.name))
            {
                Spawn();
            }

            UpdateIndicator();

            InboxStorageManager.OnRecordAdd += UpdateIndicator;
            ItemStorageManager.OnRecordDelete += LitenRecordDelete;
        }

        public void UpdateIndicator()
        {
            int count = AutoMonoSingleton<InboxStorageManager>.Instance.InboxStorage.SlotsCount;
            // At zero the indicator receives null instead of "0".
            indicator.Indicate(count == 0 ? null : count.ToString());
        }

        private void LitenRecordDelete(ItemRecord record)
        {
            // Deletions from other storages are ignored; only records whose HandlerId matches the
            // inbox storage trigger a rebuild.
            if (record.HandlerId != AutoMonoSingleton<InboxStorageManager>.Instance.InboxStorage.HandlerId)
            {
                return;
            }

            Spawn();
        }

        private void OnDisable()
        {
            ItemStorageManager.OnRecordDelete -= LitenRecordDelete;
            InboxStorageManager.OnRecordAdd -= UpdateIndicator;
        }

        public void Spawn()
        {
            // Clearing first keeps a rebuild from duplicating slots.
            _spawner.Clear();

            var records = AutoMonoSingleton<InboxStorageManager>.Instance.InboxStorage.AllRecords;
            foreach (ItemRecord record in records)
            {

                var slot = _spawner.Spawn(prefab);
                // Disabled when the inventory cannot take the record, so items that do not fit
                // cannot be tapped.
                slot.SetInteractable(AutoMonoSingleton<ItemStorageManager>.Instance.CanAdd(record, AutoMonoSingleton<ItemStorageManager>.Instance.inventoryStorage));
                slot.Init(record.Count.ToString(), Game.Constants.GameConveter.ToSprite(record.Name), Color.white);
                slot.FirstOrCreate<DescriptionUIModule>().SetDescription(LocalizationManager.GetItemName(record.Name));
                // The record is the callback argument that MoveToInventory receives as arg2.
                slot.SetCallback(MoveToInventory, record);

            }
        }

        private void MoveToInventory(SimpleUISlot arg1, object arg2)
        {
            AutoMonoSingleton<InboxStorageManager>.Instance.MoveToInventory(arg1, arg2);
            // Rebuilt after the move, so the moved record's slot is dropped.
            Spawn();
        }
        
    }

}
