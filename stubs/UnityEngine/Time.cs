// Stand-in for UnityEngine.Time (Unity engine): deterministic time advanced by EngineLoop.
namespace UnityEngine
{
    public static class Time
    {
        static float m_DeltaTime;
        static float m_UnscaledDeltaTime;
        static bool inFixed;

        static double m_Time;
        static double m_UnscaledTime;
        static double m_FixedTime;
        static double m_PausedTime;

        /// <summary>
        /// Inside a fixed step this still returns frame time, unlike Unity, which returns the
        /// fixed-step time there.
        /// </summary>
        public static float time { get { return (float)m_Time; } }
        public static float unscaledTime { get { return (float)m_UnscaledTime; } }
        // Real time goes on while the application is paused (no frames).
        public static float realtimeSinceStartup { get { return (float)(m_UnscaledTime + m_PausedTime); } }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float deltaTime { get { return inFixed ? fixedDeltaTime : m_DeltaTime; } }

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            m_UnscaledDeltaTime = dt;
            m_DeltaTime = dt * timeScale;
            m_UnscaledTime += dt;
            m_Time += (double)dt * timeScale;
        }

        internal static void BeginFixed()
        {
            inFixed = true;
            m_FixedTime += fixedDeltaTime;
        }

        internal static void EndFixed() { inFixed = false; }

        internal static void AddPausedTime(float seconds) { m_PausedTime += seconds; }

        internal static void Reset()
        {
            m_Time = m_UnscaledTime = m_FixedTime = m_PausedTime = 0;
            m_DeltaTime = m_UnscaledDeltaTime = 0f;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            inFixed = false;
        }
    }
}
