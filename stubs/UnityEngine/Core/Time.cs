// Stand-in for the Unity engine, not Unity's code: Time (simulated: each frame is 1/30 s of unscaled time).
namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameLength = 1f / 30f;
        internal static double s_Time;
        internal static double s_FixedTime;
        internal static double s_Unscaled;
        internal static float s_DeltaTime;
        internal static bool s_InFixedStep;
        internal static int s_FrameCount;

        // During FixedUpdate these are the fixed step's values, as in Unity.
        public static float time
        {
            get { return (float)(s_InFixedStep ? s_FixedTime : s_Time); }
        }

        public static float deltaTime
        {
            get { return s_InFixedStep ? fixedDeltaTime : s_DeltaTime; }
        }

        public static float unscaledDeltaTime
        {
            // Always 1/30 in this stub. In Unity it is the measured duration of the last frame.
            get { return FrameLength; }
        }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale { get; set; } = 1f;

        internal static void Reset()
        {
            s_Time = s_FixedTime = s_Unscaled = 0;
            s_DeltaTime = 0f;
            s_InFixedStep = false;
            s_FrameCount = 0;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
        }
    }
}
