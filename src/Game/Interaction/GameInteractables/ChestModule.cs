/*
 * Backs a chest in the world with an ItemStorage keyed by the chest's persistent handler id. Its
 * size comes from the balance database at Initialize. Opening a chest records it in the static
 * ActiveChest, shows the player, inventory and chest panels, and raises OnChestOpened. TakeAll
 * then moves the active chest's records into the player inventory and deletes from the chest only
 * those that fit whole; a part that did not fit stays in the chest.
 */
using Game.Constants;
using Game.DataBase;
using Game.DataBase.Classes;
using Game.Environment;
using Game.Inventory;
using Game.Modules.Pickupable;
using Game.UI;
using Game.UI.Player;
using Patterns.Portable.Extensions;
using Patterns.Portable.SQLiteDatabase;
using Patterns.Portable.Singletons;
using Patterns.SaveSystems;
using Services.Analytics;
using Systems.Pool;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.Interaction.GameInteractables
{
    public class ChestModule : LogicComponentManager<ChestInteractable, ComponentsManager>, IReplacable
    {
        [SerializeField] ConstantInstanceID _constantInstanceId;

        #region Balance

        /// <summary>
        /// Four slots are used until Initialize finds a balance record for this chest's source
        /// name.
        /// </summary>
        [Header("Balance")]
        public int capacity = 4;

        #endregion

        #region data

        private ItemStorage _storage;

        public ItemStorage Storage
        {
            get
            {
                // The storage is rebuilt whenever the handler id or capacity no longer matches. A
                // capacity change from 4 to 6 therefore gives a new six-slot storage on the next
                // access.
                if (_storage == null || _storage.HandlerId != ConstantInstanceId.HandlerId || _storage.Limit != capacity)
                {
                    Debug.Log("[CheastModule] Create Storage " + gameObject.name + " | " + ConstantInstanceId.HandlerId);
                    _storage = new ItemStorage(ConstantInstanceId.HandlerId, capacity);
                }
                return _storage;
            }
        }

        public ConstantInstanceID ConstantInstanceId
        {
            get
            {
                // The getter never returns null: it tries the serialized field, then an existing
                // component, and otherwise adds one.
                if (_constantInstanceId == null)
                {
                    _constantInstanceId = GetComponent<ConstantInstanceID>();
                }
                if (_constantInstanceId == null)
                {
                    _constantInstanceId = gameObject.AddComponent<ConstantInstanceID>();
                }
                return _constantInstanceId;
            }
        }

        [ContextMenu("Editor : Initialize Chest")]
        public override void Initialize(MonoBehaviour mono)
        {
            base.Initialize(mono);
            if (Entity)
            {
                int id = GameConveter.ToId(Entity.SourceName);

                FirstOrCreate<ChestInteractable>();
                // The source name is converted to an id, which is used both as the key and in the
                // match filter. Without a matching row the current capacity stays.
                Chest c = DataBaseManager.BalanceDataBase.GetUltimateRecord<Chest, UltimateData>(id, x => x.Id == id);
                if (c != null)
                {
                    capacity = c.Capasity;
                }
            }
        }

        public bool IsEmpty
        {
            get
            {
                return Storage.SlotsCount == 0;
            }
        }

        public static event System.Action<ChestModule> OnChestOpened;

        #endregion

        #region Methods

        public void OnGameDestroy()
        {

        }

        public void SetActiveChest(ChestModule chestInteractable)
        {
            // ActiveChest is static and shared by all chests, so the last chest set here is the
            // one the UI and TakeAll act on.
            ActiveChest = chestInteractable;
            OpenUI();
        }

        public void OpenUI()
        {
            if (ActiveChest == null)
            {
                return;
            }

            GameUIManager.Instance.
                SetActiveController<PlayerCanvasUIController>(true).
                SetActiveController<InventoryMenuUIController>(true).
                SetActiveController<ChestUIController>(true);

            if (OnChestOpened != null)
            {
                OnChestOpened.Invoke(ActiveChest);
            }
        }

        public static ChestModule ActiveChest;

        public static void TakeAll()
        {
            // Needs ActiveChest to be set. The items are read straight from the game database by
            // the chest's handler id rather than through Storage.
            List<ItemRecord> itemRecords = DataBaseManager.GameDataBase.Table<ItemRecord>().Where(x => x.HandlerId == ActiveChest.ConstantInstanceId.HandlerId).ToList();

            // Each record goes in on its own: what the inventory hands back stays in the chest with
            // that count, so only the records that moved whole are deleted from the chest.
            foreach (var record in itemRecords.ToList())
            {
                ItemRecord left = AutoMonoSingleton<ItemStorageManager>.Instance.inventoryStorage.Add(record);
                if (left != null)
                {
                    record.Count = left.Count;
                    DataBaseManager.GameDataBase.UpdateSingle(record);
                    itemRecords.Remove(record);
                }
            }

            ActiveChest.Storage.Delete(itemRecords);
        }
        #endregion

    }
}
