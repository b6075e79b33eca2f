// Stand-in for UnityEngine.UI.RawImage (Unity UI): a Graphic showing a Texture.
namespace UnityEngine.UI
{
    /// <summary>
    /// SetNativeSize is Graphic's empty one here, while Unity's RawImage sizes the rect from its
    /// texture and uvRect.
    /// </summary>
    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;

        public Texture texture
        {
            get { return m_Texture; }
            set
            {
                m_Texture = value;
            }
        }

        internal override void CopyStandInStateFrom(Component source)
        {
            base.CopyStandInStateFrom(source);
            RawImage other = source as RawImage;
            if (!ReferenceEquals(other, null))
            {
                m_Texture = other.m_Texture;
            }
        }
    }
}
