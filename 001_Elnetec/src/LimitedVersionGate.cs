/*
 * A clickable gate that, on a pointer click, invokes OnClick when set. It then tracks a gate-press
 * event and an add-to-cart event labeled with the object's name and its rounded x and z position.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

namespace Elnetec
{
    [SelectionBase]
    public class LimitedVersionGate : MonoBehaviour, IPointerClickHandler
    {
        public Action OnClick;
        public CameraTarget CameraTarget;
        public Transform TransformToFollow;

        public void OnPointerClick(PointerEventData eventData)
        {
            if (OnClick != null) {
                OnClick();
            }

            var name = string.Empty;
            if (!string.IsNullOrEmpty(gameObject.name)) {
                name = gameObject.name;
            }
            // For example, an object named Gate at x 12.6, z -3.2 yields "Gate - position: (13,
            // -3)".
            name += " - position: (" + Mathf.RoundToInt(transform.position.x) + ", " + Mathf.RoundToInt(transform.position.z) + ")";

            AnalyticsTracker.TrackEvent("gate button pressed");
            AnalyticsTracker.TrackAddToCart(name);
        }

        /// <summary>
        /// Sets the world rotation of each child returned by GetChildren to identity.
        /// </summary>
        [ContextMenu("Reset Rotation of Children")]
        private void ResetRotationOfChildren()
        {
            foreach (var child in transform.GetChildren())
            {
                child.rotation = Quaternion.identity;
            }
        }
    }
}
