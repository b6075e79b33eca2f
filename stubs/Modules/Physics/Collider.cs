// Stand-in for UnityEngine.Collider (Unity physics module): its own enabled flag and ray tests.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        bool colliderEnabled = true;

        public bool enabled
        {
            get { return colliderEnabled; }
            set { colliderEnabled = value; }
        }

        // A disabled collider, or one on an inactive object, is not in the physics scene and is never hit.
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            if (!colliderEnabled || !gameObject.activeInHierarchy)
            {
                return false;
            }
            Vector3 origin = ray.origin;
            Vector3 direction = Normalized(ray.direction);
            if (direction.x == 0f && direction.y == 0f && direction.z == 0f)
            {
                return false;
            }
            float distance;
            if (!Intersect(origin, direction, out distance) || distance > maxDistance)
            {
                return false;
            }
            // Only the distance is filled in, while Unity's hit also carries the point, normal and
            // collider.
            hitInfo.distance = distance;
            return true;
        }

        internal virtual bool Intersect(Vector3 origin, Vector3 direction, out float distance)
        {
            // A collider type that does not override this is never hit here, unlike Unity.
            distance = 0f;
            return false;
        }

        internal override void CopyStandInStateFrom(Component source)
        {
            base.CopyStandInStateFrom(source);
            Collider other = source as Collider;
            if (other != null)
            {
                colliderEnabled = other.colliderEnabled;
            }
        }

        // The ray against an axis-aligned box (slab test); a ray starting inside hits at distance 0.
        internal static bool IntersectBox(Vector3 min, Vector3 max, Vector3 origin, Vector3 direction, out float distance)
        {
            float[] o = { origin.x, origin.y, origin.z };
            float[] d = { direction.x, direction.y, direction.z };
            float[] lo = { min.x, min.y, min.z };
            float[] hi = { max.x, max.y, max.z };
            float near = 0f;
            float far = float.PositiveInfinity;
            distance = 0f;
            for (int axis = 0; axis < 3; axis++)
            {
                if (Math.Abs(d[axis]) < 1e-12f)
                {
                    if (o[axis] < lo[axis] || o[axis] > hi[axis])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[axis] - o[axis]) / d[axis];
                float t2 = (hi[axis] - o[axis]) / d[axis];
                if (t1 > t2)
                {
                    float swap = t1;
                    t1 = t2;
                    t2 = swap;
                }
                if (t1 > near)
                {
                    near = t1;
                }
                far = Math.Min(far, t2);
                if (near > far)
                {
                    return false;
                }
            }
            // Here an origin inside the box gives near = 0 and a hit, while Unity does not report
            // a collider that the ray starts inside.
            distance = near;
            return true;
        }

        internal static Vector3 Normalized(Vector3 v)
        {
            float length = (float)Math.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
            return length > 0f ? new Vector3(v.x / length, v.y / length, v.z / length) : Vector3.zero;
        }
    }
}
