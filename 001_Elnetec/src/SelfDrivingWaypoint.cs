using UnityEngine;

namespace Elnetec
{
    /// <summary>
    /// A place self-driving vehicles drive to. It sits below an object named after its segment; the
    /// first vehicle config spawns a vehicle here when the segment unlocks.
    /// </summary>
    public class SelfDrivingWaypoint : MonoBehaviour
    {
        [System.Serializable]
        public class VehicleConfig
        {
            public GameObject Prefab;
            public Color Color = Color.white;
        }

        public string SegmentName;
        public VehicleConfig[] Vehicles = new VehicleConfig[0];
    }
}
