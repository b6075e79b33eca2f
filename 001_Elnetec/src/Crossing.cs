using UnityEngine;

namespace Elnetec
{
    /// <summary>
    /// Used on TransformPath objects around a road tile, as cross points for roads and sidewalks.
    /// </summary>
    public class Crossing : DebuggableMonoBehaviour
    {
        /// <summary>
        /// Set in the scene; OnDrawGizmos reads its CurrentState on every gizmo pass without a null
        /// check.
        /// </summary>
        public RoadTile RoadTile;

        /// <summary>
        /// Counts are never clamped, so an Exit without a matching Enter leaves them negative and
        /// logs an error.
        /// </summary>
        private int numberOfVehicles;
        private int numberOfPedestrians;

        #region Computed Properties

        /// <summary>
        /// The crossing's local +X axis in world space; both the gizmo and the side test treat it
        /// as the road's direction.
        /// </summary>
        public Vector3 RoadDirection
        {
            get { return transform.TransformDirection(Vector3.right); }
        }

        #endregion

        #region Editor Callbacks

        void OnDrawGizmosSelected()
        {
            var end = transform.position + RoadDirection;
            Gizmos.DrawLine(transform.TransformPoint(new Vector3(0, 0, -0.1f)), end);
            Gizmos.DrawLine(transform.TransformPoint(Vector3.zero), end);
            Gizmos.DrawLine(transform.TransformPoint(new Vector3(0, 0, 0.1f)), end);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Every EnterVehicle needs exactly one ExitVehicle, or the crossing stays closed to
        /// pedestrians.
        /// </summary>
        public void EnterVehicle(Transform debug)
        {
            DebugLog("Vehicle entered: " + debug, debug);
            numberOfVehicles += 1;
        }

        public void ExitVehicle(Transform debug)
        {
            DebugLog("Vehicle exited: " + debug, debug);
            numberOfVehicles -= 1;
            if (numberOfVehicles < 0)
            {
                DebugLogError("numberOfVehicles = " + numberOfVehicles);
            }
        }

        /// <summary>
        /// Every EnterPedestrian needs exactly one ExitPedestrian, or the crossing stays closed to
        /// vehicles.
        /// </summary>
        public void EnterPedestrian(Transform debug)
        {
            DebugLog("Pedestrian entered: " + debug, debug);
            numberOfPedestrians += 1;
        }

        public void ExitPedestrian(Transform debug)
        {
            DebugLog("Pedestrian exited: " + debug, debug);
            numberOfPedestrians -= 1;
            if (numberOfPedestrians < 0)
            {
                DebugLogError("numberOfPedestrians = " + numberOfPedestrians);
            }
        }

        /// <summary>
        /// Is this crossing open for vehicles to pass?
        /// </summary>
        public bool OpenForVehicles()
        {
            // Any nonzero count, including a negative one after unmatched exits, closes the
            // crossing to vehicles.
            return numberOfPedestrians == 0;
        }

        /// <summary>
        /// Is this crossing open for pedestrians to use?
        /// </summary>
        public bool OpenForPedestrians()
        {
            return numberOfVehicles == 0;
        }

        /// <summary>
        /// The limit is 9 in squared units, so the range is a 3-unit radius on the horizontal
        /// plane; a point exactly 3 away is out of range.
        /// </summary>
        public bool IsPositionInRange(Vector3 position)
        {
            // Ignore the vertical dimension when checking distance.
            position.y = transform.position.y;

            // Use sqr distance for better performance.
            return (position - transform.position).sqrMagnitude < 9f;
        }

        /// <summary>
        /// True when start and end lie on opposite sides of the line through this crossing along
        /// RoadDirection. A point exactly on the line counts as right, not left.
        /// </summary>
        public bool IsPathSegmentCrossingSides(Vector3 start, Vector3 end)
        {
            var centerPosition = transform.position;
            var roadDirection = RoadDirection;
            var startIsLeft = ToTheLeft(start - centerPosition, roadDirection);
            var endIsLeft = ToTheLeft(end - centerPosition, roadDirection);
            return startIsLeft != endIsLeft;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns true if v1 is to the left of v2
        /// 
        /// To find out if an object is to the left or the right you need to decide out of two forward vectors. A cross-product between the forward vector and a vector from the object to the target will provide there relatvetive position. 
        /// 
        /// Taken from this thread here: 
        /// http://forum.unity3d.com/threads/left-right-test-function.33974/#post-221045
        /// 
        /// </summary>
        private bool ToTheLeft(Vector3 v1, Vector3 v2)
        {
            // The Y component of the cross product v1 × v2 is v1.z*v2.x - v1.x*v2.z, so this is
            // true when that Y is positive. For example, v1 = (0,0,1) and v2 = (1,0,0) give 0 - 1
            // = -1, which is true.
            return (v1.x * v2.z) - (v1.z * v2.x) < 0f;
        }

        #endregion


        #region Gizmos

        void OnDrawGizmos()
        {
            // Gizmos show only on tiles in the UnlockedWithCrossing state.
            if (RoadTile.CurrentState != RoadTile.State.UnlockedWithCrossing)
            {
                return;
            }
            var color = Color.white;
            if (!OpenForVehicles())
            {
                color = Color.blue;
            }
            // Cyan is checked last, so it wins when both counts are nonzero.
            if (!OpenForPedestrians())
            {
                color = Color.cyan;
            }
            color.a = 0.8f;
            Gizmos.color = color;
            Gizmos.DrawSphere(transform.position, 0.5f);
        }

        #endregion
    }
}
