// Stand-in for UnityEngine.Time (engine not present): time advances by Engine.FrameStep each frame, scaled by timeScale.
namespace UnityEngine
{
    /// <summary>Frame time. Every clock is simulated (no wall clock), so runs are repeatable.</summary>
    public static class Time
    {
        private static float s_time;
        private static float s_deltaTime;
        private static float s_unscaledTime;
        private static float s_timeScale = 1f;

        /// <summary>Scaled game time at the start of this frame.</summary>
        public static float time
        {
            get { return s_time; }
        }

        /// <summary>Scaled seconds of the last frame.</summary>
        public static float deltaTime
        {
            get { return s_deltaTime; }
        }

        /// <summary>Seconds since start (simulated: the unscaled frame time).</summary>
        public static float realtimeSinceStartup
        {
            get { return s_unscaledTime; }
        }

        /// <summary>Speed of game time (1 normal, 0 paused).</summary>
        public static float timeScale
        {
            get { return s_timeScale; }
            set { s_timeScale = value; }
        }

        internal static void Advance(float step)
        {
            s_unscaledTime += step;
            s_deltaTime = step * s_timeScale;
            s_time += s_deltaTime;
        }

        internal static void Reset()
        {
            s_time = 0f;
            s_deltaTime = 0f;
            s_unscaledTime = 0f;
            s_timeScale = 1f;
        }
    }
}
