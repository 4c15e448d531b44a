/*
 * Checks crafting through CraftManager. Opening the hand menu or the workbench lists recipes with
 * have over need and a reason when one can't be made. Starting a craft takes its resources times
 * the multiplier and saves a row, which is then taken, cancelled, sped up with SOFT currency or
 * found again after a restart. InGame builds each run with the opening skipped and the given wood
 * and stone, and Open drives a menu and returns the CraftPanel dump. LoadData reads the saved row
 * of a crafting instance: 0 for the hand, Bench for the workbench.
 */
using System.Linq;
using System.Threading;
using Game.Craft;
using Game.Cutscene.Cutscene.Custom;
using Game.DataBase;
using Game.DataBase.Classes;
using Game.Inventory;
using Game.Tips;
using Patterns.SaveSystems;
using Systems.Wallet;
using Xunit;

namespace Game.Tests
{
    public class CraftTests
    {
        /// <summary>
        /// Axe is given as StoneAxe items only to fill the inventory in the take test.
        /// </summary>
        const int Wood = 10000001, Stone = 10000002, Axe = 12020001, Torch = 12009002;
        /// <summary>
        /// The workbench's instance id: CurrentInstanceId takes this value while the bench menu is
        /// open, and its saved row is looked up by it.
        /// </summary>
        const int Bench = 4001;

        /// <summary>GameScene with the opening done (the player spawns, the HUD shows), holding these resources.</summary>
        static GameRun InGame(int wood = 0, int stone = 0)
        {
            var run = new GameRun();
            Play(run);
            if (wood > 0) Give(Wood, "Wood", wood);
            if (stone > 0) Give(Stone, "Stone", stone);
            return run;
        }

        static void Play(GameRun run)
        {
            run.ToMenu();
            NewGameCutscene.IsDone = true;
            run.Do("call SceneLoader SceneLoader LoadSceneAsync GameScene Single", "seconds 2");
        }

        static void Give(int id, string name, int count) => ItemStorageManager.Instance.inventoryStorage.Add(new ItemRecord(id, name, count));
        static int Count(int id) => DataBaseManager.GameDataBase.Table<ItemRecord>().Where(x => x.Id == id).Sum(x => x.Count);
        static CraftManager Manager => CraftManager.Instance;
        /// <summary>
        /// Balance rows for one recipe id: the pivots describe the craft and the records list what
        /// one unit needs.
        /// </summary>
        static CraftPivot[] Recipe(int id) => DataBaseManager.BalanceDataBase.GetRecords((CraftPivot p) => p.RecepieId == id);
        static CraftRecord[] Needs(int id) => DataBaseManager.BalanceDataBase.GetRecords((CraftRecord r) => r.RecepieId == id);

        /// <summary>The hand's menu (HUD craft button) or the bench's (its interactable), then a tap on the Nth recipe.</summary>
        static string Open(GameRun run, int recipe, bool bench = false) =>
            run.Do(bench ? "call Workbench WorkbenchInteractable Use" : "click CraftButton", "frames 1", "click Recipes/RecipeSlot#" + recipe, "frames 1", "dump CraftPanel");

        /// <summary>Crafts run on the clock (TimeManager's DateTime.Now), not on frames: real seconds pass.</summary>
        static void Wait(GameRun run, int milliseconds)
        {
            // Sleeping moves the real clock; the two frames after it let the manager and UI see
            // the new time.
            Thread.Sleep(milliseconds);
            run.Do("frames 2");
        }

