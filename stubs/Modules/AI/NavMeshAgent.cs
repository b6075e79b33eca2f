// Stand-in for UnityEngine.AI.NavMeshAgent (Unity AI module): walks its path's corners at its speed each frame.
using System;

namespace UnityEngine.AI
{
    public sealed class NavMeshAgent : Behaviour
    {
        const float SnapDistance = 1f;

        float agentSpeed = 3.5f;
        int agentAreaMask = NavMesh.AllAreas;
        bool agentUpdateRotation = true;
        bool agentIsStopped;
        Vector3 agentVelocity;
        Vector3 agentDestination;

        // Current path: its corners and the index of the corner walked towards.
        Vector3[] corners;
        NavMeshPathStatus currentStatus = NavMeshPathStatus.PathInvalid;
        int nextCorner;

        public float speed
        {
            get { return agentSpeed; }
            set { agentSpeed = value; }
        }

        public int areaMask
        {
            get { return agentAreaMask; }
            set { agentAreaMask = value; }
        }

        public bool updateRotation
        {
            get { return agentUpdateRotation; }
            set { agentUpdateRotation = value; }
        }

        public bool isStopped
        {
            get { return agentIsStopped; }
            set { agentIsStopped = value; }
        }

        public Vector3 velocity
        {
            get { return agentVelocity; }
            // The value set is not used for moving and is overwritten by the next Update that
            // moves or stops the agent, unlike Unity, where setting it steers the agent.
            set { agentVelocity = value; }
        }

        public Vector3 destination
        {
            get { return agentDestination; }
            set { SetDestination(value); }
        }

        public bool hasPath
        {
            get { return corners != null && nextCorner < corners.Length; }
        }

        public Vector3 nextPosition
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        // The remaining path, starting at the agent's position, as Unity hands it out (a copy).
        public NavMeshPath path
        {
            get
            {
                NavMeshPath copy = new NavMeshPath();
                if (hasPath)
                {
                    Vector3[] rest = new Vector3[corners.Length - nextCorner + 1];
                    rest[0] = nextPosition;
                    Array.Copy(corners, nextCorner, rest, 1, corners.Length - nextCorner);
                    copy.Set(rest, currentStatus);
                }
                return copy;
            }
            set { SetPath(value); }
        }

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled)
            {
                return false;
            }
            NavMeshPath found = new NavMeshPath();
            if (!CalculatePath(target, found))
            {
                // An agent heads for the nearest point of the navmesh when the target lies off it.
                NavMeshHit hit;
                Vector3 start;
                if (!MeshPosition(out start)
                    || !NavMesh.SamplePosition(target, out hit, float.PositiveInfinity, agentAreaMask)
                    || !NavMesh.CalculatePath(start, hit.position, agentAreaMask, found))
                {
                    agentDestination = target;
                    return false;
                }
                if (found.status == NavMeshPathStatus.PathComplete)
                {
                    found.Set(found.corners, NavMeshPathStatus.PathPartial);
                }
            }
            // The path is in place at once here, while Unity may calculate it over later frames.
            SetPath(found);
            return true;
        }

        public bool SetPath(NavMeshPath newPath)
        {
            if (newPath == null || newPath.status == NavMeshPathStatus.PathInvalid || newPath.CornerCount == 0)
            {
                ResetPath();
                return false;
            }
            corners = newPath.corners;
            currentStatus = newPath.status;
            nextCorner = corners.Length > 1 ? 1 : 0;
            agentDestination = corners[corners.Length - 1];
            return true;
        }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            Vector3 start;
            if (!MeshPosition(out start))
            {
                path.ClearCorners();
                return false;
            }
            return NavMesh.CalculatePath(start, targetPosition, agentAreaMask, path);
        }

        // The agent's place on the navmesh: its position, or the nearest navmesh point within SnapDistance
        // (an agent standing just off the mesh is placed on it, as Unity does).
        bool MeshPosition(out Vector3 onMesh)
        {
            onMesh = nextPosition;
            if (NavMesh.IsOnNavMesh(onMesh, agentAreaMask))
            {
                return true;
            }
            NavMeshHit hit;
            if (NavMesh.SamplePosition(onMesh, out hit, SnapDistance, agentAreaMask))
            {
                onMesh = hit.position;
                return true;
            }
            return false;
        }

        public void ResetPath()
        {
            corners = null;
            nextCorner = 0;
            currentStatus = NavMeshPathStatus.PathInvalid;
        }

        public bool Warp(Vector3 newPosition)
        {
            ResetPath();
            agentVelocity = Vector3.zero;
            transform.position = newPosition;
            agentDestination = newPosition;
            // Always true here, even off the navmesh, while Unity returns false when it cannot
            // place the agent.
            return true;
        }

        private void OnDisable()
        {
            ResetPath();
            agentVelocity = Vector3.zero;
        }

        private void Update()
        {
            float deltaTime = Time.deltaTime;
            Vector3 position = nextPosition;
            if (!hasPath || agentIsStopped || agentSpeed <= 0f || deltaTime <= 0f)
            {
                if (!hasPath || agentIsStopped || agentSpeed <= 0f)
                {
                    agentVelocity = Vector3.zero;
                }
                return;
            }
            // The agent reaches full speed from the first frame, with no acceleration or obstacle
            // avoidance as in Unity.
            float step = agentSpeed * deltaTime;
            Vector3 start = position;
            Vector3 heading = Vector3.zero;
            while (hasPath)
            {
                Vector3 corner = corners[nextCorner];
                float d = Distance(position, corner);
                if (d > step)
                {
                    position = position + (corner - position) * (step / d);
                    heading = corner - start;
                    break;
                }
                step -= d;
                heading = corner - start;
                position = corner;
                nextCorner++;
            }
            if (!hasPath || (nextCorner == corners.Length - 1 && Distance(position, corners[nextCorner]) <= 0f))
            {
                ResetPath();
            }
            agentVelocity = (position - start) * (1f / deltaTime);
            nextPosition = position;
            if (agentUpdateRotation && (heading.x != 0f || heading.z != 0f))
            {
                float angle = (float)(Math.Atan2(heading.x, heading.z) * 180.0 / Math.PI);
                // The agent faces its heading at once, while Unity turns it at its angular speed.
                transform.rotation = Quaternion.AngleAxis(angle, new Vector3(0f, 1f, 0f));
            }
        }

        internal override void CopyStandInStateFrom(Component source)
        {
            base.CopyStandInStateFrom(source);
            NavMeshAgent other = source as NavMeshAgent;
            if (other == null)
            {
                return;
            }
            agentSpeed = other.agentSpeed;
            agentAreaMask = other.agentAreaMask;
            agentUpdateRotation = other.agentUpdateRotation;
            agentIsStopped = other.agentIsStopped;
        }

        static float Distance(Vector3 a, Vector3 b)
        {
            return NavMesh.Length(a.x - b.x, a.y - b.y, a.z - b.z);
        }
    }
}
