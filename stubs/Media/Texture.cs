// Stand-in for UnityEngine.Texture (Unity engine): base of textures, with size and sampling settings.
using System;

namespace UnityEngine
{
    public class Texture : Object
    {
        internal int texWidth;
        internal int texHeight;

        protected Texture()
        {
        }

        public virtual int width
        {
            get { return texWidth; }
            set { throw new NotSupportedException("Texture.width can not be set on this texture type."); }
        }

        public virtual int height
        {
            get { return texHeight; }
            set { throw new NotSupportedException("Texture.height can not be set on this texture type."); }
        }

        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }

        public Vector2 texelSize
        {
            get { return new Vector2(texWidth > 0 ? 1f / texWidth : 0f, texHeight > 0 ? 1f / texHeight : 0f); }
        }
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2,
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1,
        Mirror = 2,
        MirrorOnce = 3,
    }
}
