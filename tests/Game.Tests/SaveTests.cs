/*
 * Checks the save controller by driving the game through a GameRun host. The Hunger helper boots a
 * slot, passes the agreement, marks the opening cutscene done and loads GameScene, so each test
 * starts with a spawned player. The tests cover the order of the save and load events, the
 * new-game key and the autosave timer, a one-time move of legacy binary files into the slot
 * database, and separate saves for each slot across restarts. Handlers on SaveController's static
 * events are removed in finally blocks, so a failing assert cannot leave them attached for later
 * tests.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Game.DataBase;
using Game.Player;
using Patterns.Portable.SQLiteDatabase;
using Patterns.Portable.SQLiteDatabase.DatabasePrefs;
using Patterns.SaveSystems;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SaveTests
    {
        [Fact]
        public void SaveAndLoad_FireTheirEventsInOrder()
        {
            // The run is disposed when the test ends, whether it passes or fails.
            using var run = new GameRun();
            Hunger(run, 1);
            var events = new List<string>();
            // The handlers are kept in locals because only these same delegate instances can be
            // unsubscribed in the finally block; a new lambda there would not match.
            System.Action<int> save = id => events.Add("save " + id), load = id => events.Add("load " + id);
            System.Action saved = () => events.Add("saved"), loaded = () => events.Add("loaded");
            SaveController.OnSave += save; SaveController.OnSaveFinished += saved;
            SaveController.OnLoad += load; SaveController.OnLoadFinished += loaded;
            try
            {
                // Only the save is given a slot; the expected "load 1" shows that LoadAll loads
                // slot 1, the slot just saved.
                SaveController.Instance.SaveAll(1);
                SaveController.Instance.LoadAll();
            }
            finally
            {
                SaveController.OnSave -= save; SaveController.OnSaveFinished -= saved;
                SaveController.OnLoad -= load; SaveController.OnLoadFinished -= loaded;
            }
            // Each finished event must follow its own start event, and the whole save must finish
            // before the load begins.
            Assert.Equal(new[] { "save 1", "saved", "load 1", "loaded" }, events);
        }

        [Fact]
        public void PlayerStart_MarksTheSlotLaunchedAndAutosavesEverySaveRate()
        {
            using var run = new GameRun();
            Hunger(run, 1);
            // Right after the first boot on slot 1 the game counts as new.
            Assert.True(SaveController.IsNewGame);
            int saves = 0;
            System.Action<int> count = id => saves++;
            SaveController.OnSave += count;
            try
            {
                // The new-game key is written at launch, before any save has run.
                Assert.True(DataBasePrefs.HasKey(SaveController.IsNewGameKey));
                // One second past SAVE_RATE, so exactly one autosave is expected; a wait of twice
                // the rate would give two.
                run.Do($"seconds {SaveController.SAVE_RATE + 1}");
                Assert.Equal(1, saves);
                Assert.True(SaveController.Instance.IsSessionSaved);
            }
            finally { SaveController.OnSave -= count; }

            // After a restart the key written at the first start makes the same slot no longer
            // new.
            run.Restart();
            Hunger(run, 1);
            Assert.False(SaveController.IsNewGame);
        }

        [Fact]
        public void FirstOpen_MovesLegacyKeysAndLocationsIntoTheSlotDatabaseOnce()
        {
            // The run is not booted yet, so the legacy files are in place before the game opens
            // the slot for the first time.
            using var run = new GameRun(boot: false);
            // A legacy file's path is the load path, then the file name, then the slot number (1
            // here).
            var legacyKeys = new Patterns.SaveSystems.Obsolete.BinSaveToFile(SaveController.LoadPath + SaveController.keysFileName + 1);
            legacyKeys.WriteAll(new Hashtable { { "Gold", 25 } });
            var legacyLocations = new Patterns.SaveSystems.Obsolete.BinSaveToFile(SaveController.LoadPath + SaveController.locationFileName + 1);
            var tree = new GameObject("Tree");
            tree.transform.position = new Vector3(1, 2, 3);
            // The Hashtable key 7 must come back as the moved object's InstanceId.
            legacyLocations.WriteAll(new Hashtable { { 7, new Patterns.SaveSystems.Obsolete.SerialObject(tree, "Tree") } });

            run.Restart();
            // Initializing slot 1 is what opens the slot database and triggers the move.
            run.Do("frames 2", "call ServerManager ServerManager Initialize 1", "frames 2");
            var db = DataBaseManager.GameDataBase;
            Assert.Equal(25, DataBasePrefs.GetKey<int>("Gold"));
            var moved = db.Table<Game.BuildSystem.SerialObject>().Single();
            Assert.Equal(7, moved.InstanceId);

            // The game database is dropped and the old connection closed. The reopened database
            // must still hold exactly one Gold key and one object, so the legacy files are not
            // imported a second time.
            DataBaseManager.Instance.DropGameDatabase();
            db.Close();
            Assert.Single(DataBaseManager.GameDataBase.Table<UltimateKeyValue>(), k => k.Key == "Gold");
            Assert.Single(DataBaseManager.GameDataBase.Table<Game.BuildSystem.SerialObject>());
        }

        /// <summary>Boot on the slot with the opening done, to GameScene: the player's hunger.</summary>
        static float Hunger(GameRun run, int slot)
        {
            // Waits for boot, opens the slot, accepts the agreement and lets the menu settle for
            // ten seconds. The cutscene is then marked done so that GameScene spawns the player
            // instead of playing the opening.
            run.Do("frames 3", $"call ServerManager ServerManager Initialize {slot}", "frames 2", "click AgreeButton", "seconds 10");
            Game.Cutscene.Cutscene.Custom.NewGameCutscene.IsDone = true;
            run.Do("call SceneLoader SceneLoader LoadSceneAsync GameScene Single", "seconds 2");
            // The returned hunger lets callers compare a new game's starting value with a restored
            // one.
            return PlayerObject.Instance.Metrics.Hunger.CurrentValue;
        }

        [Fact]
        public void Slots_BesideAPlayedSlot1_Slot2LoadsItsSaveAlsoInTheRunThatBeganIt_NewSlot3StartsNew()
        {
            using var run = new GameRun();
            // Slot 1's starting hunger is what a never-played slot must start with later.
            var fresh = Hunger(run, 1);
            run.Restart();
            Hunger(run, 2);
            // 500 is a value that can be recognized when restored. The 490 to 500 range in the
            // asserts allows for hunger draining during the seconds that pass.
            PlayerObject.Instance.Metrics.Hunger.CurrentValue = 500;
            // The new game exited to the menu and entered again in the same run comes back as saved.
            run.Do("click PauseButton", "click PausePanel/ExitButton", "seconds 2", "call SceneLoader SceneLoader LoadSceneAsync GameScene Single", "seconds 2");
            Assert.InRange(PlayerObject.Instance.Metrics.Hunger.CurrentValue, 490, 500);
            run.Restart();
            // The value set at 103 is still restored after a restart on slot 2.
            Assert.InRange(Hunger(run, 2), 490, 500);
            run.Restart();
            // Slot 3 has never been played, so it must start at the same hunger as slot 1's first
            // start.
            Assert.Equal(fresh, Hunger(run, 3));
        }
    }
}
