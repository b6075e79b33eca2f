// Stand-in for UnityEngine.UI.Graphic (Unity UI): colour and raycast target of a UI element.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                m_Color = value;
            }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        // The nearest active and enabled Canvas at or above this object.
        public Canvas canvas
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    foreach (Canvas c in t.GetComponents<Canvas>())
                    {
                        if (c.isActiveAndEnabled)
                        {
                            return c;
                        }
                    }
                }
                return null;
            }
        }

        public virtual void SetNativeSize()
        {
        }

        /// <summary>
        /// Unity also consults each parent's ICanvasRaycastFilter and CanvasGroup; this stub
        /// answers with isActiveAndEnabled alone.
        /// </summary>
        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            return isActiveAndEnabled;
        }

        internal override void CopyStandInStateFrom(Component source)
        {
            base.CopyStandInStateFrom(source);
            Graphic other = source as Graphic;
            if (!ReferenceEquals(other, null))
            {
                m_Color = other.m_Color;
                m_RaycastTarget = other.m_RaycastTarget;
            }
        }
    }
}
