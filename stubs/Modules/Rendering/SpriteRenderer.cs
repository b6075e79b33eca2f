// Stand-in for UnityEngine.SpriteRenderer (Unity engine): keeps sprite and color; draws nothing.
namespace UnityEngine
{
    public sealed class SpriteRenderer : Renderer
    {
        Sprite rendererSprite;
        Color rendererColor = Color.white;

        public Sprite sprite
        {
            get { return rendererSprite; }
            set { rendererSprite = value; }
        }

        public Color color
        {
            get { return rendererColor; }
            set { rendererColor = value; }
        }

        /// <summary>
        /// Copies sprite and color from another SpriteRenderer; Unity's SpriteRenderer has no such
        /// member.
        /// </summary>
        internal override void CopyStandInStateFrom(Component source)
        {
            base.CopyStandInStateFrom(source);
            SpriteRenderer other = source as SpriteRenderer;
            if (other != null)
            {
                rendererSprite = other.rendererSprite;
                rendererColor = other.rendererColor;
            }
        }
    }
}
