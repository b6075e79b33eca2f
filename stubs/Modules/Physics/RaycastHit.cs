// Stand-in for UnityEngine.RaycastHit (Unity physics module): the distance along the ray to a hit.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public float distance { get; set; }
    }
}
