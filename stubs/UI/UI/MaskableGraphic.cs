// Stand-in for UnityEngine.UI.MaskableGraphic (Unity UI): a Graphic that masks may clip.
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
        [SerializeField] private bool m_Maskable = true;

        public bool maskable
        {
            get { return m_Maskable; }
            set { m_Maskable = value; }
        }

        internal override void CopyStandInStateFrom(Component source)
        {
            base.CopyStandInStateFrom(source);
            MaskableGraphic other = source as MaskableGraphic;
            if (!ReferenceEquals(other, null))
            {
                m_Maskable = other.m_Maskable;
            }
        }
    }
}
