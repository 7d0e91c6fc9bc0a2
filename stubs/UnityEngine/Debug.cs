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

        /// <summary>
        /// This is fixed to true here; Unity gives true only in the editor and in development
        /// builds.
        /// </summary>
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
        public static void LogWarning(object message) { Write("Warning: ", message, null); }
        public static void LogError(object message) { Write("Error: ", message, null); }
        public static void LogException(Exception exception) { Write("Exception: ", exception, null); }
        /// <summary>
        /// This does nothing here, unlike Unity, which draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }
}
