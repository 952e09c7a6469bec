// Stand-in for UnityEngine.Time (Unity engine): the stand-in's fixed 1/60 s frame clock, scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameTime = 1f / 60f;
        internal static double now, unscaledNow, fixedNow, levelLoadAt;
        internal static bool inFixedStep;
        static float scale = 1f, frameDelta = FrameTime;

        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;
        public static float unscaledDeltaTime => FrameTime;
        public static float smoothDeltaTime => frameDelta;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time => (float)now;
        public static double timeAsDouble => now;
        public static float fixedTime => (float)fixedNow;
        public static float unscaledTime => (float)unscaledNow;
        /// <summary>
        /// This advances a fixed 1/60 s per frame instead of following the wall clock as Unity's
        /// does, so sixty frames give exactly one second.
        /// </summary>
        public static float realtimeSinceStartup => (float)unscaledNow;
        public static double realtimeSinceStartupAsDouble => unscaledNow;
        public static float timeSinceLevelLoad => (float)(now - levelLoadAt);
        public static int frameCount { get; internal set; }
        public static float timeScale { get => scale; set => scale = value < 0f ? 0f : value; }

        internal static void NextFrame()
        {
            frameCount++;
            frameDelta = FrameTime * scale;
            now += frameDelta;
            unscaledNow += FrameTime;
        }

        internal static void Reset()
        {
            now = unscaledNow = fixedNow = levelLoadAt = 0;
            frameCount = 0;
            scale = 1f;
            frameDelta = FrameTime;
            fixedDeltaTime = 0.02f;
            inFixedStep = false;
        }
    }
}
