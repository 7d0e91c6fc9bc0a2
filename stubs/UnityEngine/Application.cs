// Stand-in for UnityEngine.Application, Screen, SystemInfo and their enums (Unity engine); the host sets paths and size.
using System;

namespace UnityEngine
{
    public static class Application
    {
        static string m_PersistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-standin", "persistent");

        public static string persistentDataPath
        {
            get { return m_PersistentDataPath; }
            internal set { m_PersistentDataPath = value; }
        }

        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;
        public static string version { get; set; } = "1.0";
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static event Action quitting;

        public static void Quit()
        {
            EngineLoop.SendApplicationMessage("OnApplicationQuit");
            quitting?.Invoke();
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 750;
        public static int height { get; internal set; } = 1334;
        /// <summary>
        /// This is a fixed value, where Unity reports the screen's actual dpi.
        /// </summary>
        public static float dpi { get { return 326f; } }
        public static bool fullScreen { get; set; }
        public static int sleepTimeout { get; set; } = -2;
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// This is fixed text, where Unity gives the device's model.
        /// </summary>
        public static string deviceModel { get { return "StandIn Device"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static string processorType { get { return "StandIn CPU"; } }
    }
}
