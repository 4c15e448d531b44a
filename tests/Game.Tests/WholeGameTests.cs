using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Game.BuildSystem.Matrix;
using Game.DataBase;
using Game.Player;
using HelperSystem.Actions.Tutorial;
using Xunit;

namespace Game.Tests
{
    public class WholeGameTests
    {
        /// <summary>The README's example of the start: the first run's commands and the new start's, comments left out.</summary>
        static string[][] Example()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "README.md"))) dir = dir.Parent;
            var readme = File.ReadAllText(Path.Combine(dir.FullName, "README.md"));
            var section = readme.Substring(readme.IndexOf("### Example: the whole game from the start", StringComparison.Ordinal));
            return section.Split("```").Where((_, i) => i % 2 == 1).Take(2)
                .Select(block => block.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")).ToArray())
                .ToArray();
        }

        /// <summary>Each command's output, in order.</summary>
        static string[] Play(GameRun run, string[] commands) => commands.Select(c => run.Do(c)).ToArray();

        /// <summary>The outputs of every occurrence of one command.</summary>
        static string[] Of(string[] commands, string[] outputs, string command) =>
            commands.Select((c, i) => (c, i)).Where(x => x.c == command).Select(x => outputs[x.i]).ToArray();

        static string[] Events(int from) => DevToDev.Analytics.Events.Skip(from).Select(e => e.ToString()).ToArray();

        [Fact]
        public void Example_PlaysTheWholeGameFromTheStart_AndTheNewStartFindsItAllAgain()
        {
            var example = Example();
            var (first, again) = (example[0], example[1]);
            using var run = new GameRun();
            ActionTutorialPhase3._isUseClicked = false; // static: cleared as a new process has it
            int events = DevToDev.Analytics.Events.Count;
            var outputs = Play(run, first);
            var log = Events(events);

            Assert.Equal(2, Regex.Matches(Of(first, outputs, "dump ItemsLog").Single(), "Text \"Wood x3\"").Count);
            Assert.Contains("Game {EnvironmentDestroy=Tree}", log);
            Assert.DoesNotContain("Tree", Of(first, outputs, "dump Environment").Single());
            // Both quest rewards (50 and 10), then the starter pack's 50.
            Assert.Equal(new[] { "GOLD 50", "GOLD 60", "GOLD 10" }, Of(first, outputs, "dump ShopHud/GoldText").Select(o => o.Split('"')[1]));
            Assert.Contains(log, e => e.StartsWith("InAppPurchase {purchaseId=StarterPack"));
            var foundation = Of(first, outputs, "call WoodenFoundation Transform get_position").Single();
            Assert.Contains("Builded {WoodenFoundation=}", log);
            Assert.Contains("Map {TravelFinished=Islet}", log);
            Assert.Equal("(420.6, 1.0, 122.6)", Of(first, outputs, "call Player(Clone) Transform get_position").Single().Trim());
            Assert.Contains("TakeButton", Of(first, outputs, "dump CraftPanel").Single());
            Assert.Contains("Craft {Finished=Torch}", log);
            var inventory = Of(first, outputs, "dump InventoryGrid").Single();
            Assert.Contains("Text \"24\"\n    Icon\n    Name \"Wood\"", inventory.Replace("\r", ""));
            Assert.Contains("Screen {Pause=Exit}", log);
            Assert.True(GameRun.Loaded("MenuScene"));

            run.Restart();
            events = DevToDev.Analytics.Events.Count;
            outputs = Play(run, again);
            Assert.False(GameRun.Loaded("NewGameCutscene"));
            Assert.Equal("GoldText \"GOLD 10\"", Of(again, outputs, "dump ShopHud/GoldText").Single().Trim());
            Assert.Matches(@"^\(420\.6, [\d.]+, 122\.6\)$", Of(again, outputs, "call Player(Clone) Transform get_position").Single().Trim());
            Assert.Equal(foundation, Of(again, outputs, "call WoodenFoundation Transform get_position").Single());
            Assert.Equal("WoodenFoundation", DataBaseManager.GameDataBase.Table<MatrixData>().Single().ObjectId);
            Assert.DoesNotContain("Tree", Of(again, outputs, "dump Environment").Single());
            Assert.Equal(inventory, Of(again, outputs, "dump InventoryGrid").Single());
            Assert.Contains("Player {Equip=Torch}", Events(events));
            Assert.Equal("Torch", PlayerObject.Instance.Attack.EquipedWeapon.Name);
            var quests = Of(again, outputs, "dump QuestList").Single();
            Assert.Matches("RewardApplied\"\\s+Title \"Look around\"", quests);
            Assert.Matches("RewardApplied\"\\s+Title \"Gather wood\"", quests);
        }
    }
}
