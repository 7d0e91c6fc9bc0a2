// Stand-in for UnityEngine.Debug (Unity engine): log lines to the console, rich-text tags stripped.
using System;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public static class Debug
    {
        internal static bool showLogs = true;
        static readonly Regex tags = new Regex("</?(color|b|i|size|material|quad)(=[^>]*)?>", RegexOptions.IgnoreCase);
        static readonly object gate = new object();

        public static bool isDebugBuild { get { return true; } }

        static void Write(string level, object message, Object context)
        {
            string text = tags.Replace(message?.ToString() ?? "Null", "");
            lock (gate)
            {
                Console.Out.WriteLine(level + text);
            }
        }

        public static void Log(object message) { if (showLogs) Write("", message, null); }
        public static void Log(object message, Object context) { if (showLogs) Write("", message, context); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Write("Warning: ", message, null); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message, context); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogError(object message) { Write("Error: ", message, null); }
        public static void LogError(object message, Object context) { Write("Error: ", message, context); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogException(Exception exception) { Write("Exception: ", exception, null); }
        public static void LogException(Exception exception, Object context) { Write("Exception: ", exception, context); }
        public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) LogError("Assertion failed: " + message); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
        public UnityException(string message, Exception innerException) : base(message, innerException) { }
    }
}
