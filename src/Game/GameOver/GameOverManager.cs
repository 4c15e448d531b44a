/*
 * Handles player death and respawn. When the player health metric reaches its minimum, GameOver
 * shows the game-over UI, stores a die time under the GameOver key, puts the player into a dead
 * pose and saves. PlayerStart hooks the health metric only after the player object starts. Load
 * runs when saving finishes loading and restores the corpse and the dead state. Respawning either
 * leaves a corpse chest holding the inventory and moves the player to the spawn point, or revives
 * in place with items kept; both delete the key that IsExist reads.
 */
using Patterns;
using Patterns.Portable.Extensions;
using Patterns.Portable.Singletons;
using Patterns.SaveSystems;
using Game.DataBase;
using Game.Inventory;
using Game.Player;
using Game.UI;
using Game.Environment;
using Systems.TimeManager;
using UnityEngine;
using System;
using Services.Analytics;
using Game.Interaction.GameInteractables;
using Patterns.Portable.SQLiteDatabase.DatabasePrefs;
using Game.BuildSystem;

namespace Game.GameOver
{
    public class GameOverManager : SingletonMono<GameOverManager>
    {
        public GameOverUIConroller GameOverUIConroller;
        public SerializedAdvancedMetric PlayerHealth;
        public GameObject CorpsePrefab;

        /// <summary>
        /// Key whose presence in DataBasePrefs marks a death not yet ended by a respawn; its value
        /// is the die time as text.
        /// </summary>
        public const string GAME_OVER_KEY = "GameOver";

        /// <summary>
        /// Key under which the spawn point is kept as a vector string.
        /// </summary>
        private const string SPAW_LOCATION_KEY = "SPAWN_KEY";

        /// <summary>
        /// Cached spawn point; Vector3.zero means unset, so SpawnLocation falls back to the saved
        /// value and then to PlayerSpawn.
        /// </summary>
        [SerializeField]
        private Vector3 _spawnLocation;

        /// <summary>
        /// Stored with three decimals per component through ToString("F3") and parsed back with
        /// ToVector.
        /// </summary>
        private Vector3 savedSpawnLocation
        {
            get
            {
                return DataBasePrefs.GetKey<string>(SPAW_LOCATION_KEY).ToVector();
            }
            set
            {
                DataBasePrefs.WriteKey<string>(SPAW_LOCATION_KEY, value.ToString("F3"));
            }
        }

        /// <summary>
        /// Resolves lazily: cached field, then the saved key, then the PlayerSpawn position. A
        /// point exactly at the origin counts as unset, so a spawn set to (0,0,0) resolves to the
        /// PlayerSpawn position.
        /// </summary>
        private Vector3 SpawnLocation
        {
            get
            {
                if (_spawnLocation == Vector3.zero)
                {
                    _spawnLocation = savedSpawnLocation;
                }
                if (_spawnLocation == Vector3.zero)
                {
                    _spawnLocation = PlayerSpawn.Instance.transform.position;
                }

                return _spawnLocation;
            }
        }

        /// <summary>
        /// The health subscription is not made here; it waits for PlayerStart.
        /// </summary>
        private void OnEnable()
        {
            SaveController.OnLoadFinished += Load;
            PlayerObject.OnPlayerStart += PlayerStart;
        }
        private void OnDisable()
        {
            SaveController.OnLoadFinished -= Load;
            PlayerObject.OnPlayerStart -= PlayerStart;
            // Also removes the health subscription added in PlayerStart.
            PlayerHealth.Metric.OnBecomeMin -= GameOver;
        }
        private void PlayerStart()
        {
            PlayerHealth.Metric.OnBecomeMin += GameOver;
        }
        /// <summary>
        /// A saved corpse is restored whether or not the player has respawned since. A stored
        /// GameOver key after loading means the player died before the save, so the dead pose and
        /// the game over screen are restored too.
        /// </summary>
        private void Load()
        {
            LoadCorpse();

            if (IsExist)
            {
                var dateString = DataBasePrefs.GetKey<string>(GAME_OVER_KEY);
                // If parsing fails, _dieTime becomes default, so DieTime falls back to the current
                // time.
                DateTime.TryParse(dateString, out _dieTime);

                SetPlayerDead(true);

                GameUIManager.Instance.SetActiveController(GameOverUIConroller);
            }
        }

