// Stand-in for UnityEngine.Physics (Unity physics module): ray casts against the live scenes' colliders.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (RaycastHit hit in AllHits(ray, maxDistance))
            {
                if (!found || hit.distance < hitInfo.distance)
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity)
        {
            RaycastHit hit;
            return Raycast(ray, out hit, maxDistance);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            Ray ray = new Ray();
            ray.origin = origin;
            ray.direction = direction;
            return Raycast(ray, out hitInfo, maxDistance);
        }

        // Every hit, nearest first (Unity leaves the order open).
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity)
        {
            List<RaycastHit> hits = AllHits(ray, maxDistance);
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        static List<RaycastHit> AllHits(Ray ray, float maxDistance)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (GameObject root in Engine.LiveRoots())
            {
                if (root == null)
                {
                    continue;
                }
                foreach (Collider collider in root.transform.GetComponentsInChildren<Collider>(true))
                {
                    RaycastHit hit;
                    if (collider.Raycast(ray, out hit, maxDistance))
                    {
                        hits.Add(hit);
                    }
                }
            }
            return hits;
        }
    }
}
