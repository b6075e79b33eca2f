using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Elnetec
{
    /// <summary>
    /// Sits on the ground of the map and hands one finger's touches to the drag listeners: a press
    /// begins a drag, moves drag, the release ends it (as a click when the finger never moved far
    /// enough). A second finger cancels the drag.
    /// </summary>
    public class DragRouter : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler
    {
        [Header("Drag Listeners")]
        public MonoBehaviour[] Listeners;

        int? activePointerId;
        bool dragged;

        IDragListener[] DragListeners
        {
            get { return Listeners.OfType<IDragListener>().ToArray(); }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (activePointerId.HasValue)
            {
                activePointerId = null;
                foreach (var listener in DragListeners)
                {
                    listener.OnCancelDrag();
                }
                return;
            }
            activePointerId = eventData.pointerId;
            dragged = false;
            foreach (var listener in DragListeners)
            {
                listener.OnBeginDrag(eventData);
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            dragged |= eventData.pointerId == activePointerId;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (eventData.pointerId != activePointerId)
            {
                return;
            }
            foreach (var listener in DragListeners)
            {
                listener.OnDrag(eventData);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.pointerId != activePointerId)
            {
                return;
            }
            activePointerId = null;
            foreach (var listener in DragListeners)
            {
                listener.OnEndDrag(eventData, !dragged);
            }
        }
    }
}
