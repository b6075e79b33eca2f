// Stand-in for UnityEngine.UI.HorizontalLayoutGroup (Unity UI): lays its active children out side by side.
// Only spacing is kept: children keep their own sizes and sit left to right from the rect's left edge,
// centred vertically (childAlignment MiddleLeft, no child control or expansion). The layout is redone
// every frame before rendering, as the canvas rebuild does.
namespace UnityEngine.UI
{
    public class HorizontalLayoutGroup : EventSystems.UIBehaviour
    {
        [SerializeField] private float m_Spacing;

        public float spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }

        void LateUpdate()
        {
            Rect area = ((RectTransform)transform).rect;
            float x = area.xMin;
            foreach (Transform child in transform)
            {
                RectTransform rt = child as RectTransform;
                if (rt == null || !rt.gameObject.activeSelf)
                {
                    continue;
                }
                Vector2 size = rt.sizeDelta;
                rt.anchoredPosition = new Vector2(x + rt.pivot.x * size.x, area.center.y + (rt.pivot.y - 0.5f) * size.y);
                x += size.x + m_Spacing;
            }
        }
    }
}
