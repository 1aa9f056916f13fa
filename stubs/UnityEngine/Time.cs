// Stand-in for Unity's UnityEngine.Time: advances only as the player steps frames (30 per second).
namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameTime = 1f / 30f;
        static int frame;

        public static float time { get; private set; }

        public static float deltaTime { get; private set; }

        internal static void Advance()
        {
            frame++;
            deltaTime = FrameTime;
            time = frame * FrameTime;
        }

        internal static void Reset()
        {
            frame = 0;
            time = 0;
            deltaTime = 0;
        }
    }
}
