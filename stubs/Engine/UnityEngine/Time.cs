// Stand-in for the engine: game time, advanced by EngineLoop.Frame. time and deltaTime are scaled by
// timeScale; realtimeSinceStartup adds up the frames' unscaled durations.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float frameSeconds)
        {
            frameCount++;
            deltaTime = frameSeconds * timeScale;
            time += deltaTime;
            realtimeSinceStartup += frameSeconds;
        }

        internal static void Reset()
        {
            time = 0f;
            deltaTime = 0f;
            realtimeSinceStartup = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }
}
