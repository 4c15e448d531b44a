// Stand-in for Unity's UnityEngine.Application: data paths on this machine, the scene registry, quit.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum ApplicationInstallMode { Unknown, Store, DeveloperBuild, Adhoc, Enterprise, Editor }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { English = 10, Russian = 30, Unknown = 42 }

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
        public static string temporaryCachePath => Path.GetTempPath();
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static bool isMobilePlatform => true;
        public static bool isFocused => true;
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static ApplicationInstallMode installMode => ApplicationInstallMode.Unknown;
        public static string identifier => "com.brilavioltd.survival.clans";
        public static string version => "1.0";
        public static string productName => "Game";
        public static string companyName => "Company";
        public static string unityVersion => "stand-in";
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static NetworkReachability internetReachability => NetworkReachability.NotReachable;
        public static int targetFrameRate { get; set; } = 30;
        public static bool runInBackground { get; set; }

        public static bool CanStreamedLevelBeLoaded(string levelName) => SceneManagement.SceneManager.IsRegistered(levelName);
        public static bool CanStreamedLevelBeLoaded(int levelIndex) => levelIndex >= 0 && levelIndex < SceneManagement.SceneManager.sceneCountInBuildSettings;
        public static void OpenURL(string url) => Debug.Log("[Application] OpenURL " + url);
        public static void Quit() => Engine.Quit();
        public static void Quit(int exitCode) => Engine.Quit();
    }
}
