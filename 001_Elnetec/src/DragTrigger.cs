/*
 * Forwards the EventSystem's begin-drag, drag and end-drag callbacks to UnityEvents that listeners
 * can wire in the inspector, passing each PointerEventData through unchanged. When Activated is
 * false, all three are dropped.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Elnetec
{
    /// <summary>
    /// Serializable so the inspector can show and store the listeners of the PointerEventData
    /// events.
    /// </summary>
    [System.Serializable]
    public class PointerEvent : UnityEvent<PointerEventData>
    {
    }

    public class DragTrigger : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public PointerEvent onBeginDrag = new PointerEvent();
        public PointerEvent onDrag = new PointerEvent();
        public PointerEvent onEndDrag = new PointerEvent();        

        /// <summary>
        /// Checked at each callback, so it can be toggled in the middle of a drag.
        /// </summary>
        public bool Activated = true;

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (!Activated)
            {
                return;
            }
            onBeginDrag.Invoke(eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!Activated)
            {
                return;
            }
            onDrag.Invoke(eventData);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (!Activated)
            {
                return;
            }
            onEndDrag.Invoke(eventData);
        }
    }
}
