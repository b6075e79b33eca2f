// Stand-in for UnityEngine.Screen (Unity engine): the simulated screen size (1024x768 unless set).
namespace UnityEngine
{
    public sealed class Screen
    {
        internal const int DefaultWidth = 1024;
        internal const int DefaultHeight = 768;

        private static int s_Width = DefaultWidth;
        private static int s_Height = DefaultHeight;

        /// <summary>
        /// Unlike Unity's real window size, this stays 1024 by 768.
        /// </summary>
        public static int width
        {
            get { return s_Width; }
        }

        public static int height
        {
            get { return s_Height; }
        }

        internal static void ResetStandIn()
        {
            s_Width = DefaultWidth;
            s_Height = DefaultHeight;
        }
    }
}
