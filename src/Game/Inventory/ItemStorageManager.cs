/*
 * Keeps the player's inventory storage and routes item record changes between the game database
 * and listeners. The inventoryStorage property builds an ItemStorage on first use, sized to a base
 * of 11 slots plus armour bonus slots plus the wallet's "SLOT" currency, and forwards that
 * storage's delete, update and change events to the static events here. Equipping or unequipping
 * armour changes the bonus count and drops the cached storage, so the next access rebuilds it at
 * the new size, and OnInventoryResized is raised. The static record methods write to
 * DataBaseManager.GameDataBase first and then raise OnRecordDelete or OnRecordUpdated, while
 * CanAdd checks space and Move places a record at a slot index.
 */
using System;
using System.Linq;
using Game.Character.PersonEquip;
using Game.Constants;
using Game.DataBase;
using Game.DataBase.Classes;
using Systems.Wallet;
using Patterns.Portable.Singletons;
using UnityEngine;

namespace Game.Inventory
{
    public class ItemStorageManager : AutoMonoSingleton<ItemStorageManager>
    {
        /// <summary>
        /// Cached storage; null means the getter must build a new one on its next access, which is
        /// how ResizeInventory applies a new size.
        /// </summary>
        private ItemStorage _storageDefault;
        /// <summary>
        /// Running total of BonusInventorySlots from equipped armour; it is static, so it is shared
        /// across instances, and it is reset to zero in OnDisable.
        /// </summary>
        public static int InventoryBonusSlots;

        public ItemStorage inventoryStorage {
            get {
                // The capacity is read from INVENTORY_LIMIT only when the storage is built, so a
                // later change to bonus slots or the SLOT currency takes effect only after the
                // cache is cleared.
                if (_storageDefault == null) {
                    _storageDefault      =  new ItemStorage(0, INVENTORY_LIMIT);
                    // Forwarding the instance events to the static ones lets listeners hear about
                    // storage changes without holding the storage instance, which is replaced on
                    // every resize.
                    _storageDefault.OnRecordDelete  += InvokeOnRecordDelete;
                    _storageDefault.OnRecordUpdated += InvokeOnRecordUpdated;
                    _storageDefault.OnStorageChanged += InvokeInventoryTableChanged;
                }

                return _storageDefault;
            }
        }

        private const   int     INVENTORY_LIMIT_BASE = 11;
        public static System.Action OnInventoryResized;
        
        public static int       INVENTORY_LIMIT
        {
            // Example: 11 base slots, plus 2 armour bonus slots, plus 1 unit of SLOT currency,
            // gives 14 slots.
            get { return INVENTORY_LIMIT_BASE + InventoryBonusSlots + Wallet.GetCurrency("SLOT"); }
        }
        

        public void OnEnable() {
            EquipController.OnRecordEquiped += HandleEquip;
        }

        protected void OnDisable() {
            InventoryBonusSlots = 0;
            EquipController.OnRecordEquiped -= HandleEquip;
        }

        /// <summary>
        /// Only Armour counts. state true adds its BonusInventorySlots and false subtracts them, so
        /// equipping and then removing armour with 3 bonus slots moves the total 0, then 3, then 0.
        /// The resize runs even when the bonus is 0.
        /// </summary>
        public void HandleEquip(ItemRecord itemRecord, bool state, IEquipable balance) {
            if (!(balance is Armour)) return;
            var bonusSlots = (balance as Armour).BonusInventorySlots;
            InventoryBonusSlots += (bonusSlots * (state == true ? 1 : -1));
            ResizeInventory();
        }

        /// <summary>
        /// Handlers attached directly to the previous storage instance stay on that instance; only
        /// subscribers of the static events here carry over to the rebuilt storage.
        /// </summary>
        public void ResizeInventory() {
            // The getter builds a fresh storage with the new limit and its event forwarding.
            _storageDefault = null;
            if (OnInventoryResized != null) {
                OnInventoryResized.Invoke();
            }
        }

