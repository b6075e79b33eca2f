// Stand-in for UnityEngine.AI.NavMesh (Unity AI module): a navmesh of host-registered rectangles on the ground plane.
using System;
using System.Collections.Generic;

namespace UnityEngine.AI
{
    /// <summary>
    /// Area numbers come from the host's registration order, so index 0 is whichever name was added
    /// first and no built-in area such as Walkable exists, as it does in Unity. An area numbered 32
    /// or more matches no mask. Every rectangle lies flat at y = 0, so sampled points and path
    /// corners always come back with y = 0.
    /// </summary>
    public static class NavMesh
    {
        public const int AllAreas = -1;

        // A point counts as lying on a rectangle when its x,z are inside and it is at most this far above or below y = 0.
        internal const float HeightTolerance = 1f;
        const float Epsilon = 1e-4f;

        struct Area
        {
            public float xMin;
            public float xMax;
            public float zMin;
            public float zMax;
            public int index;
        }

        static readonly List<Area> areas = new List<Area>();
        static readonly List<string> areaNames = new List<string>();

        // Host API: registers a rectangle (x, z on the ground plane, y = 0) belonging to the named area.
        public static void AddStandInArea(Rect xzRect, string areaName)
        {
            if (areaName == null)
            {
                throw new ArgumentNullException("areaName");
            }
            int index = areaNames.IndexOf(areaName);
            if (index < 0)
            {
                areaNames.Add(areaName);
                index = areaNames.Count - 1;
            }
            Area area = new Area();
            area.xMin = Math.Min(xzRect.xMin, xzRect.xMax);
            area.xMax = Math.Max(xzRect.xMin, xzRect.xMax);
            area.zMin = Math.Min(xzRect.yMin, xzRect.yMax);
            area.zMax = Math.Max(xzRect.yMin, xzRect.yMax);
            area.index = index;
            areas.Add(area);
        }

        internal static void ResetStandIn()
        {
            areas.Clear();
            areaNames.Clear();
        }

