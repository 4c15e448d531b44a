/*
 * Tests of gathering on the island. Each test boots a GameRun, goes through the menu to GameScene
 * with the opening marked as seen, places the player, and drives input with run.Do command
 * strings. The checks read the game database's item table, the ItemsLog dump and DataBasePrefs
 * keys. The Use constant and the two-argument Do let a sequence be written as one pipe-separated
 * string. Tests of what lasts past a start call Restart and then InGame again on the same run, so
 * the data folder and its database survive while the process-wide state is reset.
 */
using System.Linq;
using Game.Character;
using Game.Character.PersonEquip;
using Game.Cutscene.Cutscene.Custom;
using Game.DataBase;
using Game.DataBase.Classes;
using Game.Interaction;
using Game.Interaction.GameInteractables;
using Game.Inventory;
using Game.Player;
using Patterns.Portable.Singletons;
using Patterns.Portable.SQLiteDatabase.DatabasePrefs;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class GatheringTests
    {
        /// <summary>
        /// Item ids as they stand in ItemRecord.Id; Count and the asserts match records on these.
        /// </summary>
        const int Wood = 10000001, Seeds = 10007001, Berries = 13007001, Carrot = 13007002;

        /// <summary>GameScene with the opening already seen, so the player spawns; standing at a spot of the island.</summary>
        static GameRun InGame(Vector3 at, GameRun run = null)
        {
            // A run passed in is reused as it is: after its Restart, the same data folder and
            // database carry what the earlier start wrote.
            run = run ?? new GameRun();
            run.ToMenu();
            // This is set before the scene load below, so GameScene starts with the opening
            // already counted as seen.
            NewGameCutscene.IsDone = true;
            run.Do("call SceneLoader SceneLoader LoadSceneAsync GameScene Single", "seconds 2");
            // The position can only be set after the load, as PlayerObject.Instance exists once
            // GameScene is up. The two frames that follow let what is in reach be found before the
            // test acts.
            PlayerObject.Instance.transform.position = at;
            run.Do("frames 2");
            return run;
        }

        /// <summary>
        /// Sums every stack of the id with HandlerId 0, the inventory, so an item split over
        /// several slots counts as one total, e.g. 30 + 15 wood gives 45.
        /// </summary>
        static int Count(int id) =>
            DataBaseManager.GameDataBase.Table<ItemRecord>().Where(x => x.HandlerId == 0 && x.Id == id).ToList().Sum(x => x.Count);

        /// <summary>
        /// Puts the record straight into the inventory storage, with no pickup and no log line.
        /// </summary>
        static void Give(int id, string name, int count) => ItemStorageManager.Instance.inventoryStorage.Add(new ItemRecord(id, name, count));

        /// <summary>
        /// Looks only among the direct children of Environment. A missing child gives null from
        /// Transform.Find and then throws on .gameObject, which is why the respawn test checks a
        /// gone bush with transform.Find itself.
        /// </summary>
        static GameObject Find(string name) => GameObject.Find("Environment").transform.Find(name).gameObject;

        /// <summary>The use button held and let go: the stick the HUD's use button drives.</summary>
        const string Use = "axis \"Use X Axis\" 1|frames 2|axis \"Use X Axis\" 0";

        /// <summary>
        /// Each piece between '|' is sent to the command runner as one command.
        /// </summary>
        static string Do(GameRun run, string commands) => run.Do(commands.Split('|'));

        [Fact]
        public void Harvest_BlowsAddUpToDropPeriods_GiveWoodAndExperience_TheFelledTreeDissolvesAway()
        {
            using var run = InGame(new Vector3(1, 0, 12.9f));
            // The axe is given and then equipped from its inventory record, found by id, before
            // any blow is struck.
            Give(12020001, "StoneAxe", 1);
            SingletonMono<EquipController>.Instance.Equip(ItemStorageManager.Instance.inventoryStorage.FilteredRecord(x => x.Id == 12020001));
            var tree = Find("Tree");
            var health = tree.GetComponent<Game.CombatSystem.DamageReciever>().Health;

            // The second lets the swing play out and its damage land before the asserts read
            // health and the item table.
            run.Do("click AttackButton", "seconds 1");
            Assert.Equal(40, health.CurrentValue); // 80% of the axe's 25 (slash 60, crush 40 less the tree's 20): short of a drop period
            Assert.Equal(0, Count(Wood));
            run.Do("click AttackButton", "seconds 1");
            // The second blow crosses a drop period: 3 wood and 10 experience arrive together, and
            // the log shows the pickup line.
            Assert.Equal(3, Count(Wood));
            Assert.Contains("Text \"Wood x3\"", run.Do("dump ItemsLog"));
            Assert.Equal(10, PlayerLevelManager.Instance.Experience);

            run.Do("click AttackButton", "seconds 1"); // the third blow fells it: the axe's last
            Assert.Equal(6, Count(Wood));
            Assert.Equal(0, health.CurrentValue);
            // Analytics events print as "Category {Key=Value}", which is what this string matches.
            Assert.Contains(DevToDev.Analytics.Events, e => e.ToString() == "Game {EnvironmentDestroy=Tree}");
            Assert.True(tree.activeSelf); // dissolving
            // After five seconds of dissolving, the tree is deactivated rather than destroyed, so
            // the same reference still answers activeSelf.
            run.Do("seconds 5");
            Assert.False(tree.activeSelf);
            Assert.True(DataBasePrefs.HasKey("GameScene1001"));
        }

        [Fact]
        public void Drop_WhatDoesNotFitSpillsIntoASackAboveTheBush_UsingTheSackPicksItUp()
        {
            using var run = InGame(new Vector3(1.2f, 0, 12.9f));
            // 330 is 30 a stack over the inventory's 11 slots, so every slot is full and nothing
            // the bush yields can go in.
            Give(Wood, "Wood", 30 * 11);
            // The stick held two frames and released starts a timed use; 1.5 s gives it time to
            // finish.
            Do(run, Use + "|seconds 1.5");
            Assert.Equal(0, Count(Berries));
            var log = run.Do("dump ItemsLog");
            Assert.Contains("Text \"Berries x2 dropped.\"", log);
            Assert.Contains("Text \"Seeds x1 dropped.\"", log);
            var sack = Object.FindObjectsOfType<DropModule>().Single(x => x.name == "Sack");
            Assert.Equal(new Vector3(1.6f, 1, 13), sack.transform.position); // one unit above the bush
            // The sack is now the closest interactable, so the next Use acts on it and not on the
            // gathered bush.
            Assert.Same(sack.GetComponent<DropInteractable>(), InteractionTrigger.Instance.Closest);

            // Taking 60 wood frees two stacks of 30, one slot each for the berries and the seeds.
            ItemStorageManager.Discard(ItemStorageManager.Instance.inventoryStorage.FilteredRecord(x => x.Id == Wood), 60);
            Do(run, Use + "|seconds 1.5");
            Assert.Equal(2, Count(Berries));
            Assert.Equal(1, Count(Seeds));
            Assert.Contains("Text \"Berries x2\"", run.Do("dump ItemsLog"));
        }

        [Fact]
        public void Respawn_AGatheredBushStaysAwayUntilItsTimeAndComesBackAfterIt()
        {
            using var run = InGame(new Vector3(1.2f, 0, 12.9f));
            Do(run, Use + "|seconds 1.5");
            Assert.Equal(2, Count(Berries));
            // The value under this key is the time the bush comes back, written as a DateTime
            // string.
            var due = System.DateTime.Parse(DataBasePrefs.GetKey<string>("GameScene1003"));

            run.Restart();
            // Standing at (10, 0, 10) keeps every interactable out of reach, so this start only
            // shows what it loaded.
            InGame(new Vector3(10, 0, 10), run);
            Assert.Null(GameObject.Find("Environment").transform.Find("Bush"));
            Assert.True(Find("Bush (1)").activeSelf);

            while (System.DateTime.Now <= due) System.Threading.Thread.Sleep(100);
            run.Restart();
            InGame(new Vector3(10, 0, 10), run);
            Assert.True(Find("Bush").activeSelf);
            // The key is removed once the bush is back, so a later start does not hide it again.
            Assert.False(DataBasePrefs.HasKey("GameScene1003"));
        }

        [Fact]
        public void Use_TheNearestInReachIsChosen_EStartsATimedUseWithItsProgressRing()
        {
            // At x = 0.9 both bushes are in reach and the nearer is chosen; moved to 1.5, the
            // other becomes nearer.
            using var run = InGame(new Vector3(0.9f, 0, 12.9f));
            Assert.Equal("Bush (1)", InteractionTrigger.Instance.Closest.name); // 0.6 away, the other bush 0.7
            PlayerObject.Instance.transform.position = new Vector3(1.5f, 0, 12.9f);
            run.Do("frames 2");
            Assert.Equal("Bush", InteractionTrigger.Instance.Closest.name);

            // E held for one frame starts the same timed use as the stick. At 0.5 s the ring is
            // about half full, and 0.6 s more, 1.1 s in all, finishes the use.
            run.Do("key E down", "frames 1", "key E up", "seconds 0.5");
            var ring = GameObject.Find("UseProgress").GetComponent<Image>();
            Assert.True(ring.enabled);
            Assert.InRange(ring.fillAmount, 0.4f, 0.6f);
            Assert.Equal(0, Count(Berries));
            run.Do("seconds 0.6");
            Assert.Equal(2, Count(Berries));

            PlayerObject.Instance.transform.position = new Vector3(2.5f, 0, 12.9f); // out of reach of both
            run.Do("frames 2");
            Assert.Null(InteractionTrigger.Instance.Closest);
        }

        [Fact]
        public void Farm_RadialMenuOffersPlant_ASeedGivenGrowsAnHour_ThenTheCropIsGathered()
        {
            using var run = InGame(new Vector3(-7, 0, 12.9f));
            Give(Seeds, "Seeds", 2);
            // Here the stick held opens the radial menu instead of starting a timed use; letting
            // it go chooses the option shown, Plant.
            run.Do("axis \"Use X Axis\" 1", "frames 2");
            Assert.Contains("UseOptionText \"Plant\"", run.Do("dump SmartUseMenu"));
            run.Do("axis \"Use X Axis\" 0", "seconds 0.5");
            // Dropping an inventory slot onto the plot's receiver slot plants one seed: the 2
            // given become 1.
            run.Do("call ItemTransfer ItemTransferUIController HandleDrop InventorySlot ReciverSlot", "frames 2");
            Assert.Equal(1, Count(Seeds));
            // The countdown starts just under an hour, so "00:59:5" matches its first seconds.
            Assert.Contains("Text \"00:59:5", run.Do("dump FarmPlot"));
            run.Do("call ItemTransfer ItemTransferUIController HandleDrop InventorySlot ReciverSlot");
            Assert.Equal(1, Count(Seeds)); // growing: it takes no more
            // Disabled and enabled again, the plot goes on growing: an hour later it has ripened.
            var plot = GameObject.Find("FarmPlot");
            plot.SetActive(false);
            plot.SetActive(true);
            // Moving the in-memory grow time into the past skips the hour; two frames then show
            // the ripe text.
            plot.GetComponent<Game.Interaction.GameInteractables.FarmModule>()._growTime = System.DateTime.Now.AddSeconds(-1);
            Assert.Contains("Text \"Grown!\"", run.Do("frames 2", "dump FarmPlot"));

            // A new start reads the grow time from this key, so setting it in the past and
            // restarting checks the saved path, not the in-memory one.
            DataBasePrefs.WriteKey("FARMING_TIME2001", System.DateTime.Now.AddSeconds(-1).ToString()); // an hour later
            run.Restart();
            InGame(new Vector3(-7, 0, 12.9f), run);
            Assert.Contains("Text \"Grown!\"", run.Do("dump FarmPlot"));
            run.Do("axis \"Use X Axis\" 1", "frames 2");
            Assert.Contains("UseOptionText \"Gather Loot\"", run.Do("dump SmartUseMenu"));
            run.Do("axis \"Use X Axis\" 0", "seconds 1.5");
            // One seed planted gives 3 carrots and 2 seeds back: the 1 left plus 2 makes 3.
            Assert.Equal(3, Count(Carrot));
            Assert.Equal(3, Count(Seeds));
            Assert.False(DataBasePrefs.HasKey("FARMING_TIME2001"));
        }

        [Fact]
        public void Sleep_FadesOut_SetsTheRespawnPoint_PassesTheNightAsFarAsHungerAllows_FadesBack()
        {
            // At x = -11 the bed is what the use reaches; the spring test starts here as well.
            using var run = InGame(new Vector3(-11, 0, 12.9f));
            var hunger = PlayerObject.Instance.Metrics.Hunger;
            var clock = DayCycleManager.Instance.DayCycle;
            hunger.CurrentValue = 50; // 60 ticks of hunger left, of the quarter day (360) that a sleep asks for
            float before = clock.CurrentValue;
            Do(run, Use + "|seconds 0.5");
            Assert.True(GameObject.Find("Fade").activeSelf);
            run.Do("seconds 1");
            // The respawn point is saved as the player's position printed with three decimals.
            Assert.Equal(PlayerObject.Instance.transform.position.ToString("F3"), DataBasePrefs.GetKey<string>("SPAWN_KEY"));
            Assert.InRange(clock.CurrentValue - before, 60, 63); // and 1.5 s of the day's own course
            // The sleep ends when hunger runs out, so it stops at 0 short of the full quarter day.
            Assert.Equal(0, hunger.CurrentValue);
            run.Do("seconds 1.5");
            // GameObject.Find finds only active objects, so null means the fade is no longer
            // shown.
            Assert.Null(GameObject.Find("Fade"));
        }

        [Fact]
        public void Effect_WalkingIntoTheSpringHealsOverItsDuration()
        {
            using var run = InGame(new Vector3(-11, 0, 12.9f));
            var health = PlayerObject.Instance.DamageReciever.Health;
            health.CurrentValue = 100;
            // Moving the player into the spring starts its healing effect.
            PlayerObject.Instance.transform.position = new Vector3(-15, 0, 13);
            run.Do("seconds 1.5");
            Assert.InRange(health.CurrentValue, 130, 131.5); // half of 60 over 3 s, and the player's own regen (0.3 a second)
            run.Do("seconds 2");
            // At 3.5 s the effect's full 60 is in: 100 + 60, plus about a point of regen.
            Assert.InRange(health.CurrentValue, 160, 162);
            // The effect leaves the manager's list once its duration is over.
            Assert.Empty(SciptableObjects.PowerupEffects.GameEffectsManager.Instance.Effects);
        }
    }
}
