// Stand-in for Unity's Time: game time advanced by the engine stand-in's frames.
namespace UnityEngine
{
    public static class Time
    {
        internal static float s_Time, s_DeltaTime, s_UnscaledTime, s_UnscaledDeltaTime, s_FixedTime, s_Realtime;
        internal static bool s_InFixedStep;
        static float s_FixedDeltaTime = 0.02f;
        static float s_TimeScale = 1f;

        public static float time { get { return s_InFixedStep ? s_FixedTime : s_Time; } }
        public static float deltaTime { get { return s_InFixedStep ? s_FixedDeltaTime : s_DeltaTime; } }
        public static float unscaledTime { get { return s_UnscaledTime; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
        /// <summary>
        /// Counts the loop's fixed frame steps, not wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return s_Realtime; } }
        public static int frameCount { get; internal set; }

        public static float fixedDeltaTime
        {
            get { return s_FixedDeltaTime; }
            set { s_FixedDeltaTime = value; }
        }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        internal static void Reset()
        {
            s_Time = s_DeltaTime = s_UnscaledTime = s_UnscaledDeltaTime = s_FixedTime = s_Realtime = 0f;
            s_InFixedStep = false;
            s_FixedDeltaTime = 0.02f;
            s_TimeScale = 1f;
            frameCount = 0;
        }
    }
}
