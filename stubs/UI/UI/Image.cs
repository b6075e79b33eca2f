// Stand-in for UnityEngine.UI.Image (Unity UI): a Graphic showing a Sprite.
using System;

namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        public enum FillMethod
        {
            Horizontal,
            Vertical,
            Radial90,
            Radial180,
            Radial360
        }

        [SerializeField] private Sprite m_Sprite;
        [NonSerialized] private Sprite m_OverrideSprite;
        [SerializeField] private Type m_Type = Type.Simple;
        [SerializeField] private bool m_PreserveAspect;
        [SerializeField] private bool m_FillCenter = true;
        [SerializeField] private FillMethod m_FillMethod = FillMethod.Radial360;
        [SerializeField] private float m_FillAmount = 1f;
        [SerializeField] private bool m_FillClockwise = true;
        [SerializeField] private int m_FillOrigin;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                if (!ReferenceEquals(m_Sprite, value))
                {
                    m_Sprite = value;
                    SetAllDirty();
                }
            }
        }

        public Sprite overrideSprite
        {
            get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; }
            set
            {
                m_OverrideSprite = value;
                SetAllDirty();
            }
        }

        public Type type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        public bool preserveAspect
        {
            get { return m_PreserveAspect; }
            set { m_PreserveAspect = value; }
        }

        public bool fillCenter
        {
            get { return m_FillCenter; }
            set { m_FillCenter = value; }
        }

        public FillMethod fillMethod
        {
            get { return m_FillMethod; }
            set { m_FillMethod = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        public bool fillClockwise
        {
            get { return m_FillClockwise; }
            set { m_FillClockwise = value; }
        }

        public int fillOrigin
        {
            get { return m_FillOrigin; }
            set { m_FillOrigin = value; }
        }

        public override Texture mainTexture
        {
            get { return overrideSprite != null ? overrideSprite.texture : null; }
        }

        // Native size in canvas units: sprite pixels scaled by 100 (the canvas's reference
        // pixels per unit) over the sprite's pixels per unit.
        public override void SetNativeSize()
        {
            Sprite active = overrideSprite;
            if (active == null)
            {
                return;
            }
            float scale = 100f / active.pixelsPerUnit;
            rectTransform.sizeDelta = new Vector2(active.rect.width * scale, active.rect.height * scale);
            SetAllDirty();
        }

        internal override void CopyStandInStateFrom(Component source)
        {
            base.CopyStandInStateFrom(source);
            Image other = source as Image;
            if (!ReferenceEquals(other, null))
            {
                m_Sprite = other.m_Sprite;
                m_Type = other.m_Type;
                m_PreserveAspect = other.m_PreserveAspect;
                m_FillCenter = other.m_FillCenter;
                m_FillMethod = other.m_FillMethod;
                m_FillAmount = other.m_FillAmount;
                m_FillClockwise = other.m_FillClockwise;
                m_FillOrigin = other.m_FillOrigin;
            }
        }
    }
}
