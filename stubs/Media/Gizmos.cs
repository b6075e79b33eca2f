// Stand-in for UnityEngine.Gizmos (Unity engine): editor-only scene drawing; there is no editor, so no-ops.
namespace UnityEngine
{
    public static class Gizmos
    {
        static Color current = Color.white;

        public static Color color
        {
            get { return current; }
            set { current = value; }
        }

        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
