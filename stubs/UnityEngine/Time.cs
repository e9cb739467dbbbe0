// Stand-in for Unity: the frame clock, advanced by Host.Step; scaled time stops at timeScale 0, real time keeps going.
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time;
        internal static double s_FixedTime;
        internal static double s_UnscaledTime;
        internal static float s_DeltaTime;
        internal static int s_FrameCount;
        internal static bool s_InFixedStep;
        static float s_TimeScale = 1f;

        /// <summary>
        /// Scaled seconds since the start; inside FixedUpdate, the fixed-step time.
        /// </summary>
        public static float time
        {
            get { return (float)(s_InFixedStep ? s_FixedTime : s_Time); }
        }

        /// <summary>
        /// Scaled seconds of this frame; inside FixedUpdate, fixedDeltaTime.
        /// </summary>
        public static float deltaTime
        {
            get { return s_InFixedStep ? fixedDeltaTime : s_DeltaTime; }
        }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float realtimeSinceStartup
        {
            get { return (float)s_UnscaledTime; }
        }

        public static int frameCount
        {
            get { return s_FrameCount; }
        }

        /// <summary>
        /// Time.time at full precision, for the waits that compare against it.
        /// </summary>
        internal static double Now
        {
            get { return s_InFixedStep ? s_FixedTime : s_Time; }
        }

        internal static void BeginFrame(float frameTime)
        {
            s_FrameCount++;
            s_UnscaledTime += frameTime;
            s_DeltaTime = frameTime * s_TimeScale;
            s_Time += s_DeltaTime;
        }

        internal static void Reset()
        {
            s_Time = 0;
            s_FixedTime = 0;
            s_UnscaledTime = 0;
            s_DeltaTime = 0f;
            s_FrameCount = 0;
            s_InFixedStep = false;
            s_TimeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
