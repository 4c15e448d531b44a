using System;
using System.IO;
using System.Reflection;
using Host;
using Patterns.Portable.Singletons;
using Patterns.SaveSystems;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>A fresh start of the game on the stand-in engine, with its own data folder.</summary>
    public sealed class GameRun : IDisposable
    {
        public readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        public GameRun(bool boot = true)
        {
            Directory.CreateDirectory(DataDir);
            System.Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
            Reset();
            if (boot) Program.Boot();
        }

        /// <summary>What a new process starts with: no objects, no slot, no open slot database.</summary>
        static void Reset()
        {
            Engine.Reset();
            // No slot and no flag yet: the slot's setter is not run, as it reads the slot's database.
            typeof(SaveController).GetField("_globalSaveId", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 99);
            SaveController.DropCache();
            SaveController.IsNewGame = false;
            Patterns.Portable.SQLiteDatabase.DatabasePrefs.DataBasePrefs.PrefsDatabase = null;
            // The player's input flags are static: a new process starts running, with no button held.
            Game.Character.InputData.IsRun = true;
            Game.Character.InputData.IsCrouch = Game.Character.InputData.IsJump = Game.Character.InputData.IsBlock = Game.Character.InputData.IsAttack = false;
            typeof(Game.Character.InputData).GetField("_autoAttack", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            // Nor virtual buttons and axes: an old press's frame number would come round again as a new press.
            foreach (var field in new[] { "_axes", "_buttons" })
                ((System.Collections.IDictionary)typeof(Patterns.Portable.CNControls.Scripts.CnInputSystem.CnInputManager)
                    .GetField(field, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            // Nor does a new process have a fishing state of an earlier start listening for the end of fishing.
            typeof(Game.Fishing.FishingSystem).GetField("OnFishingBreak", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // An auto singleton stops making itself after a quit, which in a real run ends the process.
            foreach (var type in typeof(AutoMonoSingleton<>).Assembly.GetTypes())
                for (var b = type.BaseType; b != null; b = b.BaseType)
                    if (b.IsGenericType && !b.ContainsGenericParameters && b.GetGenericTypeDefinition() == typeof(AutoMonoSingleton<>))
                        b.GetField("_quitting", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        }

        /// <summary>A second launch on the same data folder.</summary>
        public void Restart()
        {
            Reset();
            Program.Boot();
        }

        public string Do(params string[] commands)
        {
            var output = new StringWriter();
            foreach (var command in commands) Commands.Execute(command, output);
            return output.ToString();
        }

        public static bool Loaded(string scene) => SceneManager.GetSceneByName(scene).isLoaded;

        /// <summary>Boot, slot 1, consent: the menu is loaded.</summary>
        public void ToMenu() => Do("frames 3", "call ServerManager ServerManager Initialize 1", "frames 2", "click AgreeButton", "seconds 10");

        public void Dispose()
        {
            Engine.Reset();
            System.Environment.SetEnvironmentVariable("GAME_DATA_DIR", null);
            try { Directory.Delete(DataDir, true); } catch (IOException) { }
        }
    }
}
