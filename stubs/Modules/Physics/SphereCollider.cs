// Stand-in for UnityEngine.SphereCollider (Unity physics module): a sphere taking ray tests.
using System;

namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        Vector3 sphereCenter = Vector3.zero;
        float sphereRadius = 0.5f;

        public Vector3 center
        {
            get { return sphereCenter; }
            set { sphereCenter = value; }
        }

        public float radius
        {
            get { return sphereRadius; }
            set { sphereRadius = value; }
        }

        float WorldRadius()
        {
            Vector3 s = LossyScale(transform);
            return sphereRadius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
        }

        internal override Bounds WorldBounds()
        {
            float r = WorldRadius();
            return new Bounds(transform.TransformPoint(sphereCenter), new Vector3(2f * r, 2f * r, 2f * r));
        }

        internal override bool Intersect(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Vector3 c = transform.TransformPoint(sphereCenter);
            float r = WorldRadius();
            Vector3 oc = origin - c;
            float b = oc.x * direction.x + oc.y * direction.y + oc.z * direction.z;
            float cc = oc.x * oc.x + oc.y * oc.y + oc.z * oc.z - r * r;
            float discriminant = b * b - cc;
            if (discriminant < 0f)
            {
                return false;
            }
            float root = (float)Math.Sqrt(discriminant);
            float t = -b - root;
            if (t < 0f)
            {
                if (-b + root < 0f)
                {
                    return false;
                }
                t = 0f;
            }
            distance = t;
            normal = Normalized(origin + direction * t - c);
            return true;
        }

        internal override void CopyStandInStateFrom(Component source)
        {
            base.CopyStandInStateFrom(source);
            SphereCollider other = source as SphereCollider;
            if (other != null)
            {
                sphereCenter = other.sphereCenter;
                sphereRadius = other.sphereRadius;
            }
        }
    }
}