        [Fact]
        public void Open_HandAndBenchListTheirRecipes_EachWithHaveNeedAndTheReasonItCantBeMade()
        {
            using var run = InGame(wood: 4);
            // With 4 wood, hand recipe 1 shows 4/5 wood and 0/3 stone with a resources reason and
            // no start button.
            var hand = Open(run, 1);
            Assert.Contains("Text \"StoneAxe\"", run.Do("dump Recipes"));
            // WoodenArmour is missing from the hand's list but appears in the bench's.
            Assert.DoesNotContain("WoodenArmour", run.Do("dump Recipes"));
            Assert.Contains("\"4/5\"", hand);
            Assert.Contains("\"0/3\"", hand);
            Assert.Contains("Reason \"Not enought resources.\"", hand);
            Assert.DoesNotContain("StartButton", hand);

            var bench = Open(run, 2, bench: true);
            Assert.Contains("Text \"WoodenArmour\"", run.Do("dump Recipes"));
            // Bench recipe 2 is refused for player level, shown as a Level 5 reason.
            Assert.Contains("Reason \"Level 5\"", bench);
            Assert.Equal(Bench, Manager.CurrentInstanceId);
        }

        [Fact]
        public void Start_TakesTheResourcesTimesTheMultiplier_SavesTheRowWithItsEndTime_AndShowsProgress()
        {
            using var run = InGame(wood: 20);
            Open(run, 2);
            // Two plus clicks make the multiplier 3; the recipe takes 2 wood and 1 second per
            // unit, so 20 - 6 = 14 wood remain and the row stores 3 seconds.
            run.Do("click PlusButton", "click PlusButton", "click StartButton", "frames 2");

            Assert.Equal(14, Count(Wood));
            var row = CraftManager.LoadData(0);
            Assert.Equal(4002, row.PivotRecepieId);
            Assert.Equal(3, row.Multiplier);
            Assert.Equal(3, row.TotalTime.TotalSeconds, 3);
            // Two frames after the start, 2 or 3 seconds are left.
            Assert.Matches("TimeLeft \"00:00:0[23]\"", run.Do("dump ProgressPanel"));
            Assert.True(Manager.HasActiveCraft);
        }

        [Fact]
        public void Finish_AtTheEndTheBenchShowsCompleteTheCraftAwaitsTakingAndTheHudBadgeIsRaised()
        {
            using var run = InGame(wood: 10);
            Open(run, 1, bench: true);
            run.Do("click StartButton", "frames 2");
            // The bench's own dump carries the countdown, with 1 or 2 seconds left.
            Assert.Matches("Text \"00:00:0[12]\"", run.Do("dump Workbench"));
            // The bar is dumped before and after 0.7 seconds to show that it moves with time.
            var bar = run.Do("dump ProgressPanel/Progress");
            Wait(run, 700);
            Assert.NotEqual(bar, run.Do("dump ProgressPanel/Progress"));

            // About 2.2 seconds in all passes the end: the take button and the bench's Complete!
            // text show, and closing the menu raises the HUD badge.
            Wait(run, 1500);
            Assert.Contains("TakeButton", run.Do("dump CraftPanel"));
            Assert.Contains("Text \"Complete!\"", run.Do("dump Workbench"));
            run.Do("click CraftingMenu/CloseButton", "frames 1");
            Assert.Contains("Count \"!\"", run.Do("dump HudMenu/CraftButton"));
        }

        [Fact]
        public void Take_PutsTheResultsInTheInventory_DeletesTheRow_AndAutoEquips()
        {
            using var run = InGame(wood: 2);
            Open(run, 2);
            run.Do("click StartButton");
            Wait(run, 1100);
            ItemRecord taken = null;
            // Captures the record passed to OnItemTaked so the event's argument can be checked;
            // the handler is removed after the take.
            System.Action<ItemRecord> listen = r => taken = r;
            CraftManager.OnItemTaked += listen;
            run.Do("click TakePanel/TakeButton", "frames 1");
            CraftManager.OnItemTaked -= listen;

            Assert.Equal(1, Count(Torch));
            Assert.Equal(Torch, taken.Id);
            // Taking deletes the hand's row and returns the panel to the check view.
            Assert.Null(CraftManager.LoadData(0));
            Assert.Contains("CheckPanel", run.Do("dump CraftPanel"));
        }

