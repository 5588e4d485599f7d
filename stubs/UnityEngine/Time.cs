// Stand-in for the Unity engine's Time (UnityEngine): game time advanced by Engine.Frame, working.
namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        internal static double realNow;
        internal static double fixedNow;
        internal static double levelLoadTime;
        internal static float frameDelta;
        internal static bool inFixedStep;

        public static float time => (float)(inFixedStep ? fixedNow : now);

        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;

        /// <summary>
        /// Returns the raw frame delta in this stub, with none of the smoothing Unity applies.
        /// </summary>
        public static float smoothDeltaTime => frameDelta;

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale { get; set; } = 1f;

        public static int frameCount { get; internal set; }

        public static float realtimeSinceStartup => (float)realNow;

        public static float unscaledTime => (float)realNow;

        public static float timeSinceLevelLoad => (float)(now - levelLoadTime);

        internal static void Reset()
        {
            now = realNow = fixedNow = levelLoadTime = 0;
            frameDelta = 0f;
            inFixedStep = false;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
