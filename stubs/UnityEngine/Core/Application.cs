// Stand-in for Unity's UnityEngine.Application: data paths on this machine, the scene registry, quit.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Paths come from the host binary's folder or GAME_DATA_DIR, and isPlaying, installMode,
    /// identifier and productName are fixed values rather than Unity's player settings.
    /// </summary>
    public enum ApplicationInstallMode { Unknown, Store, DeveloperBuild, Adhoc, Enterprise, Editor }

    public static class Application
    {
        static string Base => AppContext.BaseDirectory.TrimEnd('/', '\\');

        /// <summary>$GAME_DATA_DIR when set, else a Data folder beside the host's binary.</summary>
        public static string persistentDataPath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Base, "Data");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        public static string dataPath => Base;
        public static string streamingAssetsPath => Path.Combine(Base, "StreamingAssets");
        public static bool isPlaying => true;
        public static ApplicationInstallMode installMode => ApplicationInstallMode.Unknown;
        public static string identifier => "com.brilavioltd.survival.clans";
        public static string productName => "Game";

        public static bool CanStreamedLevelBeLoaded(string levelName) => SceneManagement.SceneManager.IsRegistered(levelName);
    }
}
