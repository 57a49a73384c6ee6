// Stand-in for the Unity engine's Time (UnityEngine), written for this project's callers.
namespace UnityEngine
{
    // Every clock is simulated: it advances by EngineHost.FrameTime per frame, never by wall time.
    public static class Time
    {
        static float scale = 1f;

        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        internal static int frameCount;

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }

        internal static void Reset()
        {
            scale = 1f;
            fixedDeltaTime = 0.02f;
            deltaTime = time = realtimeSinceStartup = timeSinceLevelLoad = 0f;
            frameCount = 0;
        }
    }
}
