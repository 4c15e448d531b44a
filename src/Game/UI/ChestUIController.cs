/*
 * Shows the active chest's contents as a grid of pooled slots, one per unit of chest capacity. The
 * grid is kept current by item events from both the global item storage and the chest being
 * listened to. Opening a chest rebuilds the whole grid from the game database, while update and
 * delete events redraw single slots by their SlotId. Each slot registers this controller as its
 * drop handler, so dropping an item onto a slot moves it into the chest at that slot's index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Character.PersonEquip;
using Game.DataBase;
using Game.DataBase.Classes;
using Game.Interaction.GameInteractables;
using Game.Inventory;
using Patterns.Portable.Singletons;
using Patterns.Portable.UI.Buttons;
using Patterns.Portable.UI.UIController;
using Patterns.Portable.UI.UISlot;
using Patterns.Portable.UI.UISlot.Modules;
using Systems.Pool;
using UnityEngine;

namespace Game.UI
{
    public class ChestUIController : UIController, Patterns.Portable.UI.UISlot.Modules.uGUI.ISlotDropHandler
    {
        [SerializeField]
        private GameButtonGroup _buttonGroup;
        [SerializeField]
        private Transform _rootTransform;
        [SerializeField] 
        private GameObject _slotPrefab;

        private List<SimpleUISlot> _chestSlots = new List<SimpleUISlot>();
        private ChestModule _listenedChest;

        protected override void OnEnable()
        {
            base.OnEnable();
            ItemStorageManager.OnRecordUpdated += ListenRecordUpdate;
            ItemStorageManager.OnRecordDelete += ListenRecordDelete;
            // Both handlers run on each chest opening: one redraws the grid, and the other moves
            // the storage subscriptions to the new chest.
            ChestModule.OnChestOpened += OpenedSlots;
            ChestModule.OnChestOpened += ListenChestStorage;
            // Hooks a chest that was already active before this panel was enabled.
            ListenChestStorage(ChestModule.ActiveChest);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            ItemStorageManager.OnRecordUpdated -= ListenRecordUpdate;
            ItemStorageManager.OnRecordDelete -= ListenRecordDelete;
            ChestModule.OnChestOpened -= OpenedSlots;
            ChestModule.OnChestOpened -= ListenChestStorage;
            StopListenChestStorage();
        }

        private void StopListenChestStorage()
        {
            // Detaches from the previously listened chest, if any, so only one chest storage feeds
            // this panel.
            if (_listenedChest)
            {
                _listenedChest.Storage.OnStorageChanged -= CreateSlots;
                _listenedChest.Storage.OnRecordUpdated -= ListenRecordUpdate;
                _listenedChest.Storage.OnRecordDelete -= ListenRecordDelete;
            }
            _listenedChest = null;
        }

        private void ListenChestStorage(ChestModule chestModule)
        {
            StopListenChestStorage();
            if (!chestModule)
            {
                return;
            }

            // Removing before adding keeps each handler subscribed once, even if this chest was
            // already hooked.
            chestModule.Storage.OnStorageChanged -= CreateSlots;
            chestModule.Storage.OnRecordUpdated -= ListenRecordUpdate;
            chestModule.Storage.OnRecordDelete -= ListenRecordDelete;
            chestModule.Storage.OnStorageChanged += CreateSlots;
            chestModule.Storage.OnRecordUpdated += ListenRecordUpdate;
            chestModule.Storage.OnRecordDelete += ListenRecordDelete;
            _listenedChest = chestModule;
        }

        private void ListenRecordDelete(ItemRecord obj)
        {
            // Events for records of other storages are ignored; the HandlerId must match the
            // active chest's storage.
            if (ChestModule.ActiveChest == null || obj.HandlerId != ChestModule.ActiveChest.Storage.HandlerId)
            {
                return;
            }
            // A record without a SlotId has no slot to clear.
            if (obj.SlotId != null)
            {
                Clear(obj.SlotId.Value);
            }
        }

        private void ListenRecordUpdate(ItemRecord obj)
        {
            if (ChestModule.ActiveChest == null || obj.HandlerId != ChestModule.ActiveChest.Storage.HandlerId)
            {
                return;
            }
            InitializeSlot(obj);
        }

        public void CreateSlots()
        {
            if (ChestModule.ActiveChest == null)
            {
                return;
            }
            OpenedSlots(ChestModule.ActiveChest);
        }

        public void ClearSlots()
        {
            AutoMonoSingleton<SmartPool>.Instance.DespawnAll(_rootTransform);
            _chestSlots.Clear();
            _buttonGroup.Clear();
        }

        public void InitializeSlot(ItemRecord record)
        {
            if (record == null)
            {
                return;
            }
            SimpleUISlot slot = null;
            // A SlotId at or past the end appends one new slot and fills it; a null SlotId leaves
            // the record undrawn.
            if (record.SlotId != null && record.SlotId >= _chestSlots.Count)
            {
                slot = Spawn();
            }
            else if (record.SlotId != null)
            {
                slot = _chestSlots[record.SlotId.Value];
            }

            if (slot == null)
            {
                return;
            }

            slot.Init(record.Count.ToString(), record.Name.ToSprite(), Color.white);
            // The record becomes the slot's data, which HandleDrop reads back as the dragged item.
            slot.SetCallback(null, record);
            IEquipable balance = null;
            if (SingletonMono<EquipController>.Instance != null)
            {
                balance = SingletonMono<EquipController>.Instance.GetBalance(record);
            }
            if (balance != null)
            {
                // Fill is remaining over full durability, so 30 of 120 gives 0.25; a stored
                // durability of 0 is drawn as full.
                float fillAmount = record.Durability / (float)balance.Durability;
                if (record.Durability == 0)
                {
                    fillAmount = 1;
                }
                slot.FirstOrCreate<ImageFillUIModule>().SetFill(fillAmount);
            }
            else
            {
                // Items without equip balance data show an empty bar.
                slot.FirstOrCreate<ImageFillUIModule>().SetFill(0);
            }
        }

        private SimpleUISlot Spawn()
        {
            GameObject go = AutoMonoSingleton<SmartPool>.Instance.Spawn(_slotPrefab, _rootTransform, Vector3.one);
            SimpleUISlot slot = go.GetComponent<SimpleUISlot>();
            _chestSlots.Add(slot);
            // Every new slot starts empty, with this controller as its drop handler.
            Clear(slot);
            return slot;
        }

        private void Clear(SimpleUISlot slot)
        {
            slot.Clear();
            slot.FirstOrCreate<Patterns.Portable.UI.UISlot.Modules.uGUI.DropUIModule>().SetHandler(this);
        }

        public void Clear(int index)
        {
            // Indexes outside the grid are ignored.
            if (index < _chestSlots.Count)
            {
                _chestSlots[index].Clear();
                _chestSlots[index].FirstOrCreate<Patterns.Portable.UI.UISlot.Modules.uGUI.DropUIModule>().SetHandler(this);
            }
        }

        public void OpenedSlots(ChestModule chestInteractable)
        {
            // Records are read from the database by the chest's ConstantInstanceId.HandlerId
            // rather than from its live storage.
            ItemRecord[] records = DataBaseManager.GameDataBase.Table<ItemRecord>()
                .Where(x => x.HandlerId == chestInteractable.ConstantInstanceId.HandlerId)
                .ToArray();
            for (int i = 0; i < _chestSlots.Count; i++)
            {
                Clear(i);
            }
            // Grows the grid up to capacity; a larger leftover grid is trimmed after the records
            // are drawn.
            for (int i = 0; i < chestInteractable.capacity; i++)
            {
                if (i >= _chestSlots.Count)
                {
                    Spawn();
                }
            }
            for (int i = 0; i < records.Length; i++)
            {
                InitializeSlot(records[i]);
            }
            DespawnExtras(chestInteractable);
            // The button group is rebuilt from the final slot list.
            _buttonGroup.Init(_chestSlots.Select(x => x.GetComponent<GameButton>()));
        }

        public void DespawnExtras(ChestModule chestInteractable)
        {
            // Only empty slots beyond capacity are despawned; capacity 8 with 10 slots drops slots
            // 8 and 9 if they are empty, and a filled extra slot stays.
            for (int i = chestInteractable.capacity; i < _chestSlots.Count; i++)
            {
                if (_chestSlots[i].IsEmpty)
                {
                    AutoMonoSingleton<SmartPool>.Instance.Despawn(_chestSlots[i].gameObject);
                    // Nulling instead of removing keeps indices stable during the loop; RemoveAll
                    // compacts the list afterwards.
                    _chestSlots[i] = null;
                }
            }
            _chestSlots.RemoveAll(x => x == null);
        }

        public void HandleDrop(SimpleUISlot dragObect, SimpleUISlot dropObject)
        {
            ItemRecord rec = dragObect.OnClickData as ItemRecord;
            // The target index is the drop slot's position in the grid, or -1 when it is not a
            // chest slot.
            int index = _chestSlots.IndexOf(dropObject);
            Debug.Log("[ChestUIController] -> HandleDrop " + (rec == null ? " null " : rec.ToString()) + " " + index);
            if (rec != null)
            {
                ItemStorageManager.Instance.Move(rec, ChestModule.ActiveChest.Storage, index);
            }
        }

        public void TakeAll()
        {
            ChestModule.TakeAll();
        }
    }
}
