/*
 * Keeps a fixed-size array of quick-slot item records and mirrors it into two
 * QuickSlotsUIController views, one for the quick bar and one shown with the inventory, always by
 * the same index. Capacity is 4 plus armour bonus quick slots, and ResizeAwalibleSlots rebuilds
 * the array and both views, keeping the entries that still fit. Inventory delete and update events
 * refresh the slots holding the same item Id. Picked-up weapons, consumables and supplies fill the
 * first free slot, and items dropped in the UI land in the slot they were dropped on. On save the
 * slot item Ids are written as XML under a prefs key, with -1 for an empty slot, and on load they
 * are matched back to inventory records.
 */
using System;
using System.Linq;
using Game.Character.PersonEquip;
using Game.Constants;
using Game.DataBase;
using Game.DataBase.Classes;
using Game.Interaction;
using Game.Inventory;
using Game.UI;
using static Patterns.Base;
using Patterns.Portable.Singletons;
using Patterns.Portable.SQLiteDatabase.DatabasePrefs;
using Patterns.Portable.UI.UISlot;
using Patterns.Portable.UI.UISlot.Modules;
using Patterns.Portable.UI.UISlot.Modules.uGUI;
using Patterns.SaveSystems;
using Plugins.JsonDotNet.Source.Utilities;
using UnityEngine;

namespace Game.QuickSlots
{
    public class QuickSlotsManager : AutoMonoSingleton<QuickSlotsManager>, ISlotDropHandler
    {
        /// <summary>
        /// Both views hold one cell per array entry, and cell i always shows _awalibleSlots[i].
        /// </summary>
        [SerializeField] private QuickSlotsUIController _uiController;
        [SerializeField] private QuickSlotsUIController _inventoryController;

        /// <summary>
        /// Each entry is an inventory record or null for an empty slot. A record with Count 0 marks
        /// an item that is still assigned but is no longer held.
        /// </summary>
        private ItemRecord[] _awalibleSlots;
        
        public const  int            QS_LIMIT_BASE = 4;
        /// <summary>
        /// Sum of BonusQuickSlots from equipped armour. It is static and is reset to zero in
        /// OnDisable.
        /// </summary>
        public static int QSBonusSlots;
        private const string SAVE_DATA_KEY = "QuickSlots";

        private void Start() {
            // The array is first created here at QS_LIMIT size, after OnEnable has subscribed the
            // handlers.
            ResizeAwalibleSlots();
        }

        private void OnEnable() {
            SaveController.OnLoad                            += OnLoadHandler;
            SaveController.OnSave                            += OnSaveHandler;
            EquipController.OnRecordEquiped                  += HandleEquip;
            Interaction.GameInteractables.DropModule.OnGotDrop           += AddUsableFromList;
            // The storage's own events are also forwarded to ItemStorageManager's static events
            // below, so one storage change can reach ListenRecordDelete or ListenUpdateRecord
            // twice. The handlers only redraw, so a repeat gives the same result.
            ItemStorageManager.Instance.inventoryStorage.OnRecordDelete  += ListenRecordDelete;
            ItemStorageManager.Instance.inventoryStorage.OnRecordUpdated += ListenUpdateRecord;
            ItemStorageManager.Instance.inventoryStorage.OnStorageChanged += UpdateRecords;
            ItemStorageManager.OnRecordDelete                += ListenRecordDelete;
            ItemStorageManager.OnRecordUpdated               += ListenUpdateRecord;
        }

        private void OnDisable() {
            QSBonusSlots = 0;
            SaveController.OnLoad                            -= OnLoadHandler;
            SaveController.OnSave                            -= OnSaveHandler;
            EquipController.OnRecordEquiped                  -= HandleEquip;
            Interaction.GameInteractables.DropModule.OnGotDrop           -= AddUsableFromList;
            ItemStorageManager.OnRecordDelete                -= ListenRecordDelete;
            ItemStorageManager.OnRecordUpdated               -= ListenUpdateRecord;
        }

        /// <summary>
        /// Only the first slot holding the same item Id is redrawn, in both views, with the new
        /// record.
        /// </summary>
        private void ListenUpdateRecord(ItemRecord record) {
            var curentIndex = CollectionUtils.IndexOf(_awalibleSlots, x => x != null && x.Id == record.Id);
            if (curentIndex == -1)
                return;
            _uiController.InitializeRecord(curentIndex, record);
            _inventoryController.InitializeRecord(curentIndex, record);
        }

