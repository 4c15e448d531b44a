/*
 * Holds two SQLite-backed UltimateDataService connections: a shared balance database and a
 * per-save game database whose file name includes the current global save id. Both are opened on
 * first read of their static properties. The first read of GameDataBase during play opens the
 * file, makes it the prefs store and creates its tables. It then migrates older data: legacy saved
 * keys and location objects when the new tables are empty, and InventoryRecord and ChestRecord
 * tables into ItemRecord rows, after which those tables are dropped. Clearing the cached game
 * connection, on a save-id change or a drop, makes the next read rebuild it; a finished save ends
 * it and raises OnDataBaseFinalized.
 */
using System;
using System.Collections;
using System.Linq;
using Game.BuildSystem;
using Game.BuildSystem.Matrix;
using Game.Craft;
using Game.DataBase.Classes;
using Game.Environment.SmartAI.Modules;
using Game.Shop;
using Game.SmartAI;
using static Game.Statistic.PlayerLevelStatistic;
using Patterns.Portable.Singletons;
using Patterns.Portable.SQLiteDatabase;
using Patterns.Portable.SQLiteDatabase.DatabasePrefs;
using Patterns.SaveSystems;
using GALMEZA.Plugins.Splunk;
using Plugins.JsonDotNet.Source.Utilities;
using UnityEngine;

namespace Game.DataBase
{
    public class DataBaseManager : AutoMonoSingleton<DataBaseManager>
    {
        #region Const

        /// <summary>
        /// These pieces are joined into database file names; see balanceName and GameDataBaseName.
        /// </summary>
        public const string DB_POSTFIX = "Ultimate";
        public const string DB_EXT = ".db";

        public const string GAME_DB_KEY = "Game";
        public const string ANDROID_KEY = "Android";
        public const string CONFIG_DB_KEY = "Balance";

        #endregion

        #region Fields

        /// <summary>
        /// Cached connections; null means the next property read opens the file again.
        /// </summary>
        private UltimateDataService _balanceDataBase;
        private UltimateDataService _gameDataBase;

        #endregion

        #region Propertyes

        /// <summary>
        /// Resolves to "BalanceUltimate.db".
        /// </summary>
        private static string balanceName => $"{CONFIG_DB_KEY + DB_POSTFIX + DB_EXT}";

        /// <summary>
        /// Opened on first access with true as the second constructor argument, where the game
        /// database passes false; nothing in this class clears it afterwards.
        /// </summary>
        public static UltimateDataService BalanceDataBase
        {
            get
            {
                if (Instance._balanceDataBase == null)
                    Instance._balanceDataBase = new UltimateDataService(balanceName, true);

                return Instance._balanceDataBase;
            }
        }

        /// <summary>
        /// With no argument it uses SaveController.GlobalSaveId, so id 3 gives
        /// "3AndroidGameUltimate.db". An id of 99 is logged, sent to Splunk when a controller
        /// exists, and replaced by 1.
        /// </summary>
        public static string GameDataBaseName(int? globalSaveId = null)
        {
            globalSaveId = globalSaveId ?? SaveController.GlobalSaveId;
            if (globalSaveId == 99 && globalSaveId != null)
            {
                Debug.LogError("globalSaveId == 99");
                if (SplunkController.HasInstance)
                    SplunkController.Instance.SendException("(DataBaseManager) globalSaveId == 99", System.Environment.StackTrace);
                globalSaveId = 1;
            }

            return $"{globalSaveId}" + ANDROID_KEY + GAME_DB_KEY + DB_POSTFIX + DB_EXT;
        }