        /// <summary>
        /// Shows the UI on every call, but the die time, analytics event and stored key are written
        /// only when no death is already recorded, so a repeated death before a respawn keeps the
        /// first timer. The closing SaveAll lets the dead state survive a restart.
        /// </summary>
        [ContextMenu("GameOver")]
        public void GameOver()
        {
            GameUIManager.Instance.SetActiveController(this.GameOverUIConroller);
            if (!IsExist)
            {
                // Two minutes ahead; GameOverUIConroller measures the time left as DieTime minus
                // now.
                _dieTime = TimeManager.CurrentDateTime.AddSeconds(120);
                AnalyticsService.SendEvent("Game", GAME_OVER_KEY, "true");
                DataBasePrefs.WriteKey<string>(GAME_OVER_KEY, _dieTime.ToString());
            }

            SetPlayerDead(true);
      
            SaveController.Instance.SaveAll(SaveController.GlobalSaveId);

        }

        bool IsExist
        {
            get
            {
                return DataBasePrefs.HasKey(GAME_OVER_KEY);
            }
        }

        /// <summary>
        /// Deleting the key ends the dead state across loads; both respawn paths call this last.
        /// </summary>
        void Clear()
        {
            DataBasePrefs.DeleteKey(GAME_OVER_KEY);
        }

        private DateTime _dieTime;
        /// <summary>
        /// An unset die time reads as the current moment, so a countdown taken from it is zero
        /// rather than a large negative span.
        /// </summary>
        public DateTime DieTime
        {
            get
            {
                if (_dieTime == default(DateTime))
                {
                    return TimeManager.CurrentDateTime;
                }
                return _dieTime;
            }
        }

        /// <summary>
        /// Respawn that gives up the inventory: CreateCorpse moves the items into a corpse chest,
        /// then the player is moved to SpawnLocation, stats are set to 0.25 and the player is
        /// revived. The corpse is created before the move because it copies the controller's
        /// current position and rotation.
        /// </summary>
        [ContextMenu("Respawn")]
        public void RespawnImmidiate()
        {
            GameUIManager.Instance.SetActiveController(GameUIManager.Instance.GetControllerRecursive<GameCanvasUIController>());
            _dieTime = TimeManager.CurrentDateTime;

            CreateCorpse();
            PlayerObject.Instance.Input._controller.transform.position = SpawnLocation;

            GameUIManager.Instance.SetActiveController<GameCanvasUIController>(true);

            PlayerObject.Instance.Metrics.SetStats(0.25f);

            AnalyticsService.SendEvent("Game", GAME_OVER_KEY, "false");

            SetPlayerDead(false);

            Clear();
        }

        /// <summary>
        /// Revives in place with stats at 0.5, keeping the inventory and creating no corpse;
        /// GameOverUIConroller.RespawnHere calls it after charging currency.
        /// </summary>
        [ContextMenu("RespawnWithItems")]
        public void RespawnWithItems()
        {
            GameUIManager.Instance.SetActiveController(GameUIManager.Instance.GetControllerRecursive<GameCanvasUIController>());
            _dieTime = TimeManager.CurrentDateTime;

            GameUIManager.Instance.SetActiveController<GameCanvasUIController>(true);

            PlayerObject.Instance.Metrics.SetStats(0.5f);

            AnalyticsService.SendEvent("Game", GAME_OVER_KEY, "false");

            SetPlayerDead(false);

            Clear();
        }

        /// <summary>
        /// Sets both the cache and the stored key so the point persists across reloads.
        /// </summary>
        public void SetRespawnPosition(Vector3 position)
        {
            _spawnLocation = position;
            savedSpawnLocation = position;
        }

