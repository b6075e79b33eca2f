// Stand-in for UnityEngine.Graphics (Unity engine): the renderer is plain, so blits and draws produce nothing.
namespace UnityEngine
{
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
            RenderTexture.active = dest;
        }

        public static void DrawTexture(Rect screenRect, Texture texture, Material mat)
        {
        }
    }
}
