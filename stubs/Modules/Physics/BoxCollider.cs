// Stand-in for UnityEngine.BoxCollider (Unity physics module): a box whose world bounds take ray tests.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        Vector3 boxCenter = Vector3.zero;
        Vector3 boxSize = Vector3.one;

        public Vector3 center
        {
            get { return boxCenter; }
            set { boxCenter = value; }
        }

        public Vector3 size
        {
            get { return boxSize; }
            set { boxSize = value; }
        }

        /// <summary>
        /// This takes the axis-aligned bounds of the transformed corners, so a rotated box is
        /// ray-tested as its larger enclosing box, while Unity tests the oriented box.
        /// </summary>
        void WorldBox(out Vector3 min, out Vector3 max)
        {
            min = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
            max = new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);
            for (int i = 0; i < 8; i++)
            {
                Vector3 local = new Vector3(
                    boxCenter.x + ((i & 1) == 0 ? -0.5f : 0.5f) * boxSize.x,
                    boxCenter.y + ((i & 2) == 0 ? -0.5f : 0.5f) * boxSize.y,
                    boxCenter.z + ((i & 4) == 0 ? -0.5f : 0.5f) * boxSize.z);
                Vector3 p = transform.TransformPoint(local);
                min = new Vector3(System.Math.Min(min.x, p.x), System.Math.Min(min.y, p.y), System.Math.Min(min.z, p.z));
                max = new Vector3(System.Math.Max(max.x, p.x), System.Math.Max(max.y, p.y), System.Math.Max(max.z, p.z));
            }
        }

        internal override bool Intersect(Vector3 origin, Vector3 direction, out float distance)
        {
            Vector3 min;
            Vector3 max;
            WorldBox(out min, out max);
            return IntersectBox(min, max, origin, direction, out distance);
        }

        internal override void CopyStandInStateFrom(Component source)
        {
            base.CopyStandInStateFrom(source);
            BoxCollider other = source as BoxCollider;
            if (other != null)
            {
                boxCenter = other.boxCenter;
                boxSize = other.boxSize;
            }
        }
    }
}
