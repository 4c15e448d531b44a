/*
 * Plays the new-game opening and checks the hint, tip and effect layers around it through GameRun
 * commands. ToGame loads GameScene from the menu after clearing the static use flag that the
 * opening's last phase waits on. Look, Walk and Use feed the inputs of its three phases, and
 * Opened chains them for tests that start after the opening. NewGameCutscene.IsDone decides
 * whether GameScene loads the opening, and shown hints are saved under helperLocalProgress so a
 * restart keeps them.
 */
using System.Linq;
using Game.Cutscene.Cutscene.Custom;
using Game.Inventory;
using Game.Player;
using Game.Tips;
using HelperSystem;
using HelperSystem.Actions.Tutorial;
using HelperSystem.Data;
using Host;
using Patterns.Portable.SQLiteDatabase.DatabasePrefs;
using SciptableObjects.PowerupEffects.Complete;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class CutsceneTests
    {
        /// <summary>Menu, then GameScene; on a new game PlayerSpawn loads the opening. The use flag the opening waits
        /// on is static: cleared as a new process has it.</summary>
        static void ToGame(GameRun run)
        {
            ActionTutorialPhase3._isUseClicked = false;
            // Three seconds let GameScene and, on a new game, the opening scene load.
            run.Do("call SceneLoader SceneLoader LoadSceneAsync GameScene Single", "seconds 3");
        }

        static string Helper(GameRun run) => run.Do("dump HelperCanvas");

        /// <summary>The opening's three phases as a player plays them: look (touch and drag), walk to the chest, use.</summary>
        static void Look(GameRun run) => run.Do("key Mouse0 down", "axis \"Mouse Y\" 5", "seconds 2.5", "axis \"Mouse Y\" 0", "key Mouse0 up", "frames 2");
        /// <summary>
        /// The stick is held forward for 3 seconds; the 8 seconds after it let the phase end before
        /// use is tried.
        /// </summary>
        static void Walk(GameRun run) => run.Do("key Mouse0 down", "axis Vertical 0.5", "seconds 3", "axis Vertical 0", "key Mouse0 up", "seconds 8");
        /// <summary>
        /// The use axis at 1 for 1.5 seconds presses use, and 6 more seconds let the chest open and
        /// the real player appear.
        /// </summary>
        static void Use(GameRun run) => run.Do("axis \"Use X Axis\" 1", "seconds 1.5", "axis \"Use X Axis\" 0", "seconds 6");

        static GameRun Opened()
        {
            var run = new GameRun();
            run.ToMenu();
            ToGame(run);
            Look(run);
            Walk(run);
            Use(run);
            return run;
        }

        [Fact]
        public void Opening_NewGamePlaysLookWalkAndOpenThenSpawnsTheRealPlayer()
        {
            using var run = new GameRun();
            run.ToMenu();
            ToGame(run);
            // The opening is loaded once beside GameScene, and the player at first belongs to that
            // scene.
            Assert.Equal(1, Enumerable.Range(0, SceneManager.sceneCount).Count(i => SceneManager.GetSceneAt(i).name == "NewGameCutscene"));
            var staged = PlayerObject.Instance;
            Assert.Equal("NewGameCutscene", staged.gameObject.scene.name);
            Assert.Contains("Touch the screen and drag to look around", Helper(run));

            Look(run);
            Assert.Contains("Hold the stick and walk to the chest", Helper(run));
            Walk(run);
            Assert.Contains("Press the use button to open the chest", Helper(run));
            Assert.False(NewGameCutscene.IsDone);

            Use(run);
            Assert.True(NewGameCutscene.IsDone);
            // The staged player's object is destroyed, so Unity's == null holds, and the new
            // player stands in GameScene within 0.5 of ChestPlayerPos.
            Assert.True(staged == null);
            Assert.Equal("GameScene", PlayerObject.Instance.gameObject.scene.name);
            Assert.True(Vector3.Distance(GameObject.Find("ChestPlayerPos").transform.position, PlayerObject.Instance.transform.position) < 0.5f);
            // The chest gives item 12020001, the id CraftTests calls Axe, and the tutorial then
            // counts as complete.
            Assert.Contains(ItemStorageManager.Instance.inventoryStorage.AllRecords, r => r.Id == 12020001);
            Assert.True(HelperController.Instance.IsTutorialComplete());
        }

        [Fact]
        public void Opening_LookingSidewaysFirst_TheWalkStillEndsAtTheChest()
        {
            using var run = new GameRun();
            run.ToMenu();
            ToGame(run);
            // Dragging sideways instead of up still completes the look phase.
            run.Do("key Mouse0 down", "axis \"Mouse X\" 5", "seconds 2.5", "axis \"Mouse X\" 0", "key Mouse0 up", "frames 2");
            Walk(run);
            Use(run);
            Assert.True(NewGameCutscene.IsDone);
        }

        [Fact]
        public void Opening_SkippedOnceTutorialDone_SecondStartGoesStraightToThePlayer()
        {
            using var run = new GameRun();
            run.ToMenu();
            NewGameCutscene.IsDone = true;
            ToGame(run);
            // With IsDone already set, the opening scene is never loaded.
            Assert.False(GameRun.Loaded("NewGameCutscene"));
            Assert.Equal("GameScene", PlayerObject.Instance.gameObject.scene.name);
        }

        [Fact]
        public void Hints_FirstAvailableShowsOnce_ClosedStaysShownAfterRestart_LevelHintWaitsForItsEvent()
        {
            using var run = Opened();
            // After the opening the HUD is open: the first hint that waits for it shows, then the next one once closed.
            Assert.Contains("Open the inventory to see what you found", Helper(run));
            Assert.Contains("MessageText \"Your inventory\"", Helper(run));
            run.Do("click CloseButton", "frames 2");
            Assert.Contains("Open the craft menu to make tools", Helper(run));
            run.Do("click CloseButton", "frames 2");
            // The opening's walk ran; the inventory opened with the axe in it.
            Assert.Contains("Toggle running here", Helper(run));
            run.Do("click CloseButton", "frames 2");
            Assert.DoesNotContain("MessageBox", Helper(run));
            run.Do("click InventoryButton", "frames 2");
            Assert.Contains("Tap an item to equip it", Helper(run));
            run.Do("click HelperRoot/MessageBox/CloseButton", "click CloseButton", "frames 2");
            // The level-up hint waits for its event, so it has not shown yet.
            Assert.False(HelperController.Instance.IsShowed(HelperMessageType.PlayerLevelUp));

            run.Do("call SaveController SaveController SaveAll 1");
            // Shown hints are saved by name in the helperLocalProgress key.
            Assert.Contains("TutorialOpenCraft", DataBasePrefs.GetKey<string>("helperLocalProgress"));
            run.Restart();
            run.ToMenu();
            ToGame(run);
            // After the restart the opening is skipped, and saved hints count as shown without
            // appearing again.
            Assert.False(GameRun.Loaded("NewGameCutscene"));
            Assert.True(HelperController.Instance.IsShowed(HelperMessageType.GoalOpenInventory));
            Assert.DoesNotContain("MessageBox", Helper(run));

            // Adding exactly the experience needed for level 2 raises the level, and that hint
            // shows.
            Character.PlayerLevelManager.Instance.AddExperience(Character.PlayerLevelManager.Instance.ExpToLevel(2));
            run.Do("frames 3");
            Assert.Contains("Level up! New recipes are open", Helper(run));
        }

        [Fact]
        public void Hints_SavedProgressThatCannotBeReadStartsAfresh()
        {
            using var run = new GameRun();
            run.ToMenu();
            ToGame(run);
            // The stored value is not a complete document, so loading it fails and the helper
            // begins again from the first hint.
            DataBasePrefs.WriteKey("helperLocalProgress", "<ArrayOfHelperMessageType>");
            run.Restart();
            run.ToMenu();
            ToGame(run);
            Assert.Contains("Touch the screen and drag to look around", Helper(run));
        }

        [Fact]
        public void HintsOff_TutorialStillRuns_LaterHintsStayHidden()
        {
            using var run = new GameRun();
            run.ToMenu();
            ToGame(run);
            run.Do("call HelperController HelperController SetHelperState false");
            // Hints off is stored as 0 in helper_state, yet the tutorial's own prompts still show
            // and the opening completes.
            Assert.Equal(0, PlayerPrefs.GetInt("helper_state", 1));
            Assert.Contains("Touch the screen and drag to look around", Helper(run));
            Look(run);
            Walk(run);
            Use(run);
            Assert.True(NewGameCutscene.IsDone);
            Assert.DoesNotContain("MessageBox", Helper(run));
            // Later hints stay hidden and are not marked shown, so switching hints back on shows
            // the inventory hint.
            Assert.False(HelperController.Instance.IsShowed(HelperMessageType.GoalOpenInventory));

            run.Do("call HelperController HelperController SetHelperState true", "frames 3");
            Assert.Contains("Open the inventory to see what you found", Helper(run));
        }

        [Fact]
        public void Tips_ShownLocalised_HigherPriorityKeepsTheScreen_EachDroppedAtItsExpiry()
        {
            using var run = new GameRun();
            run.ToMenu();
            NewGameCutscene.IsDone = true;
            ToGame(run);
            // The tip text is localised: the high-care tip is shown as You can't build here. and
            // keeps the screen over the later centre tip.
            TipsManager.Instance.AddTip("Cant place here.", 2f, Care.High);
            run.Do("frames 2");
            TipsManager.Instance.AddTip("Tap the screen to move.", 4f, Tip.TipPosition.Center);
            run.Do("frames 2");
            Assert.Contains("TipText \"You can't build here.\"", run.Do("dump Tips"));

            // After 2.2 seconds the first tip has expired and the second shows; 2 seconds later it
            // has expired too and the list is empty.
            run.Do("seconds 2.2");
            Assert.Contains("TipText \"Tap the screen to move.\"", run.Do("dump Tips"));
            run.Do("seconds 2");
            Assert.DoesNotContain("TipText", run.Do("dump Tips"));
            Assert.Empty(TipsManager.Instance._tips);
        }

        [Fact]
        public void Effects_ListedWhileActive_RemovedWhenTheyEnd()
        {
            using var run = new GameRun();
            run.ToMenu();
            NewGameCutscene.IsDone = true;
            ToGame(run);
            var bonus = ScriptableObject.CreateInstance<ExperienceBonusEffect>();
            // The effect's _time is set to 2, so it is listed while active and gone after 2.5
            // seconds.
            Build.Set(bonus, "_time", 2f);
            bonus.ApplyTo(PlayerObject.Instance.gameObject, PlayerObject.Instance.gameObject);
            run.Do("frames 2");
            Assert.Contains("Name \"ExperienceBonus\"", run.Do("dump EffectsPanel"));
            run.Do("seconds 2.5");
            Assert.DoesNotContain("EffectSlot", run.Do("dump EffectsPanel"));
        }
    }
}