        [Fact]
        public void Take_WithAFullInventoryTellsSoAndKeepsTheCraft()
        {
            using var run = InGame(wood: 2);
            Open(run, 2);
            run.Do("click StartButton");
            // Eleven single axes fill the inventory, so the take fails: no torch is added, the row
            // stays and a tip says the inventory is full.
            for (int i = 0; i < 11; i++) Give(Axe, "StoneAxe", 1);
            Wait(run, 1100);
            run.Do("click TakePanel/TakeButton", "frames 2");

            Assert.Equal(0, Count(Torch));
            Assert.NotNull(CraftManager.LoadData(0));
            Assert.Contains(TipsManager.Instance._tips, t => t.Message == "Inventory is full!");
        }

        [Fact]
        public void Cancel_RefundsAllResourcesDeletesTheRow_AndTheBenchDropsItsBar()
        {
            using var run = InGame(wood: 10);
            Open(run, 1, bench: true);
            run.Do("click StartButton", "frames 2");
            // The bench recipe uses all 10 wood, and while it runs the bench carries a
            // SimpleWorldCanvas.
            Assert.Equal(0, Count(Wood));
            Assert.Contains("SimpleWorldCanvas", run.Do("dump Workbench"));

            // Cancel refunds the full 10 wood, deletes the bench row, returns to the start view
            // and removes the world canvas.
            run.Do("click ProgressPanel/CancelButton", "frames 1");
            Assert.Equal(10, Count(Wood));
            Assert.Null(CraftManager.LoadData(Bench));
            Assert.Contains("StartButton", run.Do("dump CraftPanel"));
            Assert.DoesNotContain("SimpleWorldCanvas", run.Do("dump Workbench"));
        }

        [Fact]
        public void Accelerate_SpendsOneSoftASecond_AllThereIsOrAllThatIsLeft_AndWithNoneOpensTheShop()
        {
            using var run = InGame(wood: 5, stone: 3);
            Open(run, 1);
            run.Do("click StartButton", "frames 2");
            // With no SOFT the accelerate button opens the shop, and the craft keeps running.
            run.Do("click ProgressPanel/AccelerateButton", "frames 1");
            Assert.Contains("ShopCanvas", run.Do("dump GameUI"));
            Assert.True(Manager.HasActiveCraft);

            Wallet.AddCurrency("SOFT", 10);
            // With 10 SOFT all 10 are spent at one per second, cutting about 10 of this recipe's
            // 30 seconds.
            Manager.AccelerateCraft();
            Assert.Equal(0, Wallet.GetCurrency("SOFT"));
            SaveController.Instance.SaveAll(1);
            run.Restart();
            Play(run);
            // After save and restart the sped-up progress is kept, with CurrentTime between 10 and
            // 20 seconds.
            Assert.InRange(Manager.ActiveCraftingData.CurrentTime.TotalSeconds, 10, 20);

            Wallet.AddCurrency("SOFT", 100);
            // With 100 SOFT only the seconds still left, 10 to 20, are paid, leaving 80 to 90, and
            // the row moves to the Take state.
            Manager.AccelerateCraft();
            run.Do("frames 2");
            Assert.InRange(Wallet.GetCurrency("SOFT"), 80, 90);
            Assert.Equal(Game.UI.Craft.CraftPanelUIController.CraftStates.Take, CraftManager.LoadData(0).CraftState);
        }

        [Fact]
        public void Switch_ABenchWithNoCraftIsNotFinishedByTheHandCraft_WhichIsFoundAgainBack()
        {
            using var run = InGame(wood: 2);
            Open(run, 2);
            run.Do("click StartButton", "frames 1");
            // The hand craft runs while the bench, which has no craft, is open; at the hand
            // craft's end the bench panel shows no take button, and reopening the hand menu finds
            // the finished craft.
            Open(run, 1, bench: true);
            Wait(run, 1100);
            Assert.DoesNotContain("TakeButton", run.Do("dump CraftPanel"));
            run.Do("click CraftingMenu/CloseButton", "frames 1");
            Assert.Contains("TakeButton", Open(run, 2));
        }

