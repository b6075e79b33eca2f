// Stand-in for UnityEngine.UI.Image (Unity UI): a Graphic showing a Sprite.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                m_Sprite = value;
            }
        }

        // Native size in canvas units: sprite pixels scaled by 100 (the canvas's reference
        // pixels per unit) over the sprite's pixels per unit.
        public override void SetNativeSize()
        {
            Sprite active = sprite;
            if (active == null)
            {
                return;
            }
            float scale = 100f / active.pixelsPerUnit;
            rectTransform.sizeDelta = new Vector2(active.rect.width * scale, active.rect.height * scale);
        }

        internal override void CopyStandInStateFrom(Component source)
        {
            base.CopyStandInStateFrom(source);
            Image other = source as Image;
            if (!ReferenceEquals(other, null))
            {
                m_Sprite = other.m_Sprite;
            }
        }
    }
}
