// Stand-in for UnityEngine.UI.Text (Unity UI): a Graphic holding a string (no glyphs are drawn).
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = string.Empty;
        [SerializeField] private int m_FontSize = 14;
        [SerializeField] private bool m_RichText = true;

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                string next = value ?? string.Empty;
                if (m_Text != next)
                {
                    m_Text = next;
                    SetVerticesDirty();
                }
            }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }

        public bool supportRichText
        {
            get { return m_RichText; }
            set { m_RichText = value; }
        }

        internal override void CopyStandInStateFrom(Component source)
        {
            base.CopyStandInStateFrom(source);
            Text other = source as Text;
            if (!ReferenceEquals(other, null))
            {
                m_Text = other.m_Text;
                m_FontSize = other.m_FontSize;
                m_RichText = other.m_RichText;
            }
        }
    }
}
