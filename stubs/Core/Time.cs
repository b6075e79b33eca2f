// Stand-in for UnityEngine.Time (Unity engine): one simulated clock advanced by the host's frame step.
namespace UnityEngine
{
    public class Time
    {
        internal static double s_Time;
        internal static double s_Unscaled;
        static float s_Delta;
        static int s_Frame;
        static float s_Scale = 1f;

        public static float time
        {
            get { return (float)s_Time; }
        }

        public static float deltaTime
        {
            get { return s_Delta; }
        }

        // Simulated like everything else: the frames' unscaled time, not the wall clock.
        public static float realtimeSinceStartup
        {
            get { return (float)s_Unscaled; }
        }

        public static int frameCount
        {
            get { return s_Frame; }
        }

        internal static void Advance(float dt)
        {
            s_Frame++;
            s_Delta = dt * s_Scale;
            s_Time += s_Delta;
            s_Unscaled += dt;
        }

        internal static void ResetStandIn()
        {
            s_Time = 0;
            s_Unscaled = 0;
            s_Delta = 0f;
            s_Frame = 0;
            s_Scale = 1f;
        }
    }
}