        public static int GetAreaFromName(string areaName)
        {
            return areaName == null ? -1 : areaNames.IndexOf(areaName);
        }

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            // Only hit.position is filled, where Unity also sets the hit's distance, normal, mask
            // and hit flag; the distance compared here is to the nearest point of a flat
            // rectangle.
            hit = new NavMeshHit();
            hit.position = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
            int best = -1;
            float bestDistance = float.PositiveInfinity;
            Vector3 bestPoint = Vector3.zero;
            for (int i = 0; i < areas.Count; i++)
            {
                if (!InMask(areas[i].index, areaMask))
                {
                    continue;
                }
                Vector3 p = ClosestPoint(areas[i], sourcePosition);
                float d = Length(p.x - sourcePosition.x, p.y - sourcePosition.y, p.z - sourcePosition.z);
                if (d < bestDistance)
                {
                    best = i;
                    bestDistance = d;
                    bestPoint = p;
                }
            }
            if (best < 0 || bestDistance > maxDistance)
            {
                return false;
            }
            hit.position = bestPoint;
            return true;
        }

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }
            List<Vector3> corners;
            NavMeshPathStatus status;
            bool found = Solve(sourcePosition, targetPosition, areaMask, out corners, out status);
            path.Set(found ? corners.ToArray() : new Vector3[0], found ? status : NavMeshPathStatus.PathInvalid);
            return found;
        }

        internal static bool IsOnNavMesh(Vector3 position, int areaMask)
        {
            for (int i = 0; i < areas.Count; i++)
            {
                if (InMask(areas[i].index, areaMask) && Contains(areas[i], position))
                {
                    return true;
                }
            }
            return false;
        }

        // Finds the rectangles under source and target and walks the overlap graph between them (Dijkstra,
        // each rectangle entered at the point where the path crosses into it). A target that cannot be
        // reached gives a partial path to the reachable point nearest to it, as Unity does.
        static bool Solve(Vector3 source, Vector3 target, int mask, out List<Vector3> corners, out NavMeshPathStatus status)
        {
            corners = null;
            status = NavMeshPathStatus.PathInvalid;
            int n = areas.Count;
            bool targetOnMesh = false;
            float[] dist = new float[n];
            Vector2[] entry = new Vector2[n];
            int[] previous = new int[n];
            bool[] done = new bool[n];
            bool anyStart = false;
            Vector2 src = new Vector2(source.x, source.z);
            Vector2 dst = new Vector2(target.x, target.z);
            for (int i = 0; i < n; i++)
            {
                dist[i] = float.PositiveInfinity;
                previous[i] = -1;
                if (!InMask(areas[i].index, mask))
                {
                    done[i] = true;
                    continue;
                }
                if (Contains(areas[i], source))
                {
                    dist[i] = 0f;
                    entry[i] = src;
                    anyStart = true;
                }
                if (Contains(areas[i], target))
                {
                    targetOnMesh = true;
                }
            }
            if (!anyStart || !targetOnMesh)
            {
                return false;
            }
            while (true)
            {
                int current = -1;
                for (int i = 0; i < n; i++)
                {
                    if (!done[i] && !float.IsPositiveInfinity(dist[i]) && (current < 0 || dist[i] < dist[current]))
                    {
                        current = i;
                    }
                }
                if (current < 0)
                {
                    break;
                }
                done[current] = true;
                for (int j = 0; j < n; j++)
                {
                    if (done[j] || !Touch(areas[current], areas[j]))
                    {
                        continue;
                    }
                    Vector2 crossing = CrossPoint(entry[current], dst, Overlap(areas[current], areas[j]));
                    float d = dist[current] + Distance(entry[current], crossing);
                    if (d < dist[j])
                    {
                        dist[j] = d;
                        entry[j] = crossing;
                        previous[j] = current;
                    }
                }
            }
            int end = -1;
            float endCost = float.PositiveInfinity;
            for (int i = 0; i < n; i++)
            {
                if (float.IsPositiveInfinity(dist[i]) || !Contains(areas[i], target))
                {
                    continue;
                }
                float cost = dist[i] + Distance(entry[i], dst);
                if (cost < endCost)
                {
                    end = i;
                    endCost = cost;
                }
            }
            Vector2 endPoint = dst;
            status = NavMeshPathStatus.PathComplete;
            if (end < 0)
            {
                float nearest = float.PositiveInfinity;
                for (int i = 0; i < n; i++)
                {
                    if (float.IsPositiveInfinity(dist[i]))
                    {
                        continue;
                    }
                    Vector2 p = Clamp(dst, areas[i].xMin, areas[i].xMax, areas[i].zMin, areas[i].zMax);
                    float d = Distance(p, dst);
                    if (d < nearest - Epsilon || (d < nearest + Epsilon && end >= 0 && dist[i] < dist[end]))
                    {
                        nearest = d;
                        end = i;
                        endPoint = p;
                    }
                }
                status = NavMeshPathStatus.PathPartial;
            }
            // The corners are one crossing point per shared edge or overlap, dropped only where
            // they repeat or fall on one straight line, whereas Unity pulls its corners tight
            // around the mesh edges.
            List<int> chain = new List<int>();
            for (int i = end; i >= 0; i = previous[i])
            {
                chain.Insert(0, i);
            }
            List<Vector2> points = new List<Vector2>();
            points.Add(src);
            Vector2 last = src;
            for (int k = 0; k + 1 < chain.Count; k++)
            {
                Vector2 c = CrossPoint(last, endPoint, Overlap(areas[chain[k]], areas[chain[k + 1]]));
                points.Add(c);
                last = c;
            }
            points.Add(endPoint);
            corners = new List<Vector3>();
            for (int i = 0; i < points.Count; i++)
            {
                Vector2 p = points[i];
                if (corners.Count > 0)
                {
                    Vector3 q = corners[corners.Count - 1];
                    if (Length(p.x - q.x, 0f, p.y - q.z) < Epsilon && i < points.Count - 1)
                    {
                        continue;
                    }
                    if (Length(p.x - q.x, 0f, p.y - q.z) < Epsilon)
                    {
                        corners.RemoveAt(corners.Count - 1);
                    }
                }
                if (corners.Count >= 2 && Collinear(corners[corners.Count - 2], corners[corners.Count - 1], p))
                {
                    corners.RemoveAt(corners.Count - 1);
                }
                corners.Add(new Vector3(p.x, 0f, p.y));
            }
            if (corners.Count == 1)
            {
                corners.Add(corners[0]);
            }
            return true;
        }

        static bool InMask(int index, int mask)
        {
            return index < 32 && (mask & (1 << index)) != 0;
        }

        static bool Contains(Area a, Vector3 p)
        {
            return p.x >= a.xMin - Epsilon && p.x <= a.xMax + Epsilon
                && p.z >= a.zMin - Epsilon && p.z <= a.zMax + Epsilon
                && Math.Abs(p.y) <= HeightTolerance;
        }

        static bool Touch(Area a, Area b)
        {
            return a.xMin <= b.xMax + Epsilon && b.xMin <= a.xMax + Epsilon
                && a.zMin <= b.zMax + Epsilon && b.zMin <= a.zMax + Epsilon;
        }

        // The overlap of two touching rectangles as (xMin, xMax, zMin, zMax); a shared edge gives a line.
        static float[] Overlap(Area a, Area b)
        {
            float xMin = Math.Max(a.xMin, b.xMin);
            float xMax = Math.Min(a.xMax, b.xMax);
            float zMin = Math.Max(a.zMin, b.zMin);
            float zMax = Math.Min(a.zMax, b.zMax);
            if (xMax < xMin)
            {
                xMin = xMax = (xMin + xMax) / 2f;
            }
            if (zMax < zMin)
            {
                zMin = zMax = (zMin + zMax) / 2f;
            }
            return new float[] { xMin, xMax, zMin, zMax };
        }

        // A point inside the overlap: its centre taken to the nearest point of the line from -> to, kept inside.
        static Vector2 CrossPoint(Vector2 from, Vector2 to, float[] o)
        {
            Vector2 centre = new Vector2((o[0] + o[1]) / 2f, (o[2] + o[3]) / 2f);
            float dx = to.x - from.x;
            float dy = to.y - from.y;
            float lengthSquared = dx * dx + dy * dy;
            Vector2 onLine = from;
            if (lengthSquared > 0f)
            {
                float t = ((centre.x - from.x) * dx + (centre.y - from.y) * dy) / lengthSquared;
                t = Math.Max(0f, Math.Min(1f, t));
                onLine = new Vector2(from.x + dx * t, from.y + dy * t);
            }
            return Clamp(onLine, o[0], o[1], o[2], o[3]);
        }

        static Vector2 Clamp(Vector2 p, float xMin, float xMax, float zMin, float zMax)
        {
            return new Vector2(Math.Max(xMin, Math.Min(xMax, p.x)), Math.Max(zMin, Math.Min(zMax, p.y)));
        }

        static Vector3 ClosestPoint(Area a, Vector3 p)
        {
            return new Vector3(Math.Max(a.xMin, Math.Min(a.xMax, p.x)), 0f, Math.Max(a.zMin, Math.Min(a.zMax, p.z)));
        }

        static bool Collinear(Vector3 a, Vector3 b, Vector2 c)
        {
            float abx = b.x - a.x;
            float abz = b.z - a.z;
            float bcx = c.x - b.x;
            float bcz = c.y - b.z;
            float cross = abx * bcz - abz * bcx;
            float scale = Length(abx, 0f, abz) * Length(bcx, 0f, bcz);
            return scale > 0f && Math.Abs(cross) <= 1e-5f * scale && abx * bcx + abz * bcz > 0f;
        }

        static float Distance(Vector2 a, Vector2 b)
        {
            return Length(a.x - b.x, 0f, a.y - b.y);
        }

        internal static float Length(float x, float y, float z)
        {
            return (float)Math.Sqrt(x * x + y * y + z * z);
        }
    }
}