        /// <summary>
        /// Every slot holding the deleted Id is given another inventory record with that Id, if one
        /// exists. Otherwise it gets a copy with Count 0, so the slot stays assigned and shows an
        /// empty count.
        /// </summary>
        private void ListenRecordDelete(ItemRecord deleteRecord) {
            if (deleteRecord == null) {
                Debug.LogError("ListenRecordDelete NULL");
                return;
            }
            for (int i = 0; i < _awalibleSlots.Length; i++) {
                if(_awalibleSlots[i] == null) continue;
                if (_awalibleSlots[i].Id == deleteRecord.Id) {
                    var fromInv = ItemStorageManager.Instance.inventoryStorage.FilteredRecord(x => x.Id == deleteRecord.Id);
                    if (fromInv == null) {
                        fromInv       = new ItemRecord(deleteRecord);
                        fromInv.Count = 0;
                    }
                    _awalibleSlots[i] = fromInv;
                    _uiController.InitializeRecord(i, fromInv);
                    _inventoryController.InitializeRecord(i, fromInv);
                }
            }
        }

        /// <summary>
        /// Adds or removes armour BonusQuickSlots as in the inventory manager, but rebuilds the
        /// slots only when the armour actually carries a bonus.
        /// </summary>
        private void HandleEquip(ItemRecord itemRecord, bool state, IEquipable balance) {
            if (!(balance is Armour)) return;
            var bonusSlots = (balance as Armour).BonusQuickSlots;
            QSBonusSlots += (bonusSlots * (state ? 1 : -1));
            if(bonusSlots != 0)
            ResizeAwalibleSlots();
        }

        private void AddUsableFromList(System.Collections.Generic.List<ItemRecord> list) {
            foreach (ItemRecord itemRecord in list) {
                // Records with a HandlerId, and Ids already on a slot, are skipped. For the listed
                // item types the slot receives the matching inventory record, not the dropped one.
                if (itemRecord.HandlerId.HasValue) continue;
                if (_awalibleSlots.Any(x => x != null && itemRecord.Id == x.Id)) continue;
                switch (itemRecord.Id.ToItemType()) {
                    case ItemTypes.Weapon:
                    case ItemTypes.Consumable:
                    case ItemTypes.Supply:
                        AddQuickSlot(ItemStorageManager.Instance.inventoryStorage.FilteredRecord(x => (x.Id == itemRecord.Id)));
                        break;
                }
            }
        }

        /// <summary>
        /// Sets first awalible fill
        /// </summary>
        public void AddQuickSlot(ItemRecord record) {
            // A record already in the array is not added again. If every slot is taken, the record
            // is silently not placed.
            if (_awalibleSlots.Contains(record)) {
                return;
            }

            for (int i = 0; i < _awalibleSlots.Length; i++) {
                if (_awalibleSlots[i] == null) {
                    _awalibleSlots[i] = record;
                    _uiController.InitializeRecord(i, record);
                    _inventoryController.InitializeRecord(i, record);
                    return;
                }
            }
        }

        /// <summary>
        /// Sets to provided slot
        /// </summary>
        public void SetSlot(SimpleUISlot spawnedSlot, ItemRecord record) {
            // An Id already on any slot is refused, so dragging an assigned item onto another slot
            // changes nothing. The index comes from the inventory view, so a cell from the other
            // view gives -1 and only logs an error.
            if (_awalibleSlots.Any(x => x !=null && x.Id == record.Id)) return;
            var fillPos = _inventoryController.GetIndex(spawnedSlot);
            if (fillPos >= _awalibleSlots.Length || fillPos < 0) {
                Debug.LogError("Index out of range " + fillPos);
                return;
            }
            _awalibleSlots[fillPos]   = record;
            _uiController.InitializeRecord(fillPos, record);
            _inventoryController.InitializeRecord(fillPos, record);
        }

        /// <summary>
        /// Sets to provided slot
        /// </summary>
        public void SetSlot(int index, ItemRecord record) {
            if (index >= _awalibleSlots.Length || index < 0) {
                Debug.LogError("Index out of range " + index);
                return;
            }

            _awalibleSlots[index]   = record;
            _uiController.InitializeRecord(index, record);
            _inventoryController.InitializeRecord(index, record);
        }

        /// <summary>
        /// recordIndex must lie inside the array; there is no range check here.
        /// </summary>
        public void RemoveQuickSlot(int recordIndex) {
            Debug.Log(_awalibleSlots.Length + "  "+ recordIndex );
            _uiController.InitializeRecord(recordIndex, null);
            _inventoryController.InitializeRecord(recordIndex, null);
            _awalibleSlots[recordIndex] = null;
        }

