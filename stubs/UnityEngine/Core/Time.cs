// Stand-in for UnityEngine.Time: fixed 1/60 s frames, scaled and unscaled clocks.
namespace UnityEngine
{
    public static class Time
    {
        internal const float Step = 1f / 60f;
        internal static double scaled, unscaled;
        static float s_TimeScale = 1f;

        public static float deltaTime { get; private set; } = Step;
        public static float unscaledDeltaTime { get; private set; } = Step;
        public static float time => (float)scaled;
        public static int frameCount { get; private set; }
        public static float timeScale { get => s_TimeScale; set => s_TimeScale = value < 0 ? 0 : value; }

        internal static void BeginFrame()
        {
            frameCount++;
            unscaledDeltaTime = Step;
            // Every frame advances by exactly Step (1/60 s) before scaling. In Unity, deltaTime
            // follows the measured frame time.
            deltaTime = Step * s_TimeScale;
            unscaled += Step;
            scaled += deltaTime;
        }

        internal static void Reset()
        {
            scaled = unscaled = 0;
            s_TimeScale = 1f;
            deltaTime = unscaledDeltaTime = Step;
            frameCount = 0;
        }
    }
}
