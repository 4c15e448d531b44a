/*
 * Coordinates saving and loading by raising static events that other components handle. A per-slot
 * save id selects which files and databases are used. When the player starts, a coroutine begins
 * saving every SAVE_RATE seconds, and saved data is loaded unless this is a new game, which is
 * judged by a key in DataBasePrefs. Two binary key files, named per slot in the persistent data
 * folder, are created lazily and rebuilt whenever GlobalSaveId changes. Static helpers report
 * whether save databases exist and when they were last written.
 */
using UnityEngine;
using System.Collections;
using System.IO;

using Game.Player;
using Game.DataBase;
using Patterns.Portable.Singletons;
using Patterns.Portable.SQLiteDatabase.DatabasePrefs;
using Patterns.Portable.SQLiteDatabase;

namespace Patterns.SaveSystems
{
    public class SaveController : SingletonMono<SaveController>
    {
        #region Static Events
        public static event System.Action<int> OnSaveIdSetted;
        public static event System.Action<int> OnSave;
        public static event System.Action OnSaveFinished;

        public static event System.Action<int> OnLoad;
        public static event System.Action OnLoadFinished;
        #endregion


        public const string locationFileName = "Location";
        public static Obsolete.BinSaveToFile LocationKeys
        {
            get
            {
                if (_locationKeys == null)
                {
                    // Example: slot 2 uses the file Location2 under the persistent data path.
                    _locationKeys = new Obsolete.BinSaveToFile(LoadPath + locationFileName + GlobalSaveId);
                }
                return _locationKeys;
            }
            private set
            {
                _locationKeys = value;
            }
        }
        static Obsolete.BinSaveToFile _locationKeys;

        public const string keysFileName = "SaveSlot";
        public static Obsolete.BinSaveToFile SavedKeys
        {
            get
            {
                if (_savedKeys == null)
                {
                    _savedKeys = new Obsolete.BinSaveToFile(LoadPath + keysFileName + GlobalSaveId);
                }
                return _savedKeys;
            }
            private set
            {
                _savedKeys = value;
            }
        }
        static Obsolete.BinSaveToFile _savedKeys;

        /// <summary>
        /// Slot used until something sets GlobalSaveId; setting it swaps both key files before
        /// OnSaveIdSetted fires.
        /// </summary>
        static int _globalSaveId = 99;
        public static int GlobalSaveId
        {
            get
            {
                return _globalSaveId;
            }
            set
            {
                _globalSaveId = value;
                // New key-file objects replace the cached ones, so the next access loads the new
                // slot's files instead of the old slot's data.
                SavedKeys = new Obsolete.BinSaveToFile(SaveController.LoadPath + keysFileName + GlobalSaveId);
                LocationKeys = new Obsolete.BinSaveToFile(SaveController.LoadPath + locationFileName + GlobalSaveId);
                Debug.Log("[SaveController] set_GlobalSaveId : "+ value);
                if (OnSaveIdSetted != null)
                {
                    OnSaveIdSetted.Invoke(value);
                }
            }
        }

        [SerializeField]public const float SAVE_RATE = 60;

        public static string LoadPath
        {
            get
            {
                return Application.persistentDataPath + "/";
            }
        }
        
        #region lifecycle
        [SerializeField] public bool IsSessionSaved;
        IEnumerator _save;
        public static string IsNewGameKey = "IsLaunched";
        [SerializeField] public static bool IsNewGame;

        void OnEnable()
        {
            // A missing launch key marks a new game. OnPlayerStart writes the key, so later
            // sessions load saved data.
            IsNewGame = DataBasePrefs.HasKey(IsNewGameKey) == false;
            PlayerObject.OnPlayerStart += OnPlayerStart;
        }
        void OnDisable()
        {
            PlayerObject.OnPlayerStart -= OnPlayerStart;
        }


        void OnApplicationPause(bool state)
        {
            // Saves when the application resumes from pause, but only after the periodic coroutine
            // has completed at least one save.
            if (!state && IsSessionSaved)
            {
                SaveAll(GlobalSaveId);
            }
        }

        void OnPlayerStart()
        {
            // The coroutine starts only once, so repeated player starts do not stack save loops.
            if (_save == null)
            {
                _save = SaveEnumerator(SAVE_RATE);
                StartCoroutine(_save);
            }

            if (IsNewGame == false)
            {
                LoadAll();
            }
            // The key is written after the load decision, so the first start of a new game skips
            // loading.
            DataBasePrefs.WriteKey(IsNewGameKey, true);
        }
        #endregion
        
        IEnumerator SaveEnumerator(float waitTime)
        {
            // The first save happens one frame plus SAVE_RATE seconds after start, and saves then
            // repeat at that interval.
            yield return null;
            while (true)
            {
                yield return new WaitForSeconds(waitTime);
                SaveAll(GlobalSaveId);
                IsSessionSaved = true;
            }
        }

        public void LoadAll()
        {
            Debug.LogWarning("[SaveController] LoadAll");
            // OnLoad handlers run for the current slot before OnLoadFinished, so finish handlers
            // see the loaded state.
            if (OnLoad != null)
            {
                OnLoad(GlobalSaveId);
            }
            if (OnLoadFinished != null)
            {
                OnLoadFinished();
            }
        }

        public void SaveAll(int saveId)
        {
            if (OnSave != null)
            {
                OnSave(saveId);
            }
            
            if (OnSaveFinished != null)
            {
                OnSaveFinished();
            }
        }

        public static string GetSaveTime(int saveId)
        {
            string validPath = UltimateDataService.GetPath(DataBaseManager.GameDataBaseName(saveId));
            if (File.Exists(validPath))
            {
                return File.GetLastWriteTime(validPath).ToString();
            }
            return string.Empty;
        }

        public static bool IsAnySaveExist()
        {
            bool temp = false;
            // Checks slots 0 to 3 and returns true if any of them has a database file.
            for (int i = 0; i < 4; i++)
            {                
                temp |= IsSaveExist(i);
            }
            return temp;
        }

        public static bool IsSaveExist(int slotID)
        {
            string validPath = UltimateDataService.GetPath(DataBaseManager.GameDataBaseName(slotID));
            return File.Exists(validPath);
        }


        public static void DropCache()
        {
            // Clearing the caches makes the next property read create key files for the current
            // slot.
            SavedKeys = null;
            LocationKeys = null;
        }

        [ContextMenu("RandomizeSave")]
        void RandomizeSave()
        {
            // Picks a slot from 1 to 4, because the integer overload of Random.Range excludes its
            // upper bound.
            GlobalSaveId = Random.Range(1, 5);
        }

    }
}