        public static event Action<ItemRecord> OnRecordDelete;
        public static event Action<ItemRecord> OnRecordUpdated;
        public static event Action             OnInventoryTableChanged;

        public static void InvokeInventoryTableChanged() {
            if (OnInventoryTableChanged != null) {
                OnInventoryTableChanged.Invoke();
            }
        }

        public static void InvokeOnRecordDelete(ItemRecord record) {
            if (OnRecordDelete != null) {
                OnRecordDelete.Invoke(record);
            }
        }

        public static void InvokeOnRecordUpdated(ItemRecord record) {
            if (OnRecordUpdated != null) {
                OnRecordUpdated.Invoke(record);
            }
        }

        /// <summary>
        /// The database row is removed before the event fires, so listeners that query the database
        /// or storage no longer find the record.
        /// </summary>
        public static void Delete(ItemRecord recordToRemove) {
            DataBaseManager.GameDataBase.Delete(recordToRemove);
            if (OnRecordDelete != null) {
                OnRecordDelete.Invoke(recordToRemove);
            }
        }

        public static void UpdateRecord(ItemRecord record) {
            DataBaseManager.GameDataBase.UpdateSingle(record);
            if (OnRecordUpdated != null) {
                OnRecordUpdated.Invoke(record);
            }
        }

        /// <summary>
        /// An insert raises OnRecordUpdated, not a separate event, so listeners handle new and
        /// changed records the same way.
        /// </summary>
        public static void InsertRecord(ItemRecord record) {
            DataBaseManager.GameDataBase.WriteSingle(record, true);
            if (OnRecordUpdated != null) {
                OnRecordUpdated.Invoke(record);
            }
        }

        /// <summary>
        /// Exchanges only the slot and handler of two records, then saves both. The copy keeps
        /// rec1's old values, which are overwritten first. Example: rec1 in slot 2 of handler A and
        /// rec2 in slot 5 of handler B end as rec1 in slot 5 of B and rec2 in slot 2 of A.
        /// </summary>
        public static void Swap(ItemRecord rec1, ItemRecord rec2) {
            var cachedRecord = new ItemRecord(rec1);
            rec1.SlotId    = rec2.SlotId;
            rec1.HandlerId = rec2.HandlerId;
            
            rec2.SlotId    = cachedRecord.SlotId;
            rec2.HandlerId = cachedRecord.HandlerId;

            UpdateRecord(rec1);
            UpdateRecord(rec2);
        }

        /// <summary>
        /// Removes count units of an item from every stack with the same Id and HandlerId, taking
        /// from the stack in record's own slot first. Example: count 5, own stack 3, other stack 4,
        /// so the own stack reaches 0 and is deleted and the other drops to 2 and is updated. Units
        /// beyond the total held are ignored.
        /// </summary>
        public static void Discard(ItemRecord record, int count = 1) {
            var recordsToDelete = DataBaseManager.GameDataBase.Table<ItemRecord>().Where(x => x.Id == record.Id && x.HandlerId == record.HandlerId).ToList();
            // Ordering by a bool puts false first, so the stack whose SlotId matches record comes
            // first, and the stable sort keeps the others in table order.
            recordsToDelete = recordsToDelete.OrderBy(x => x.SlotId != record.SlotId).ToList();
            foreach (var currentRecord in recordsToDelete) {
                if (currentRecord == null) {
                    Debug.LogError("Discard : Unpredictable case Null");
                    continue;
                }
                if(count == 0) break;
                int amount = Mathf.Min(count, currentRecord.Count);
                count          -= amount;
                currentRecord.Count -= amount;
                if (currentRecord.Count == 0) {
                    Delete(currentRecord);
                }
                else {
                    UpdateRecord(currentRecord);
                }
            }
        }

