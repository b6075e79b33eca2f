using UnityEngine;

namespace Elnetec
{
    /// <summary>
    /// Something the FollowingCamera can follow; Size widens the camera's view.
    /// </summary>
    public class CameraTarget : MonoBehaviour
    {
        public float Size;
        public bool AudioListenerShouldFollowParent;
    }
}
