// Stand-in for Unity's UnityEngine.Debug: log lines go to standard output; drawing calls draw nothing.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Each line goes to OnLog and then standard output with no stack trace, and LogException drops
    /// its context object, both of which Unity's console keeps.
    /// </summary>
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static event Action<string, LogType> OnLog;
        static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            OnLog?.Invoke(text, type);
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
        }
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
        public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f, bool depthTest = true) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true) { }
    }
}
