// Stand-in for UnityEngine.RenderTexture (Unity engine): a render target of a given size; it holds no pixels (nothing is drawn).
using System;

namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        static RenderTexture current;
        bool created;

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

        public override int width
        {
            get { return texWidth; }
            set { CheckNotCreated("width"); texWidth = value; }
        }

        public override int height
        {
            get { return texHeight; }
            set { CheckNotCreated("height"); texHeight = value; }
        }

        public bool useMipMap { get; set; }

        void CheckNotCreated(string property)
        {
            if (created)
            {
                Debug.LogError("Setting " + property + " of already created render texture is not supported!");
            }
        }

        public bool Create()
        {
            created = true;
            return true;
        }

        [Obsolete("This function has no effect.", false)]
        public void MarkRestoreExpected()
        {
        }
    }
}
