// Stand-in for UnityEngine.RenderTexture (Unity engine): a render target of a given size; it holds no pixels (nothing is drawn).
using System;

namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        static RenderTexture current;

        public RenderTexture(int width, int height, int depth)
            : this(width, height, depth, RenderTextureFormat.Default)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            texWidth = width;
            texHeight = height;
        }

        public static RenderTexture active
        {
            get { return current; }
            set { current = value; }
        }

        public bool useMipMap { get; set; }

        public bool Create()
        {
            return true;
        }

        [Obsolete("This function has no effect.", false)]
        public void MarkRestoreExpected()
        {
        }
    }
}
