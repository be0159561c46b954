// Stand-in for the Unity engine (not Unity's code): one frame is 1/30 s times timeScale.
namespace UnityEngine
{
    public static class Time
    {
        public const float FrameSeconds = 1f / 30f;
        public static float timeScale = 1f;
        private static double clock;
        public static float time { get { return (float)clock; } }
        public static float deltaTime { get; private set; }
        /// <summary>
        /// Fixed at 1/30 s here; Unity gives the last frame's real duration.
        /// </summary>
        public static float unscaledDeltaTime { get { return FrameSeconds; } }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
        internal static float levelLoadTime;

        internal static void Advance()
        {
            deltaTime = FrameSeconds * timeScale;
            clock += (double)timeScale / 30;
        }

        internal static void Reset() { clock = levelLoadTime = 0; timeScale = 1f; }
    }
}
