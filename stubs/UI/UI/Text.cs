// Stand-in for UnityEngine.UI.Text (Unity UI): a Graphic holding a string (no glyphs are drawn).
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = string.Empty;

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                m_Text = value ?? string.Empty;
            }
        }

        internal override void CopyStandInStateFrom(Component source)
        {
            base.CopyStandInStateFrom(source);
            Text other = source as Text;
            if (!ReferenceEquals(other, null))
            {
                m_Text = other.m_Text;
            }
        }
    }
}
