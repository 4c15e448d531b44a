// Stand-in for Unity's UnityEngine.Screen and SystemInfo: a fixed landscape phone screen and this machine's name.
namespace UnityEngine
{
    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static float dpi => 320f;
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; fullScreen = fullscreen; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class SystemInfo
    {
        public static string deviceName => System.Environment.MachineName;
        public static string deviceModel => "Stand-in device";
        public static string deviceUniqueIdentifier => System.Environment.MachineName;
        public static string operatingSystem => System.Runtime.InteropServices.RuntimeInformation.OSDescription;
        public static int systemMemorySize => (int)(System.GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
        public static int processorCount => System.Environment.ProcessorCount;
    }
}
