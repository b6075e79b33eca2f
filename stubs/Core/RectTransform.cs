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
        internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        internal Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);

        internal RectTransform()
        {
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; hasChanged = true; }
        }

        public Vector2 pivot
        {
            get { return m_Pivot; }
            set { m_Pivot = value; hasChanged = true; }
        }

        // Stored for callers; layout keeps anchors at the parent's pivot.
        public Vector2 anchorMin
        {
            get { return m_AnchorMin; }
            set { m_AnchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return m_AnchorMax; }
            set { m_AnchorMax = value; }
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
                float w = m_SizeDelta.x;
                float h = m_SizeDelta.y;
                return new Rect(-m_Pivot.x * w, -m_Pivot.y * h, w, h);
            }
        }

        public Vector2 offsetMin
        {
            get
            {
                return new Vector2(m_LocalPosition.x - m_SizeDelta.x * m_Pivot.x, m_LocalPosition.y - m_SizeDelta.y * m_Pivot.y);
            }
            set
            {
                Vector2 old = offsetMin;
                float dx = value.x - old.x;
                float dy = value.y - old.y;
                m_SizeDelta = new Vector2(m_SizeDelta.x - dx, m_SizeDelta.y - dy);
                anchoredPosition = new Vector2(m_LocalPosition.x + dx * (1f - m_Pivot.x), m_LocalPosition.y + dy * (1f - m_Pivot.y));
            }
        }

        public Vector2 offsetMax
        {
            get
            {
                return new Vector2(m_LocalPosition.x + m_SizeDelta.x * (1f - m_Pivot.x), m_LocalPosition.y + m_SizeDelta.y * (1f - m_Pivot.y));
            }
            set
            {
                Vector2 old = offsetMax;
                float dx = value.x - old.x;
                float dy = value.y - old.y;
                m_SizeDelta = new Vector2(m_SizeDelta.x + dx, m_SizeDelta.y + dy);
                anchoredPosition = new Vector2(m_LocalPosition.x + dx * m_Pivot.x, m_LocalPosition.y + dy * m_Pivot.y);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            m_SizeDelta = axis == Axis.Horizontal ? new Vector2(size, m_SizeDelta.y) : new Vector2(m_SizeDelta.x, size);
            hasChanged = true;
        }

        public void ForceUpdateRectTransforms()
        {
        }

        // Bottom-left, top-left, top-right, bottom-right, in local space.
        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            if (fourCornersArray == null || fourCornersArray.Length < 4)
            {
                Debug.LogError("Calling GetLocalCorners with an array that is null or has less than 4 elements.");
                return;
            }
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.x, r.y, 0f);
            fourCornersArray[1] = new Vector3(r.x, r.y + r.height, 0f);
            fourCornersArray[2] = new Vector3(r.x + r.width, r.y + r.height, 0f);
            fourCornersArray[3] = new Vector3(r.x + r.width, r.y, 0f);
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            if (fourCornersArray == null || fourCornersArray.Length < 4)
            {
                Debug.LogError("Calling GetWorldCorners with an array that is null or has less than 4 elements.");
                return;
            }
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++)
            {
                fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
            }
        }

        internal override void CopyStandInStateFrom(Component source)
        {
            base.CopyStandInStateFrom(source);
            RectTransform r = source as RectTransform;
            if ((object)r != null)
            {
                m_SizeDelta = r.m_SizeDelta;
                m_Pivot = r.m_Pivot;
                m_AnchorMin = r.m_AnchorMin;
                m_AnchorMax = r.m_AnchorMax;
            }
        }
    }
}
