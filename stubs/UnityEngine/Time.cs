// Stand-in for Unity's Time: driven by the host loop at a fixed step.
namespace UnityEngine
{
    public static class Time
    {
        internal static float s_time;
        internal static float s_deltaTime;
        internal static float s_fixedTime;
        internal static float s_realtime;
        internal static int s_frameCount;

        public static float time
        {
            get { return s_time; }
        }

        public static float deltaTime
        {
            get { return s_deltaTime; }
        }

        public static float fixedDeltaTime
        {
            get { return Host.FrameStep; }
            set { Host.FrameStep = value; }
        }

        public static float fixedTime
        {
            get { return s_fixedTime; }
        }

        public static float maximumDeltaTime { get; set; } = 0.3333333f;

        public static float realtimeSinceStartup
        {
            get { return s_realtime; }
        }

        public static int frameCount
        {
            get { return s_frameCount; }
        }

        public static float timeScale { get; set; } = 1f;

        internal static void Reset()
        {
            s_time = s_deltaTime = s_fixedTime = s_realtime = 0f;
            s_frameCount = 0;
            timeScale = 1f;
        }
    }
}
