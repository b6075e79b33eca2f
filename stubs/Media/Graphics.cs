// Stand-in for UnityEngine.Graphics (Unity engine): the renderer is plain, so blits and draws produce nothing.
namespace UnityEngine
{
    public static class Graphics
    {
        // Like Unity, a blit leaves its destination as the active render target.
        public static void Blit(Texture source, RenderTexture dest)
        {
            RenderTexture.active = dest;
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
            RenderTexture.active = dest;
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
        {
            RenderTexture.active = dest;
        }

        public static void Blit(Texture source, Material mat)
        {
            RenderTexture.active = null;
        }

        public static void Blit(Texture source, RenderTexture dest, Vector2 scale, Vector2 offset)
        {
            RenderTexture.active = dest;
        }

        public static void DrawTexture(Rect screenRect, Texture texture)
        {
        }

        public static void DrawTexture(Rect screenRect, Texture texture, Material mat)
        {
        }

        public static void DrawTexture(Rect screenRect, Texture texture, Material mat, int pass)
        {
        }

        public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Material mat)
        {
        }

        public static void SetRenderTarget(RenderTexture rt)
        {
            RenderTexture.active = rt;
        }
    }
}
