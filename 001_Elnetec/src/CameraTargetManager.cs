using System;

namespace Elnetec
{
    public class CameraTargetManager : DebuggableMonoBehaviour
    {
        public FollowingCamera FollowingCamera;

        /// <summary>
        /// Points the camera at the target and returns the action that points it back at the
        /// target it had before.
        /// </summary>
        public Action SetTemporaryCameraTarget(CameraTarget target)
        {
            var previousTarget = FollowingCamera.Target;
            FollowingCamera.Target = target;
            DebugLog("Temporary camera target: " + target);
            return () => FollowingCamera.Target = previousTarget;
        }
    }
}
