// Stand-in for UnityEngine.UI.RawImage (Unity UI): a Graphic showing a Texture.
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;
        [SerializeField] private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        public Texture texture
        {
            get { return m_Texture; }
            set
            {
                if (!ReferenceEquals(m_Texture, value))
                {
                    m_Texture = value;
                    SetAllDirty();
                }
            }
        }

        public override void SetNativeSize()
        {
            if (m_Texture == null)
            {
                return;
            }
            rectTransform.sizeDelta = new Vector2(m_Texture.width * m_UVRect.width, m_Texture.height * m_UVRect.height);
            SetAllDirty();
        }

        internal override void CopyStandInStateFrom(Component source)
        {
            base.CopyStandInStateFrom(source);
            RawImage other = source as RawImage;
            if (!ReferenceEquals(other, null))
            {
                m_Texture = other.m_Texture;
                m_UVRect = other.m_UVRect;
            }
        }
    }
}
