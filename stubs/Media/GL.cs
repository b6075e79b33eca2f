// Stand-in for UnityEngine.GL (Unity engine): low-level drawing calls; the renderer is plain, so they are no-ops.
namespace UnityEngine
{
    public static class GL
    {
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadPixelMatrix(float left, float right, float bottom, float top) { }
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
    }
}
