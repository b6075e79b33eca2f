// Stand-in for UnityEngine.Texture (Unity engine): base of textures, with their size.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Setting width or height throws NotSupportedException, unlike Unity's
    /// NotImplementedException.
    /// </summary>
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
    }
}