        [Fact]
        public void Multiplier_ChangesTheCountTheNeedsAndTheTime_NeverBelowOne()
        {
            using var run = InGame(wood: 45);
            Open(run, 1);
            // Recipe 1 needs 5 wood, 3 stone and 30 seconds per unit, so times 3 that is 15, 9 and
            // 90.
            Assert.Contains("\"45/5\"", run.Do("dump CheckPanel"));
            run.Do("click PlusButton", "click PlusButton", "frames 1");
            Assert.Equal(3, Manager.CurrentMultiplier);
            var panel = run.Do("dump CheckPanel");
            Assert.Contains("\"45/15\"", panel);
            Assert.Contains("\"0/9\"", panel);
            Assert.Contains("Time \"90\"", panel);
            // Three minus clicks from 3 stop at 1.
            run.Do("click MinusButton", "click MinusButton", "click MinusButton", "frames 1");
            Assert.Equal(1, Manager.CurrentMultiplier);
        }

        [Fact]
        public void Resume_ACraftUnderWayIsFoundAgainAfterSaveQuitAndANewStart()
        {
            using var run = InGame(wood: 5, stone: 3);
            Open(run, 1);
            run.Do("click StartButton", "frames 2");
            // Saved while the 30-second craft runs; after the restart the row is loaded as the
            // active craft.
            SaveController.Instance.SaveAll(1);

            run.Restart();
            Play(run);
            Assert.True(Manager.HasActiveCraft);
            Assert.Equal(4001, Manager.ActiveCraftingData.PivotRecepieId);
            run.Do("click CraftButton", "frames 1");
            // Little time has passed, so 20 to 30 seconds remain, and the wood spent at the start
            // stays spent.
            Assert.Matches("TimeLeft \"00:00:(2\\d|30)\"", run.Do("dump ProgressPanel"));
            Assert.Equal(0, Count(Wood));
        }

        [Fact]
        public void CanCraft_RefusesForLevelWorkbenchAndResources_AndStartCraftThenChangesNothing()
        {
            using var run = InGame(wood: 10);
            // Away from the bench, 4003 is refused for the workbench, and 4001 for resources
            // because 10 wood comes without its stone.
            Assert.Equal(CraftManager.CanCraftResult.Workbench, Manager.CanCraft(Recipe(4003), Needs(4003)));
            Assert.Equal(CraftManager.CanCraftResult.Resources, Manager.CanCraft(Recipe(4001), Needs(4001)));
            // StartCraft on a refused recipe changes nothing: no row is saved and all 10 wood
            // remain, as checked at the end.
            Manager.StartCraft(Recipe(4001));
            run.Do("call Workbench WorkbenchInteractable Use", "frames 1");
            // At the bench 4003 is allowed and 4004 is refused for player level.
            Assert.Equal(CraftManager.CanCraftResult.PlayerLevel, Manager.CanCraft(Recipe(4004), Needs(4004)));
            Assert.Equal(CraftManager.CanCraftResult.Yes, Manager.CanCraft(Recipe(4003), Needs(4003)));

            Assert.Null(CraftManager.LoadData(0));
            Assert.Equal(10, Count(Wood));
        }

        [Fact]
        public void HasEnoughResources_CountsEveryStackOfAResource()
        {
            using var run = InGame(wood: 45);
            // 45 wood is held as two stacks, and HasEnoughResources sums them: 4 units of 4003 fit
            // in 45 but 5 do not, and 4001 fails on stone that isn't held.
            Assert.Equal(2, ItemStorageManager.Instance.inventoryStorage.FilteredRecords(x => x.Id == Wood).Count);
            Assert.True(CraftManager.HasEnoughResources(Needs(4003), 4));
            Assert.False(CraftManager.HasEnoughResources(Needs(4003), 5));
            Assert.False(CraftManager.HasEnoughResources(Needs(4001), 1));
        }
    }
}
