/*
 * Moves this object each frame to the camera target's position, or to the target's parent when the
 * target asks for that, with the height pinned at -10.
 */
using UnityEngine;

namespace Elnetec
{
    /// <summary>
    /// Used for the audio listener, which follows the current camera target.
    /// </summary>
    public class FollowCurrentCameraTarget : MonoBehaviour
    {
        public FollowingCamera FollowingCamera;

        #region MonoBehaviour Methods

        /// <summary>
        /// LateUpdate runs after every Update, so the target's movement for this frame is already
        /// applied.
        /// </summary>
        void LateUpdate()
        {
            if (!FollowingCamera.Target)
            {
                return;
            }
            var followedTransform = FollowingCamera.Target.transform;
            if (FollowingCamera.Target.AudioListenerShouldFollowParent)
            {
                followedTransform = FollowingCamera.Target.transform.parent;
            }
            var position = followedTransform.position;
            position.y = -10;
            transform.position = position;
        }

        #endregion
    }
}
