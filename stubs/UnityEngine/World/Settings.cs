// Stand-in for Unity's RenderSettings, QualitySettings, Gizmos and ScreenCapture: settings are stored, and
// nothing is drawn or captured (there is no screen).
namespace UnityEngine
{
    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static float fogDensity { get; set; } = 0.01f;
        public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
    }

    public static class QualitySettings
    {
        static int _level;

        /// <summary>The project's quality level names (Unity's default six unless the host sets others).</summary>
        public static string[] names { get; set; } = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };

        public static int GetQualityLevel() => _level;

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
        {
            if (names.Length == 0) return;
            _level = Mathf.Clamp(index, 0, names.Length - 1);
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public static class ScreenCapture
    {
        /// <summary>There is no rendered screen here, so no file is written.</summary>
        public static void CaptureScreenshot(string filename, int superSize = 1) { }
    }
}
