// Stand-in for the Unity engine (no renderer, physics, sound or scene files): Time, advanced by the host's frame step.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeSinceLevelLoad { get { return time - s_LevelLoadTime; } }
        /// <summary>
        /// Sums the host's frame steps instead of reading a wall clock as Unity does.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        /// <summary>
        /// Equals deltaTime here, unsmoothed, while Unity averages it over recent frames.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        static float s_LevelLoadTime;

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            unscaledTime += dt;
            realtimeSinceStartup += dt;
            frameCount++;
        }

        internal static void LevelLoaded() { s_LevelLoadTime = time; }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = realtimeSinceStartup = s_LevelLoadTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
