// Stand-in for UnityEngine.UI.Selectable (Unity UI): interactable state of controls, which take the pointer's press and release.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public virtual bool IsInteractable()
        {
            return m_Interactable;
        }

        // Handling the press keeps it from the parents, as a control does; the stand-in draws no pressed state.
        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }

        internal override void CopyStandInStateFrom(Component source)
        {
            base.CopyStandInStateFrom(source);
            Selectable other = source as Selectable;
            if (ReferenceEquals(other, null))
            {
                return;
            }
            m_Interactable = other.m_Interactable;
        }
    }
}
