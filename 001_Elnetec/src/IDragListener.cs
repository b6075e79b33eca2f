using UnityEngine.EventSystems;

namespace Elnetec
{
    /// <summary>
    /// Gets the drags on the map from the touch router; click is true when the pointer never moved
    /// far enough to count as a drag.
    /// </summary>
    public interface IDragListener
    {
        void OnBeginDrag(PointerEventData eventData);
        void OnDrag(PointerEventData eventData);
        void OnEndDrag(PointerEventData eventData, bool click);
        void OnCancelDrag();
    }
}
