// Stand-in for UnityEngine.RenderTexture (Unity engine): a render target of a given size; it holds no pixels (nothing is drawn).
using System;

namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        static RenderTexture current;
        int depthBits;
        RenderTextureFormat renderFormat;
        bool created;

        public RenderTexture(int width, int height, int depth)
            : this(width, height, depth, RenderTextureFormat.Default)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            texWidth = width;
            texHeight = height;
            depthBits = depth;
            renderFormat = format;
        }

        public RenderTexture(RenderTexture textureToCopy)
            : this(textureToCopy.width, textureToCopy.height, textureToCopy.depth, textureToCopy.format)
        {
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

        public int depth
        {
            get { return depthBits; }
            set { CheckNotCreated("depth"); depthBits = value; }
        }

        public RenderTextureFormat format
        {
            get { return renderFormat; }
            set { CheckNotCreated("format"); renderFormat = value; }
        }

        public bool useMipMap { get; set; }
        public bool autoGenerateMips { get; set; } = true;
        public int antiAliasing { get; set; } = 1;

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

        public void Release()
        {
            created = false;
        }

        public bool IsCreated()
        {
            return created;
        }

        public void DiscardContents()
        {
        }

        public void DiscardContents(bool discardColor, bool discardDepth)
        {
        }

        [Obsolete("This function has no effect.", false)]
        public void MarkRestoreExpected()
        {
        }

        public static RenderTexture GetTemporary(int width, int height)
        {
            return GetTemporary(width, height, 0, RenderTextureFormat.Default);
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
        {
            return GetTemporary(width, height, depthBuffer, RenderTextureFormat.Default);
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            RenderTexture rt = new RenderTexture(width, height, depthBuffer, format);
            rt.Create();
            return rt;
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp != null)
            {
                temp.Release();
                if (current == temp)
                {
                    current = null;
                }
            }
        }
    }
}
