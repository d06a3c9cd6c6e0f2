// Stand-in for UnityEngine.Time: frame time kept by EngineLoop.Tick (scaled and unscaled),
// the frame count, and real time since start.
using System.Diagnostics;

namespace UnityEngine
{
    public class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static float scale = 1f;

        // Kept as doubles so fixed-delta ticks add up without drift; read as floats.
        internal static double timeNow;
        internal static double unscaledNow;

        public static float time { get { return (float)timeNow; } }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get { return (float)unscaledNow; } }
        public static float unscaledDeltaTime { get; private set; }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float timeSinceLevelLoad { get { return (float)timeNow; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }

        // Starts one frame of dt real seconds.
        internal static void Advance(float dt)
        {
            if (dt < 0f) dt = 0f;
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledNow += dt;
            deltaTime = dt * scale;
            timeNow += (double)dt * scale;
        }

        internal static void Reset()
        {
            scale = 1f;
            timeNow = 0;
            unscaledNow = 0;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            frameCount = 0;
        }
    }
}