        /// <summary>
        /// Resize and Update Awalible Slots Subscribeble (Perks And etc)
        /// </summary>
        public void ResizeAwalibleSlots() {
            _uiController.DespawnAll();
            _inventoryController.DespawnAll();
            if (_awalibleSlots == null) {
                _awalibleSlots = new ItemRecord[QS_LIMIT];
            }
            else {
                ItemRecord[] newAwaliblesSlots = new ItemRecord[QS_LIMIT];
                for (int i = 0; i < newAwaliblesSlots.Length && i < _awalibleSlots.Length; i++) {
                    newAwaliblesSlots[i] = _awalibleSlots[i];
                }

                _awalibleSlots = newAwaliblesSlots;
            }

            _uiController.SpawnAll(_awalibleSlots);
            _inventoryController.SpawnAll(_awalibleSlots);
        }


        /// <summary>
        /// Update Existed Awalible Slots 
        /// </summary>
        public void UpdateRecords() {
            _uiController.DespawnAll();
            _inventoryController.DespawnAll();
            _uiController.SpawnAll(_awalibleSlots);
            _inventoryController.SpawnAll(_awalibleSlots);
        }

        public ItemRecord GetRecordIndex(int index) {
            return _awalibleSlots[index];
        }

        /// <summary>
        /// With null the views are cleared and not respawned. When the lengths differ, the array is
        /// reallocated at QS_LIMIT, not at records.Length, and only the shorter span is copied.
        /// Example: 6 saved entries with QS_LIMIT 4 keep the first 4.
        /// </summary>
        public void SetSlots(ItemRecord[] records = null) {
            _uiController.DespawnAll();
            _inventoryController.DespawnAll();
            if(records == null) return;
            if (_awalibleSlots.Length != records.Length) {
                _awalibleSlots = new ItemRecord[QS_LIMIT];
            }
            for (int i = 0; i < records.Length && i < _awalibleSlots.Length; i++) {
                _awalibleSlots[i] = records[i];
            }

            _uiController.SpawnAll(_awalibleSlots);
            _inventoryController.SpawnAll(_awalibleSlots);
        }

        public static int QS_LIMIT
        {
            // Example: 2 armour bonus slots give 4 + 2 = 6 quick slots.
            get { return QSBonusSlots + QuickSlotsManager.QS_LIMIT_BASE; }
        }

        [Serializable]
        public sealed class SavedData
        {
            public int[] SaveId;
        }

        private void OnSaveHandler(int id) {
            // The save id argument is not used; the one prefs key holds the slot Ids in slot
            // order.
            var saveData = XmlSerial.GetXML(new SavedData() {
                SaveId = _awalibleSlots.Select(x => x == null ? -1 : x.Id).ToArray()
            });
            DataBasePrefs.WriteKey(SAVE_DATA_KEY, saveData);
        }

        private void OnLoadHandler(int id) {
            var str = DataBasePrefs.GetKey<string>(SAVE_DATA_KEY);
            if (string.IsNullOrEmpty(str)) {
                Debug.Log("[QuickSlotsManager] Load : empty str");
                return;
            }

             SavedData loadedData = XmlSerial.SafeParceXML<SavedData>(str);

            if (loadedData == null) {
                Debug.LogError("[QuickSlotsManager]  loadedData == null");
                return;
            }
            ItemRecord[] records = new ItemRecord[loadedData.SaveId.Length];
           
            // Entries of -1 stay null, and so do Ids that no longer match any inventory record,
            // because FirstOrDefault returns null.
            for (int i = 0; i < loadedData.SaveId.Length; i++) {
                if(loadedData.SaveId[i] == -1) continue;
                var currentId = i;
                records[currentId] = ItemStorageManager.Instance.inventoryStorage.AllRecords.FirstOrDefault(x => x.Id == loadedData.SaveId[currentId]);
            }
            SetSlots(records);
        }

        #region Drop

        /// <summary>
        /// Only drags that carry an ItemRecord as click data are placed; any other payload is only
        /// logged.
        /// </summary>
        public void HandleDrop(SimpleUISlot dragObect, SimpleUISlot dropObject) {
            var dragData = dragObect.OnClickData as ItemRecord;
            Debug.Log("[QuickSlots] -> HandleDrop " + ((dragData == null)? " All" : dragData.ToString()));
            if (dragData != null) {
                SetSlot(dropObject, dragData);
            }
        }

        #endregion
    }
}
