// Stand-in for Unity's UnityEngine.Input: keys and mouse buttons set by the host from typed commands.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Minus = 45, Equals = 61,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, LeftShift = 304, LeftControl = 306,
        Mouse0 = 323, Mouse1, Mouse2,
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        static readonly Dictionary<KeyCode, (bool held, int downFrame, int upFrame)> _keys = new Dictionary<KeyCode, (bool, int, int)>();
        static readonly List<Touch> _touches = new List<Touch>();
        static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();

        public static bool simulateMouseWithTouches { get; set; } = true;

        /// <summary>Host side: a key (or mouse button as Mouse0..2) goes down or up; the edge counts in the next frame.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            _keys.TryGetValue(key, out var k);
            int next = Time.frameCount + 1;
            _keys[key] = down ? (true, k.held ? k.downFrame : next, k.upFrame) : (false, k.downFrame, k.held ? next : k.upFrame);
        }
        /// <summary>Host side: sets a named axis for GetAxis.</summary>
        public static void SetAxis(string name, float value) => _axes[name] = value;
        internal static void BeginFrame() { }
        /// <summary>A fresh start: no key, touch or axis held (their edges count by frame, and the frame count starts over).</summary>
        internal static void Reset() { _keys.Clear(); _touches.Clear(); _axes.Clear(); }

        public static bool GetKey(KeyCode key) => _keys.TryGetValue(key, out var k) && k.held;
        public static bool GetKeyDown(KeyCode key) => _keys.TryGetValue(key, out var k) && k.downFrame == Time.frameCount;
        public static bool GetKeyUp(KeyCode key) => _keys.TryGetValue(key, out var k) && k.upFrame == Time.frameCount;
        public static bool GetKey(string name) => GetKey(KeyName(name));
        static KeyCode KeyName(string name) => name == "=" ? KeyCode.Equals : name == "-" ? KeyCode.Minus : System.Enum.TryParse<KeyCode>(name, true, out var k) ? k : KeyCode.None;
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button) || (button == 0 && simulateMouseWithTouches && _touches.Count > 0);
        public static float GetAxis(string axisName) => _axes.TryGetValue(axisName, out var v) ? v : 0f;
        public static int touchCount => _touches.Count;
    }
}
