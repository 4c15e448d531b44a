/*
 * Stores item stacks for one owner, identified by HandlerId, in the database table of ItemRecord.
 * Every query filters that table by HandlerId, so counts and slot lookups hit the database each
 * time. Adding goes through ProcessAddItem, which tops up a partial stack of the same Id or opens
 * the lowest free slot, caps the stack at SlotLimit and recurses with the rest. OnRecordUpdated
 * fires per written stack, OnRecordDelete per single delete and OnStorageChanged after batch
 * operations.
 */
using Game.DataBase.Classes;
using Game.DataBase;
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Game.Inventory
{
    public class ItemStorage
    {
        public event Action<ItemRecord> OnRecordDelete;
        public event Action<ItemRecord> OnRecordUpdated;
        public event Action OnStorageChanged;

        public void InvokeOnRecordDelete(ItemRecord record)
        {
            OnRecordDelete?.Invoke(record);
        }

        public void InvokeOnRecordUpdated(ItemRecord record)
        {
            OnRecordUpdated?.Invoke(record);
        }

        public int HandlerId;
        public int Limit;

        public ItemStorage(int handlerId, int limit)
        {
            HandlerId = handlerId;
            Limit = limit;
        }

        /// <summary>
        /// Slots are counted as records, so with Limit 5 and three records EmptyCount is 2.
        /// </summary>
        public bool HasEmptySlot => SlotsCount < Limit;
        public int EmptyCount => Limit - SlotsCount;

        public int SlotsCount => DataBaseManager.GameDataBase.Table<ItemRecord>().Count((x) => x.HandlerId == HandlerId);
        public List<ItemRecord> AllRecords => DataBaseManager.GameDataBase.Table<ItemRecord>().Where((x) => x.HandlerId == HandlerId).ToList();

        public List<ItemRecord> FilteredRecords(Func<ItemRecord, bool> predicate)
        {
            return DataBaseManager.GameDataBase.Table<ItemRecord>().Where((x) => x.HandlerId == HandlerId && predicate(x)).ToList();
        }

        public ItemRecord FilteredRecord(Func<ItemRecord, bool> predicate)
        {
            return DataBaseManager.GameDataBase.Table<ItemRecord>().FirstOrDefault((x) => x.HandlerId == HandlerId && predicate(x));
        }

        public int? MinimalEmptySlotId
        {
            get
            {
                var items = AllRecords;
                int? slot = null;
                // Returns the first slot number from 0 that has no record; for example, slots 0, 1
                // and 3 filled gives 2. It returns null when every slot below Limit is used.
                for (int i = 0; i < Limit; i++)
                {
                    if (items.FirstOrDefault(x => x.SlotId == i) == null)
                    {
                        slot = i;
                        break;
                    }
                }
                return slot;
            }
        }

        /// <summary>
        /// Returns what could not be stored: null when everything fit, otherwise a leftover record.
        /// </summary>
        public ItemRecord Add(ItemRecord recordToAdd, ItemStorage storage = null)
        {
            var recs = ProcessAddItem(recordToAdd);

            OnStorageChanged?.Invoke();

            return recs;
        }

        public List<ItemRecord> Add(List<ItemRecord> recordsToAdd, ItemStorage source = null)
        {
            List<ItemRecord> nexts = new List<ItemRecord>();
            foreach (var record in recordsToAdd)
            {
                ItemRecord next = ProcessAddItem(record);

                if (next != null)
                {
                    nexts.Add(next);
                }
            }

            OnStorageChanged?.Invoke();

            return nexts;
        }

        public List<ItemRecord> Add(ItemRecord[] recordsToAdd)
        {
            List<ItemRecord> nexts = new List<ItemRecord>();
            foreach (var record in recordsToAdd)
            {
                ItemRecord next = ProcessAddItem(record);

                if (next != null)
                {
                    nexts.Add(next);
                }
            }

            OnStorageChanged?.Invoke();

            return nexts;
        }

        /// <summary>
        /// Worked case with SlotLimit 10: a stack of 7 plus 5 gives 12. The stack is written as 10,
        /// and a next record of 2 with no slot is added again; it finds no partial stack and takes
        /// the lowest free slot. If there is neither a partial stack nor a free slot, the input
        /// comes back unchanged and nothing is written.
        /// </summary>
        public ItemRecord ProcessAddItem(ItemRecord addRecord)
        {
            if (addRecord == null)
            {
                Debug.LogWarning("[ItemStorageManager] Cant add. Null Data.");
                return addRecord;
            }

            ItemRecord updateRecord = null;
            
            // Only stacks of the same Id with room left are candidates. A given SlotId narrows
            // this to that slot; otherwise the first candidate is used.
            List<ItemRecord> list = FilteredRecords(x => x.Count < addRecord.SlotLimit && x.Id == addRecord.Id);

            ItemRecord updateExist = null;
            if (addRecord.SlotId != null)
            {
                updateExist = list.FirstOrDefault((x) => x.SlotId == addRecord.SlotId);
            }
            else
            {
                updateExist = list.FirstOrDefault();
            }

            var isExist = updateExist != null;
            if (isExist)
            {
                // Works on a copy, which is written with UpdateSingle. A new stack instead takes
                // this storage's HandlerId and is written with WriteSingle.
                updateRecord = new ItemRecord(updateExist);
                updateRecord.Count += addRecord.Count;
            }
            else if (HasEmptySlot)
            {
                updateRecord = new ItemRecord(addRecord);

                updateRecord.HandlerId = HandlerId;
                updateRecord.SlotId = MinimalEmptySlotId;
            }

            if (updateRecord == null)
            {
                return addRecord;
            }

            ItemRecord next = new ItemRecord(addRecord);

            if (updateRecord.Count > updateRecord.SlotLimit)
            {
                next.Count = updateRecord.Count - updateRecord.SlotLimit;

                updateRecord.Count = updateRecord.SlotLimit;

                next.SlotId = null;
            }
            else
            {
                next = null;
            }

            if (isExist)
            {
                DataBaseManager.GameDataBase.UpdateSingle(updateRecord);
            }
            else
            {
                DataBaseManager.GameDataBase.WriteSingle(updateRecord, true);
            }

            OnRecordUpdated?.Invoke(updateRecord);

            // Recursion stops once a call places all of its count or no free slot remains; in the
            // second case the leftover is returned to the caller.
            if (next != null && HasEmptySlot)
            {
                next = ProcessAddItem(next);
            }

            return next;
        }

        /// <summary>
        /// Raises only OnRecordDelete, whereas the list overload raises only OnStorageChanged.
        /// </summary>
        public void Delete(ItemRecord recordToRemove)
        {
            DataBaseManager.GameDataBase.Delete(recordToRemove);

            OnRecordDelete?.Invoke(recordToRemove);
        }

        public void Delete(List<ItemRecord> records)
        {
            DataBaseManager.GameDataBase.Delete(records);

            OnStorageChanged?.Invoke();
        }

        /// <summary>
        /// Sets HandlerId on every record of this storage to handlerId and writes them back in one
        /// batch; no event is raised.
        /// </summary>
        public void Copy(int handlerId)
        {
            var allrecords = AllRecords;
            for (int i = 0; i < allrecords.Count; i++)
            {
                allrecords[i].HandlerId = handlerId;
            }
            DataBaseManager.GameDataBase.Write(allrecords, true);
        }

        public void DeleteStorage()
        {
            DataBaseManager.GameDataBase.Delete(AllRecords);

            OnStorageChanged?.Invoke();
        }

        public bool CanSplit(ItemRecord record)
        {
            return record != null && record.Count > 1 && HasEmptySlot;
        }

        /// <summary>
        /// Example: a stack of 5 split by 2 keeps 3 and puts 2 into the lowest free slot, and both
        /// records are raised through OnRecordUpdated.
        /// </summary>
        public ItemRecord Split(ItemRecord record, int count)
        {
            if (!CanSplit(record))
                return null;

            ItemRecord nextRecord = new ItemRecord(record);
            record.Count -= count;
            nextRecord.Count = count;

            nextRecord.SlotId = MinimalEmptySlotId;

            DataBaseManager.GameDataBase.UpdateSingle(record);
            DataBaseManager.GameDataBase.WriteSingle(nextRecord, true);

            OnRecordUpdated?.Invoke(record);
            OnRecordUpdated?.Invoke(nextRecord);

            return nextRecord;
        }
        public static List<ItemStorage> Storages = new List<ItemStorage>();
    }
}
