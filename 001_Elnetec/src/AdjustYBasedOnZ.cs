using UnityEngine;

namespace Elnetec
{
    /// <summary>
    /// Sets the height from the depth, so sprites further back draw behind those in front.
    /// </summary>
    public class AdjustYBasedOnZ : MonoBehaviour
    {
        public float Factor = 0.01f;

        public void Adjust()
        {
            var position = transform.position;
            position.y = -position.z * Factor;
            transform.position = position;
        }
    }
}