        /// <summary>
        /// Only the first stack with room for the same Id is used. Its free room is subtracted from
        /// the count being added, and the rest needs whole empty slots. Example: SlotLimit 10,
        /// adding 15, existing stack 7 gives room 3, leaves 12, and needs Ceil(12/10) = 2 empty
        /// slots. A remainder of zero or less needs none.
        /// </summary>
        public bool CanAdd(ItemRecord addRecord, ItemStorage storage) {
            if (addRecord == null) return false;
            var machingByTheIdRecords = DataBaseManager.GameDataBase.Table<ItemRecord>().Where(
                x => (x.HandlerId == storage.HandlerId
                     && x.Count < addRecord.SlotLimit
                     && x.Id == addRecord.Id)
                );
            
            var firstRecord = machingByTheIdRecords.FirstOrDefault();

            var hasMatchingRecords = (firstRecord != null);

            // The count is reduced on a copy so the caller's record is not changed.
            var cachedRecord = new ItemRecord(addRecord);
            if (hasMatchingRecords == true) {
                cachedRecord.Count -= (cachedRecord.SlotLimit - firstRecord.Count);
            }

            if (storage.EmptyCount < Mathf.Ceil((float)cachedRecord.Count / cachedRecord.SlotLimit)) {
                return false;
            }

            return true;
        }

        [Obsolete]
        public bool CanAdd(ItemRecord[] recordsToAdd, ItemStorage storage = null) {
            if (storage == null) {
                storage = inventoryStorage;
            }
            foreach (var record in recordsToAdd) {
                if (CanAdd(record, storage) == false) {
                    return false;
                }
            }

            return true;
        }

        [Obsolete]
        public bool CanAdd(System.Collections.Generic.List<ItemRecord> recordsToAdd, ItemStorage storage = null) {
            if (storage == null) {
                storage = inventoryStorage;
            }
            foreach (var record in recordsToAdd) {
                if (CanAdd(record, storage) == false) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Moves record to slot index in storage. A same-Id stack with room there is merged through
        /// ProcessAddItem, any other occupant is swapped with it, and an empty slot receives the
        /// record under the storage's HandlerId. A null record or index only logs a warning.
        /// </summary>
        public void Move(ItemRecord record, ItemStorage storage, int? index) {
            if (record == null) {
                Debug.LogWarning("[ItemStorageManager] Try To Add Null");
                return;
            }

            if (index == null) {
                Debug.LogWarning("[ItemStorageManager] index == -1");
                return;
            }

            // The copy is needed because the source record is deleted from the database before it
            // is written again at the new place.
            var cachedRecord    = new ItemRecord(record);
            var recordByPlace = storage.FilteredRecord(rec => rec != null && rec.SlotId == index);
            if (recordByPlace != null) {
                if (recordByPlace.Id == cachedRecord.Id && recordByPlace.Count < recordByPlace.SlotLimit) {
                    Delete(record);
                    cachedRecord.SlotId = index;
                    var result = storage.ProcessAddItem(cachedRecord);
                    if (result != null) {
                        // Any overflow that ProcessAddItem hands back is written into the slot the
                        // moved record came from.
                        result.SlotId = record.SlotId;
                        DataBaseManager.GameDataBase.WriteSingle(result, true); 
                        if (OnRecordUpdated != null) {
                            OnRecordUpdated.Invoke(result);
                        }
                    }
                }
                else {
                   // Swap receives copies of both records and saves them through UpdateRecord,
                   // which also raises OnRecordUpdated for each.
                   Swap(new ItemRecord(recordByPlace), cachedRecord);
                }
            }
            else {
                Delete(record);
                cachedRecord.SlotId    = index;
                cachedRecord.HandlerId = storage.HandlerId;
                DataBaseManager.GameDataBase.WriteSingle(cachedRecord, true);
                if (OnRecordUpdated != null) {
                    OnRecordUpdated.Invoke(cachedRecord);
                }
            }
        }
    }
}
