// Stand-in for UnityEngine.Time: the frame time kept by EngineLoop.Tick, and the frame count.
namespace UnityEngine
{
    public class Time
    {
        // The game time; kept as a double so fixed-delta ticks add up without drift.
        internal static double timeNow;

        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }

        // Starts one frame of dt seconds.
        internal static void Advance(float dt)
        {
            if (dt < 0f) dt = 0f;
            frameCount++;
            deltaTime = dt;
            timeNow += dt;
        }

        internal static void Reset()
        {
            timeNow = 0;
            deltaTime = 0f;
            frameCount = 0;
        }
    }
}
