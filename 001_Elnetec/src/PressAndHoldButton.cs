using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Elnetec
{
    /// <summary>
    /// A button for grown-ups: it fires only after being held down for HoldDuration seconds, so a
    /// child's quick tap does nothing.
    /// </summary>
    public class PressAndHoldButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public float HoldDuration = 2f;
        public UnityEvent OnPressAndHold = new UnityEvent();

        float? pressedTimestamp;

        public void OnPointerDown(PointerEventData eventData)
        {
            pressedTimestamp = Time.realtimeSinceStartup;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            pressedTimestamp = null;
        }

        void Update()
        {
            if (pressedTimestamp.HasValue && Time.realtimeSinceStartup - pressedTimestamp.Value >= HoldDuration)
            {
                pressedTimestamp = null;
                OnPressAndHold.Invoke();
            }
        }
    }
}
