/*
 * Keeps a UI element over a world Transform by projecting that Transform's position through the
 * canvas camera into the parent's local space and then adding an offset. Adjust does this from
 * Update, LateUpdate or the context menu. It can also copy one rotation axis of the followed
 * Transform onto this element's Z rotation, measured relative to the angle seen on the first
 * Adjust.
 */
using UnityEngine;

namespace Elnetec
{
    public class FollowingRectTransform : RectTransformMonoBehaviour
    {
        public Transform TransformToFollow;
        public Vector2 AnchoredPositionOffset;
        public bool AdjustInUpdate = true;
        /// <summary>
        /// If both flags are set, Adjust runs twice per frame.
        /// </summary>
        public bool AdjustInLateUpdate;

        [Header("Rotation")]
        public bool FollowRotation;
        public RotationAxis AxisToFollow = RotationAxis.Z;

        public enum RotationAxis
        {
            X,
            Y,
            Z,
        };

        /// <summary>
        /// Recorded on the first Adjust that follows rotation, so the element starts at 0 and turns
        /// by the difference from that angle.
        /// </summary>
        float? startingRotation;

        Camera canvasCamera;

        float GetCurrentRotation()
        {
            switch (AxisToFollow)
            {
                case RotationAxis.X:
                    return TransformToFollow.rotation.eulerAngles.x;

                case RotationAxis.Y:
                    return TransformToFollow.rotation.eulerAngles.y;

                case RotationAxis.Z:
                    return TransformToFollow.rotation.eulerAngles.z;
            }

            return 0;
        }

        [ContextMenu("Adjust now")]
        public void Adjust()
        {
            // Looked up lazily so that the context-menu Adjust also works.
            if (canvasCamera == null)
            {
                canvasCamera = GetComponentInParent<Canvas>().worldCamera;
            }

            if (TransformToFollow)
            {
                var screenPoint = canvasCamera.WorldToScreenPoint(TransformToFollow.position);

                Vector2? point = parent.ScreenPointToLocalPointInRectangle(screenPoint, canvasCamera);
                // If the conversion returns null, the position is left unchanged.
                if (point != null)
                {
                    anchoredPosition = point.Value + AnchoredPositionOffset;
                }

                if (FollowRotation)
                {
                    if (startingRotation == null)
                    {
                        startingRotation = GetCurrentRotation();
                    }

                    float angle = GetCurrentRotation();
                    // Always writes Z and zeroes X and Y. For example, a starting angle of 30 and
                    // a current angle of 75 give a Z of 45.
                    transform.eulerAngles = new Vector3(0, 0, angle - startingRotation.Value);
                }
            }
        }

        void Update()
        {
            if (AdjustInUpdate)
            {
                Adjust();
            }
        }

        void LateUpdate()
        {
            if (AdjustInLateUpdate)
            {
                Adjust();
            }
        }
    }
}
