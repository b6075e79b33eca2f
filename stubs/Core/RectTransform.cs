// Stand-in for UnityEngine.RectTransform (Unity engine): a UI rectangle whose anchors sit at the parent's pivot.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        internal Vector2 m_SizeDelta = new Vector2(100f, 100f);
        internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        internal RectTransform()
        {
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        public Vector2 pivot
        {
            get { return m_Pivot; }
            set { m_Pivot = value; }
        }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(m_LocalPosition.x, m_LocalPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, m_LocalPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return m_LocalPosition; }
            set { localPosition = value; }
        }

        public Rect rect
        {
            get
            {
                // The size here is sizeDelta alone, and the corner is minus the pivot times the
                // size; for example, sizeDelta (100, 100) with pivot (0.5, 0.5) gives x -50, y
                // -50, width 100, height 100. In Unity this holds only when anchorMin equals
                // anchorMax, because Unity adds the anchors' spread over the parent to sizeDelta.
                float w = m_SizeDelta.x;
                float h = m_SizeDelta.y;
                return new Rect(-m_Pivot.x * w, -m_Pivot.y * h, w, h);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            m_SizeDelta = axis == Axis.Horizontal ? new Vector2(size, m_SizeDelta.y) : new Vector2(m_SizeDelta.x, size);
        }

        internal override void CopyStandInStateFrom(Component source)
        {
            base.CopyStandInStateFrom(source);
            RectTransform r = source as RectTransform;
            if ((object)r != null)
            {
                m_SizeDelta = r.m_SizeDelta;
                m_Pivot = r.m_Pivot;
            }
        }
    }
}
