using UnityEngine;
using UnityEngine.EventSystems;

namespace Elnetec
{
    /// <summary>
    /// Forwards pointer down to a UnityEvent, like DragTrigger does for drags. The event is
    /// created by the initializer, so listeners can be added right after AddComponent.
    /// </summary>
    public class PointerDownTrigger : MonoBehaviour, IPointerDownHandler
    {
        public PointerEvent onPointerDown = new PointerEvent();

        public void OnPointerDown(PointerEventData eventData)
        {
            onPointerDown.Invoke(eventData);
        }
    }
}
