// The start: registers the scenes, loads the boot scene and runs the frame loop from typed commands.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public static class Program
    {
        public const string BootScene = "Boot";

        /// <summary>Registers every scene and prefab and loads the boot scene, as the player does at launch.</summary>
        public static void Boot()
        {
            Scenes.RegisterAll();
            SceneManager.LoadScene(BootScene);
            Engine.Frame();
        }

        public static int Main(string[] args)
        {
            Boot();
            Commands.Run(Console.In, Console.Out);
            if (!Engine.QuitRequested) Engine.Quit();
            return 0;
        }
    }
}
