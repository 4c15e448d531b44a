/*
 * The quest tests load GameScene with the cutscene marked done, then drive the quest system
 * through reported menu events, UI clicks, drop modules and direct event-aggregator calls. Quest
 * states are read back from QuestGameManager and QuestTracker, which are searched for each time
 * they are used, so after a Restart they point at the new scene's objects. Context picks a scene's
 * Zenject container to resolve bound services such as ObserverFactory and EventAggregator. Quests
 * 1, 2, 5, 6 and 7 come from the loaded configurations, and the tests depend on the triggers,
 * conditions and rewards they assert.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Character;
using Game.Character.PersonEquip;
using Game.Cutscene.Cutscene.Custom;
using Game.DataBase.Classes;
using Game.Interaction.GameInteractables;
using Game.Inventory;
using Game.Tips;
using Game.UI;
using Patterns.Portable.Singletons;
using Systems.QuestSystem;
using Systems.QuestSystem.Configurations;
using Systems.QuestSystem.Data;
using Systems.QuestSystem.Events;
using Systems.QuestSystem.Observers;
using Systems.QuestSystem.UI;
using Systems.Wallet;
using UnityEngine;
using Zenject;
using Xunit;

namespace Game.Tests
{
    public class QuestTests
    {
        /// <summary>
        /// Unlike the player tests' Play, no input toggles are reset and no player is returned; the
        /// save test also uses it for a second, fresh run.
        /// </summary>
        static GameRun Play()
        {
            var run = new GameRun();
            run.ToMenu();
            NewGameCutscene.IsDone = true;
            run.Do("call SceneLoader SceneLoader LoadSceneAsync GameScene Single", "seconds 2");
            return run;
        }

        static QuestGameManager Manager => Object.FindObjectOfType<QuestGameManager>();
        static QuestTracker Tracker => Object.FindObjectOfType<QuestTracker>();
        /// <summary>
        /// Single throws unless exactly one SceneContext belongs to the named scene.
        /// </summary>
        static DiContainer Context(string scene) => Object.FindObjectsOfType<SceneContext>().Single(c => c.gameObject.scene.name == scene).Container;
        /// <summary>
        /// Returns null when the quest is not among the active ones, which the reward tests use to
        /// see that a quest has been removed.
        /// </summary>
        static QuestUnit Active(int id) => Manager.ActiveQuests.FirstOrDefault(q => q.ID == id);

        /// <summary>
        /// A menu opening is reported as a UI event with the menu's name, followed by one frame so
        /// that observers react before the assertions.
        /// </summary>
        static string Menu(GameRun run, string name) => run.Do($"call QuestEvents QuestUIReporter ReportUIEvent {name}", "frames 1");

        /// <summary>Loot as the game hands it out: a drop module rolls its items into the inventory.</summary>
        static void Drop(string name, int count)
        {
            var drop = new GameObject("Drop").AddComponent<DropModule>();
            drop.InitializeSourceDrop(new[] { new SourceDrop { DropName = name, Count = count, DropChance = "1" } });
            drop.AddDrop();
        }

        [Fact]
        public void Wiring_InstallersBindTheQuestSystemLoadItsConfigsAndThePanelScene()
        {
            using var run = Play();
            Assert.True(GameRun.Loaded("QuestPanel"));
            var data = Object.FindObjectOfType<QuestDataController>();
            // Seven quest configurations and five quest givers are loaded, and quest 1's first
            // condition is an OpenMenu action.
            Assert.Equal(7, data.Configuration.Count);
            Assert.Equal(5, data.QuestGivers.Count);
            Assert.Equal(ActionType.OpenMenu, Tracker.GetQuest(1).Conditions[0].QuestAction);
            bool loaded = false;
            data.OnConfigsLoaded += () => loaded = true;
            // The assert follows Load directly, so OnConfigsLoaded must be raised before Load
            // returns.
            data.Load();
            Assert.True(loaded);
            // The panel's context reaches GameScene's bindings.
            Assert.Same(Manager, Context("QuestPanel").Resolve<QuestGameManager>());
        }

        [Fact]
        public void Give_AnEventMatchingAllTriggersGivesTheQuestAndNotifiesNew()
        {
            using var run = Play();
            Assert.Empty(Manager.ActiveQuests);
            // Opening the inventory is the trigger that gives quest 1, in the New state, with a
            // "New" tip and the NewInfo marker shown.
            run.Do("click InventoryButton", "frames 1");
            Assert.Equal(QuestState.New, Active(1).State);
            Assert.Contains("TipText \"New\"", run.Do("dump Tips"));
            Assert.True(GameObject.Find("NewInfo").GetComponent<UnityEngine.UI.Image>().enabled);
        }

        [Fact]
        public void Track_EveryConditionGetsItsObserverAndTheQuestCompletesInTheList()
        {
            using var run = Play();
            var factory = Context("GameScene").Resolve<ObserverFactory>();
            // Every ActionType value is tried with the same count and level data, so a new action
            // without an observer fails here.
            foreach (ActionType action in System.Enum.GetValues(typeof(ActionType)))
            {
                var condition = new QuestCondition { QuestAction = action, ObjectIDs = new List<int> { 10000001 }, AdditionalData = new Dictionary<string, string> { { "Count", "1" }, { "Level", "1" } } };
                Assert.NotNull(factory.GetObserver(condition, new QuestUnit { Conditions = { condition } }, "Test" + action));
            }

            // The Inventory event gives quest 1 and the Craft event completes it, marked Complete
            // in the list with progress 1.
            Menu(run, "Inventory");
            run.Do("click QuestButton", "frames 1");
            Assert.Contains("StateNew \"New\"", run.Do("dump QuestList"));
            Menu(run, "Craft");
            Assert.Equal(QuestState.Complete, Active(1).State);
            var list = run.Do("dump QuestList");
            Assert.Contains("StateComplete \"Complete\"", list);
            Assert.Contains("Title \"Look around\"", list);
            Assert.Contains("Progress [1]", list);
            Assert.Contains(TipsManager.Instance._tips, tip => tip.Message == "Complete");
        }

        [Fact]
        public void Reward_CoinsAndFollowUpQuestFromTheButton_ThenExpAndItems_AndANonRepeatableIsNotGivenAgain()
        {
            using var run = Play();
            Menu(run, "Inventory");
            Menu(run, "Craft");
            int gold = Wallet.GetCurrency("GOLD");
            // Quest 1's reward is 50 gold, then the quest leaves the active list, is kept as
            // complete and gives quest 2 as New.
            run.Do("click QuestButton", "frames 1", "click RewardButton", "frames 1");
            Assert.Equal(gold + 50, Wallet.GetCurrency("GOLD"));
            Assert.Null(Active(1));
            Assert.True(Tracker.IsComplete(1));
            Assert.Equal(QuestState.New, Active(2).State);
            // A second Inventory event does not give quest 1 again, since it is not repeatable.
            Menu(run, "Inventory");
            Assert.Null(Active(1));

            // Three wood complete quest 2, whose reward adds 100 experience and 10 more gold, 60
            // in total.
            Drop("Wood", 3);
            Assert.Equal(QuestState.Complete, Active(2).State);
            float experience = PlayerLevelManager.Instance.Experience;
            run.Do("click RewardButton", "frames 1");
            Assert.Equal(experience + 100, PlayerLevelManager.Instance.Experience);
            Assert.Equal(gold + 60, Wallet.GetCurrency("GOLD"));

            // Closed: the details panel needs the item's sprite, which the placeholder atlas lacks.
            run.Do("click CloseButton");
            // Quest 6 is added, completed and rewarded directly, and must put two of item 14010002
            // into the inventory.
            var quest = Tracker.GetQuest(6);
            Manager.AddQuest(quest);
            Manager.CompleteQuest(quest);
            Assert.True(Manager.ApplyReward(quest));
            Assert.Equal(2, ItemStorageManager.Instance.inventoryStorage.FilteredRecords(r => r.Id == 14010002).Sum(r => r.Count));
        }

        [Fact]
        public void Reward_ATapOnTheSwitchedOffButtonOfANewQuestLeavesIt()
        {
            using var run = Play();
            Menu(run, "Inventory");
            // Quest 1 is still New here, and the tap on its switched-off reward button changes
            // nothing.
            run.Do("click QuestButton", "frames 1", "click RewardButton", "frames 1");
            Assert.Equal(QuestState.New, Active(1).State);
        }

        [Fact]
        public void Repeatable_QuestIsGivenAgainFreshAfterItsReward()
        {
            using var run = Play();
            Drop("Apple", 1);
            var apple = ItemStorageManager.Instance.inventoryStorage.FilteredRecords(r => r.Id == 13000001).First();
            // Using the apple from the context menu completes quest 5.
            Object.FindObjectOfType<ContextMenuUIController>().Use(apple);
            Assert.Equal(QuestState.Complete, Active(5).State);
            var info = GameObject.Find("QuestCanvas").GetComponentInChildren<QuestUIInfo>(true);
            info.ShowInfo(Active(5));
            info.BtnApplyReward();
            Assert.Null(Active(5));

            // After a frame, the next apple drop gives quest 5 again from zero, at 0/1.
            run.Do("frames 1");
            Drop("Apple", 1);
            Assert.Equal(QuestState.New, Active(5).State);
            Assert.Equal("0/1", Active(5).Conditions[0].GetProgress());
        }

        [Fact]
        public void HasItem_ProgressIsTheHeldCount_SoAnotherFiberDoesNotCountTheHeldOnesAgain()
        {
            using var run = Play();
            Drop("Fiber", 2);
            Drop("Fiber", 1);
            // If each drop added the held count, 2 then 3 would reach 5/5 and complete the quest;
            // it must stay in progress at 3/5.
            Assert.Equal(QuestState.InProgress, Active(7).State);
            Assert.Equal("3/5", Active(7).Conditions[0].GetProgress());
        }

        [Fact]
        public void Sleep_TheSleepingPlaceUsedCompletesASleepQuest()
        {
            using var run = Play();
            // The Sleep condition has empty id and data lists, and quest 99 is made only for this
            // test.
            var condition = new QuestCondition { QuestAction = ActionType.Sleep, ObjectIDs = new List<int>(), AdditionalData = new Dictionary<string, string>() };
            Manager.AddQuest(new QuestUnit { ID = 99, Conditions = { condition } });
            run.Do("call SleepingBag SleepingPlaceInteractable Use", "frames 1");
            Assert.Equal(QuestState.Complete, Active(99).State);
        }

        [Fact]
        public void Giver_WithATriggerThatMustNotHaveHappenedGivesNothingOnceItHas()
        {
            using var run = Play();
            var aggregator = Context("GameScene").Resolve<EventAggregator>();
            // Once PlaceItem for 14010002 has been reported, the CompleteCraft event no longer
            // gives quest 6.
            aggregator.ReportEvent("PlaceItem", "14010002");
            aggregator.ReportEvent("CompleteCraft14010001", "1");
            Assert.Null(Active(6));
        }

        [Fact]
        public void SaveAndLoad_KeepQuestsStatesProgressAndEvents_ANewGameStartsEmpty()
        {
            using var run = Play();
            Menu(run, "Inventory");
            Menu(run, "Craft");
            run.Do("click QuestButton", "frames 1", "click RewardButton", "frames 1");
            // Quest 1 is rewarded and quest 2 holds 2 of its 3 wood when the save is made.
            Drop("Wood", 2);
            run.Do("call SaveController SaveController SaveAll 1");

            run.Restart();
            run.ToMenu();
            run.Do("call SceneLoader SceneLoader LoadSceneAsync GameScene Single", "seconds 2", "click QuestButton", "frames 1");
            Assert.Null(Active(1));
            Assert.True(Tracker.IsComplete(1));
            Assert.Equal(QuestState.InProgress, Active(2).State);
            var list = run.Do("dump QuestList");
            Assert.Contains("Title \"Gather wood\"", list);
            // The list shows progress 2/3 rounded to 0.67, and the info panel shows the count as
            // "2/3".
            Assert.Contains("Progress [0.67]", list);
            Assert.Contains("Count \"2/3\"", run.Do("dump QuestInfo"));
            // The received-events record survives the reload, so OpenMenuCraft is still known.
            Assert.True(Context("GameScene").Resolve<EventAggregator>().IsEventRecived("OpenMenuCraft"));
            // The third wood finishes the restored progress of 2/3.
            Drop("Wood", 1);
            Assert.Equal(QuestState.Complete, Active(2).State);

            // A separate new run starts with no active quests and quest 1 not marked complete.
            using var fresh = Play();
            Assert.Empty(Manager.ActiveQuests);
            Assert.False(Tracker.IsComplete(1));
        }
    }
}
