/*
 * Plays the README's whole-game example in two separate host processes on one temporary data
 * folder, checking command outputs and the analytics lines of the log. Example finds the README by
 * walking up from the test binaries' folder and takes the first two fenced blocks after the
 * section heading. Play starts Host.dll with GAME_DATA_DIR set, writes every command, closes input
 * and cuts the output into one entry per command at each "> " line. The second start must find the
 * first start's gold, position, building, cleared tree, inventory and quests again.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Diagnostics;
using SQLite;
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
            // If the heading is absent, IndexOf returns -1 and Substring throws.
            var section = readme.Substring(readme.IndexOf("### Example: the whole game from the start", StringComparison.Ordinal));
            // Splitting on the fences puts the text outside them at even indices and the block
            // contents at odd ones. Take(2) keeps the first two blocks. Lines are trimmed, and
            // blank lines and # comment lines are dropped.
            return section.Split("```").Where((_, i) => i % 2 == 1).Take(2)
                .Select(block => block.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")).ToArray())
                .ToArray();
        }

        /// <summary>One start of the host, as the README runs it, on the data folder: each command's output, in order,
        /// and the analytics events of the log. A process of its own, so nothing of the other tests' runs is left in it.</summary>
        static (string[] outputs, string[] events) Play(string dataDir, string[] commands)
        {
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
                { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
            start.Environment["GAME_DATA_DIR"] = dataDir;
            using var host = Process.Start(start);
            // Reading starts before any command is written, so the host cannot stall on a full
            // output pipe while the test is still writing.
            var read = host.StandardOutput.ReadToEndAsync();
            foreach (var command in commands) host.StandardInput.WriteLine(command);
            // Closing input marks the end of the commands. read.Result only completes once the
            // host closes its output.
            host.StandardInput.Close();
            var lines = read.Result.Replace("\r", "").Split('\n');
            host.WaitForExit();
            var outputs = new List<string>();
            // A line starting with "> " opens a new entry, and the lines after it are added to
            // that entry. Text before the first such line is dropped. Of indexes outputs by
            // command position, so the host must print exactly one "> " line per command.
            foreach (var line in lines)
                if (line.StartsWith("> ")) outputs.Add("");
                else if (outputs.Count > 0) outputs[^1] += line + "\n";
            // Substring(11) removes the log prefix, which is 11 characters long.
            return (outputs.ToArray(), lines.Where(l => l.StartsWith("[DevToDev] ")).Select(l => l.Substring(11)).ToArray());
        }

        /// <summary>The outputs of every occurrence of one command.</summary>
        static string[] Of(string[] commands, string[] outputs, string command) =>
            commands.Select((c, i) => (c, i)).Where(x => x.c == command).Select(x => outputs[x.i]).ToArray();

        [Fact]
        public void Example_PlaysTheWholeGameFromTheStart_AndTheNewStartFindsItAllAgain()
        {
            var example = Example();
            var (first, again) = (example[0], example[1]);
            // A new folder for each run, so no earlier save can be found.
            var data = Path.Combine(Path.GetTempPath(), "game-example-" + Guid.NewGuid().ToString("N"));
            var (outputs, log) = Play(data, first);

            // The items log must show two "Wood x3" entries.
            Assert.Equal(2, Regex.Matches(Of(first, outputs, "dump ItemsLog").Single(), "Text \"Wood x3\"").Count);
            Assert.Contains("Game {EnvironmentDestroy=Tree}", log);
            Assert.DoesNotContain("Tree", Of(first, outputs, "dump Environment").Single());
            // Both quest rewards (50 and 10), then the starter pack's 50.
            Assert.Equal(new[] { "GOLD 50", "GOLD 60", "GOLD 10" }, Of(first, outputs, "dump ShopHud/GoldText").Select(o => o.Split('"')[1]));
            Assert.Contains(log, e => e.StartsWith("InAppPurchase {purchaseId=StarterPack"));
            // The foundation's position is kept so that the second start can be compared with it.
            var foundation = Of(first, outputs, "call WoodenFoundation Transform get_position").Single();
            Assert.Contains("Builded {WoodenFoundation=}", log);
            // Taming: two bolts leave the boar tamable, the table's feed given through the use menu's Tame tames it.
            Assert.Equal("20/100", Of(first, outputs, "call Boar DamageReciever get_Health").Single().Trim());
            Assert.Contains("Craft {Finished=AnimalFeed}", log);
            Assert.Contains("UseOptionText \"Tame\"", Of(first, outputs, "dump SmartUseMenu").Single());
            Assert.Contains("Game {AnimalTamed=Boar}", log);
            Assert.Equal("True", Of(first, outputs, "call Boar SmartAITame get_IsTamed").Single().Trim());
            Assert.Contains("Map {TravelFinished=Islet}", log);
            // The exact position after the trip to the islet.
            Assert.Equal("(420.6, 1.0, 122.6)", Of(first, outputs, "call Player(Clone) Transform get_position").Single().Trim());
            Assert.Contains("TakeButton", Of(first, outputs, "dump CraftPanel").Single());
            Assert.Contains("Craft {Finished=Torch}", log);
            var inventory = Of(first, outputs, "dump InventoryGrid").Single();
            Assert.Contains("Text \"24\"\n    Icon\n    Name \"Wood\"", inventory.Replace("\r", ""));
            Assert.Contains("Screen {Pause=Exit}", log);

            (outputs, log) = Play(data, again);
            // No NewGameCutscene events are logged, so the opening is not played again.
            Assert.DoesNotContain(log, e => e.Contains("NewGameCutscene"));
            Assert.Equal("GoldText \"GOLD 10\"", Of(again, outputs, "dump ShopHud/GoldText").Single().Trim());
            // Only x and z must match exactly; the height may differ after loading.
            Assert.Matches(@"^\(420\.6, [\d.]+, 122\.6\)$", Of(again, outputs, "call Player(Clone) Transform get_position").Single().Trim());
            Assert.Equal(foundation, Of(again, outputs, "call WoodenFoundation Transform get_position").Single());
            Assert.DoesNotContain("Tree", Of(again, outputs, "dump Environment").Single());
            Assert.Equal(inventory, Of(again, outputs, "dump InventoryGrid").Single());
            Assert.Contains("Player {Equip=Torch}", log);
            // The slot 1 database file name starts with 1 and ends in .db, and Single requires
            // exactly one such file.
            using (var slot = new SQLiteConnection(Directory.GetFiles(data, "1*.db").Single()))
            {
                Assert.Equal("WoodenFoundation", slot.ExecuteScalar<string>("SELECT ObjectId FROM MatrixData"));
                Assert.Equal("Boar", slot.ExecuteScalar<string>("SELECT PrefabName FROM TamedAnimalState"));
            }
            // The folder is deleted before the quest asserts, which use outputs already read.
            Directory.Delete(data, true);
            var quests = Of(again, outputs, "dump QuestList").Single();
            // In the quest dump, each quest's RewardApplied state comes just before its title.
            Assert.Matches("RewardApplied\"\\s+Title \"Look around\"", quests);
            Assert.Matches("RewardApplied\"\\s+Title \"Gather wood\"", quests);
        }
    }
}