        public static UltimateDataService GameDataBase
        {
            get
            {
                // Outside play mode the field stays null and the getter returns null.
                if (Instance._gameDataBase == null && Application.isPlaying)
                {
                    Instance._gameDataBase = new UltimateDataService(GameDataBaseName(), false);
                    // Registered with DataBasePrefs before the migration below, because that
                    // migration writes through DataBasePrefs.WriteKey.
                    DataBasePrefs.PrefsDatabase = Instance._gameDataBase;
                    // Creates each table the game uses, so later queries and the migrations below
                    // find them.
                    Instance._gameDataBase.CreateTable<UltimateKeyValue>();
                    Instance._gameDataBase.CreateTable<SerialObject>();
                    Instance._gameDataBase.CreateTable<ItemRecord>();
                    Instance._gameDataBase.CreateTable<CraftingData>();
                    Instance._gameDataBase.CreateTable<SmartAISaveData>();
                    Instance._gameDataBase.CreateTable<ShopHistoryData>();
                    Instance._gameDataBase.CreateTable<MatrixData>();
                    Instance._gameDataBase.CreateTable<MatrixPivot>();
                    Instance._gameDataBase.CreateTable<TamedAnimalSaveData>();
                    Instance._gameDataBase.CreateTable<LevelStatisticData>();

                    // Runs only while the key-value table is empty, copying each legacy saved key
                    // into it inside one transaction.
                    if (!Instance._gameDataBase.Table<UltimateKeyValue>().Any())
                        Instance._gameDataBase.RunInTransaction(() =>
                        {
                            foreach (DictionaryEntry record in SaveController.SavedKeys.CurrentRecords)
                                DataBasePrefs.WriteKey((string) record.Key, record.Value);
                        });

                    // Likewise fills an empty SerialObject table from legacy location records,
                    // using each record key as the id. The GameDataBase read inside returns the
                    // field set above, so this setup does not run again.
                    if (!Instance._gameDataBase.Table<SerialObject>().Any())
                        Instance._gameDataBase.RunInTransaction(() =>
                        {
                            foreach (DictionaryEntry record in SaveController.LocationKeys.CurrentRecords)
                            {
                                var oldItem = (Patterns.SaveSystems.Obsolete.SerialObject) record.Value;
                                var newItem = new SerialObject((int) record.Key, oldItem.ObjectName, oldItem.Position,
                                    oldItem.Rotation);
                                GameDataBase.WriteSingle(newItem);
                            }
                        });

                    if (Instance._gameDataBase.IsTableExist<InventoryRecord>())
                        Instance._gameDataBase.RunInTransaction(() =>
                        {
                            // Only stacks with a nonzero count are carried over, and each one's
                            // position in this filtered list is passed as the index. The fourth
                            // argument is 1 when the stack has any equipped count, else 0.
                            var inventoryItems = Instance._gameDataBase.Table<InventoryRecord>().Where(x => x.Count != 0).ToList();
                            
                            var items = inventoryItems.Select(x => new ItemRecord(x.Id, x.Name, x.Count, x.EquipedCount > 0 ? 1 : 0, inventoryItems.IndexOf(x), x.Durability));
                                
                            Instance._gameDataBase.Write(items);
                            // The legacy table is dropped in the same transaction after the rows
                            // are written, so this branch is skipped on later opens.
                            Instance._gameDataBase.DropTable<InventoryRecord>();
                        });

                    if (Instance._gameDataBase.IsTableExist<ChestRecord>())
                        Instance._gameDataBase.RunInTransaction(() =>
                        {
                            var chestItems = Instance._gameDataBase.Table<ChestRecord>();
                            
                            // Each chest row keeps its HandlerId, and its index comes from
                            // CollectionUtils.IndexOf over the rows sharing that HandlerId,
                            // matched with ==.
                            var items = chestItems.Select(x => new ItemRecord(x.Id, x.Name, x.Count, x.HandlerId, CollectionUtils.IndexOf(chestItems.Where(chest => chest.HandlerId == x.HandlerId), rec => rec == x), x.Durability)).ToList();
                                
                            Instance._gameDataBase.Write(items);
                            Instance._gameDataBase.DropTable<ChestRecord>();
                        });
                }

                return Instance._gameDataBase;
            }
            // The private setter lets DropGameDatabase and ReinitializeDatabase clear the cache.
            private set => Instance._gameDataBase = value;
        }

        #endregion

        #region MonoBehaviour

        public override void Awake()
        {
            base.Awake();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Only clears the cached connection, so the next GameDataBase read reopens the file. If
        /// CanBegin is false at that point, an error is logged saying a transaction was open and
        /// data is lost.
        /// </summary>
        public void DropGameDatabase()
        {
            if(_gameDataBase != null && !_gameDataBase.CanBegin)
                Debug.LogError("[DatabaseManager] Hard Drop Cache : Database Was In Transaction. Data Lost.");
            
            GameDataBase = null;
        }

        #endregion

        #region Savider

        /// <summary>
        /// Subscribes to save events while enabled; OnDisable removes the same handlers.
        /// </summary>
        public void OnEnable()
        {
            SaveController.OnSaveFinished += ListenSaveFinished;
            SaveController.OnSaveIdSetted += ReinitializeDatabase;
        }

        protected void OnDisable()
        {
            SaveController.OnSaveFinished -= ListenSaveFinished;
            SaveController.OnSaveIdSetted -= ReinitializeDatabase;
        }

        /// <summary>
        /// On a new save id the cache is cleared, so the getter opens the file named for that id;
        /// Initialzie is then called on the new connection.
        /// </summary>
        private void ReinitializeDatabase(int i)
        {
            GameDataBase = null;
            GameDataBase.Initialzie();
        }

        /// <summary>
        /// Raised after a finished save has ended the game connection.
        /// </summary>
        public static event Action OnDataBaseFinalized;

        private void ListenSaveFinished()
        {
            Debug.Log("[DatabaseManager]  ListenSaveFinished");
            // End runs before listeners are notified, so OnDataBaseFinalized handlers see the
            // connection already ended.
            GameDataBase.End();
            OnDataBaseFinalized?.Invoke();
        }

        #endregion
    }
}
