/*
 * Eases the camera over its target on the horizontal plane and eases its orthographic size, both
 * with SmoothDamp over SmoothTime seconds.
 */
using UnityEngine;

namespace Elnetec
{
    public class FollowingCamera : MonoBehaviour
    {
        public CameraTarget Target;

        public float SmoothTime = 0.3f;
        public float MinSize = 5.0f;
        public float SizeFactor = 1.0f;
        public float ZoomOutSize = 20f;

        public bool ZoomedOut = false;

        #region Private Computed Properties

        /// <summary>
        /// Velocities that SmoothDamp reads and updates each frame to keep the easing continuous.
        /// </summary>
        private Vector3 currentVelocity = Vector3.zero;
        private float sizeCurrentVelocity = 0;

        #endregion

        #region Public Methods

        public void DebugSwitchZoom()
        {
            ZoomedOut = !ZoomedOut;
        }

        #endregion

        #region Monobehaviour Callbacks

        void Update()
        {
            if (!Target)
            {
                return;
            }

            var targetPosition = Target.transform.position;
            // Only x and z follow the target; the camera keeps its own height.
            var desiredPosition = new Vector3(targetPosition.x, transform.position.y, targetPosition.z);
            transform.position = Vector3.SmoothDamp(transform.position, desiredPosition, ref currentVelocity, SmoothTime);

            var camera = GetComponent<Camera>();
            var desiredSize = 0f;
            if (ZoomedOut)
            {
                desiredSize = ZoomOutSize;
            }
            else
            {
                // The size grows with the target: MinSize 5, Target.Size 3 and SizeFactor 1 give
                // 8. Zooming out ignores the target's size.
                desiredSize = MinSize + Target.Size * SizeFactor;
            }
            camera.orthographicSize = Mathf.SmoothDamp(camera.orthographicSize, desiredSize, ref sizeCurrentVelocity, SmoothTime);
        }
        
        #endregion
    }
}
