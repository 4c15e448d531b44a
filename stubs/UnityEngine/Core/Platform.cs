// Stand-in for Unity's UnityEngine.Screen and SystemInfo: a fixed landscape phone screen and this machine's name.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public static class SystemInfo
    {
        public static string deviceName => System.Environment.MachineName;
        public static string deviceModel => "Stand-in device";
        public static int systemMemorySize => (int)(System.GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
    }
}
