// Stand-in for UnityEngine.RaycastHit (Unity physics module): what a ray hit.
namespace UnityEngine
{
    public struct RaycastHit
    {
        Collider hitCollider;

        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }

        public Collider collider
        {
            get { return hitCollider; }
            internal set { hitCollider = value; }
        }
    }
}