        /// <summary>
        /// Only one corpse is kept, since any existing one is deleted first. The new corpse gets
        /// ChestModule and ChestDestroyable if absent, the player's pose and the dead animation. A
        /// record under CORPSE_KEY ties the chest's handler id to the corpse for LoadCorpse.
        /// </summary>
        public void CreateCorpse()
        {
            DeleteCorpse();

            var deathDude = AutoMonoSingleton<Systems.Pool.SmartPool>.Instance.Spawn(CorpsePrefab);

            var dang = deathDude.GetComponent<DestroyableObject>();
            var chestModule = dang.FirstOrCreate<ChestModule>(null);
            dang.FirstOrCreate<ChestDestroyable>(null);

            deathDude.transform.position = PlayerObject.Instance.Input._controller.transform.position;
            deathDude.transform.rotation = PlayerObject.Instance.Input._controller.transform.rotation;
            deathDude.GetComponent<Animator>().SetBool("IsDead", true);

            // Order matters: the items are copied into the chest's storage before the player's
            // inventory storage is deleted.
            AutoMonoSingleton<ItemStorageManager>.Instance.inventoryStorage.Copy(chestModule.ConstantInstanceId.HandlerId);
            AutoMonoSingleton<ItemStorageManager>.Instance.inventoryStorage.DeleteStorage();
            DataBaseManager.GameDataBase.WriteSingle(new SerialObject(chestModule.ConstantInstanceId.HandlerId, CORPSE_KEY, deathDude), true);
        }

        const string CORPSE_KEY = "PLAYER_CORPSE_KEY";
        /// <summary>
        /// Without a CORPSE_KEY record this returns at once. Otherwise it spawns a corpse at the
        /// stored position and Euler rotation and reattaches its chest to the stored handler id.
        /// Unlike CreateCorpse it sets no dead animator flag and writes nothing.
        /// </summary>
        public void LoadCorpse()
        {
            var serialObject = DataBaseManager.GameDataBase.GetRecord<SerialObject>(x => { return x.ObjectId == CORPSE_KEY; });

            if (serialObject == null)
            {
                return;
            }

            var deathDude = AutoMonoSingleton<Systems.Pool.SmartPool>.Instance.Spawn(CorpsePrefab);

            var dang = deathDude.GetComponent<DestroyableObject>();
            var chestModule = dang.FirstOrCreate<ChestModule>(null);
            dang.FirstOrCreate<ChestDestroyable>(null);

            deathDude.transform.position = serialObject.ParsedPosition;
            deathDude.transform.rotation = Quaternion.Euler(serialObject.EulerRotation);

            chestModule.ConstantInstanceId.HandlerId = serialObject.InstanceId;
        }

        /// <summary>
        /// With no spawned corpse in the pool it logs a warning and returns. Otherwise it deletes
        /// the chest storage, removes the CORPSE_KEY record and destroys the object.
        /// </summary>
        public void DeleteCorpse()
        {
            var deathDude = AutoMonoSingleton<Systems.Pool.SmartPool>.Instance.GetSpawned(CorpsePrefab);
            if (deathDude == null)
            {
                Debug.LogWarning("[GameOverManager] No Spawned Corpses");
                return;
            }

            var dang = deathDude.GetComponent<DestroyableObject>();
            var chestModule = dang.FirstOrCreate<ChestModule>(null);

            chestModule.Storage.DeleteStorage();
            var serialObject = DataBaseManager.GameDataBase.GetRecord<SerialObject>(x => { return x.ObjectId == CORPSE_KEY; });
            DataBaseManager.GameDataBase.Delete(serialObject);

            dang.GameDestroy();

        }

        /// <summary>
        /// true disables hand and look IK, sets the animator IsDead flag and stops stat ticking;
        /// false reverses all four.
        /// </summary>
        public void SetPlayerDead(bool state)
        {
            PlayerObject.Instance.Input._controller.DoHandsIk = !state;
            PlayerObject.Instance.Input._controller.DoLookIk = !state;
            PlayerObject.Instance.Input._controller._animator.SetBool("IsDead", state);

            PlayerObject.Instance.Metrics.IsStatsTick = !state;
        }

        public static bool DisableGameOver = false;
    }
}
