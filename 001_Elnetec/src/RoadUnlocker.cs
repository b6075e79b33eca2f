using UnityEngine;
using UnityEngine.EventSystems;

namespace Elnetec
{
    /// <summary>
    /// Sits where a locked segment's road begins; a tap asks the RoadTileManager to unlock it.
    /// </summary>
    public class RoadUnlocker : MonoBehaviour, IPointerClickHandler
    {
        public string SegmentName;
        [Tooltip("Shown while the segment is outside this version.")]
        public GameObject LimitedVersionLock;
        public RoadTileManager RoadTileManager;

        public void OnPointerClick(PointerEventData eventData)
        {
            RoadTileManager.RoadUnlockerWasTapped(this);
        }
    }
}
