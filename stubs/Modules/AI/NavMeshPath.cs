// Stand-in for UnityEngine.AI.NavMeshPath and NavMeshPathStatus (Unity AI module): a path's corners and status.
namespace UnityEngine.AI
{
    public enum NavMeshPathStatus
    {
        PathComplete = 0,
        PathPartial = 1,
        PathInvalid = 2
    }

    public sealed class NavMeshPath
    {
        Vector3[] points = new Vector3[0];
        NavMeshPathStatus pathStatus = NavMeshPathStatus.PathInvalid;

        public Vector3[] corners
        {
            get { return (Vector3[])points.Clone(); }
        }

        public NavMeshPathStatus status
        {
            get { return pathStatus; }
        }

        public void ClearCorners()
        {
            points = new Vector3[0];
            pathStatus = NavMeshPathStatus.PathInvalid;
        }

        internal void Set(Vector3[] newCorners, NavMeshPathStatus newStatus)
        {
            points = newCorners;
            pathStatus = newStatus;
        }

        internal int CornerCount
        {
            get { return points.Length; }
        }

        public override string ToString()
        {
            return "NavMeshPath(" + pathStatus + ", " + points.Length + " corners)";
        }
    }
}
