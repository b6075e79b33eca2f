using System;
using System.Linq;
using UnityEngine;

namespace Elnetec
{
    /// <summary>
    /// Drives its vehicle from waypoint to waypoint among the unlocked ones, keeping its distance
    /// to the vehicle ahead.
    /// </summary>
    public class SelfDrivingVehicleControl : MonoBehaviour
    {
        public float DistanceToVehicleAhead = 1.5f;
        public float ArrivalDistance = 0.5f;

        public SelfDrivingConfig Config;
        public Func<SelfDrivingWaypoint[]> GetUnlockedWaypoints;
        public Action<SelfDrivingWaypoint> SetDestinationToWaypoint;
        public Func<VehicleAgent[]> GetVehicleAgents;

        SelfDrivingWaypoint startingWaypoint;
        SelfDrivingWaypoint currentWaypoint;
        VehicleAgent vehicleAgent;
        float waitUntil;
        Vector3 drivingDirection = Vector3.forward;

        /// <summary>
        /// Setting the first waypoint shows the vehicle, which its manager keeps hidden until then.
        /// </summary>
        public SelfDrivingWaypoint StartingWaypoint
        {
            get { return startingWaypoint; }
            set
            {
                startingWaypoint = value;
                currentWaypoint = value;
                gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Stands still for the given time, then drives on to a new waypoint.
        /// </summary>
        public void WaitForSeconds(float seconds)
        {
            waitUntil = Time.time + seconds;
            vehicleAgent.ResetPath();
        }

        void Awake()
        {
            vehicleAgent = GetComponent<VehicleAgent>();
        }

        void Update()
        {
            var agent = vehicleAgent.navMeshAgent;
            if (!agent.enabled || Time.time < waitUntil)
            {
                return;
            }
            if (!agent.hasPath || (transform.position - agent.destination).sqrMagnitude < ArrivalDistance * ArrivalDistance)
            {
                var otherWaypoints = GetUnlockedWaypoints().Where(w => w != currentWaypoint).ToArray();
                if (otherWaypoints.Length > 0)
                {
                    currentWaypoint = otherWaypoints.RandomElement();
                    SetDestinationToWaypoint(currentWaypoint);
                }
            }
            agent.isStopped = IsVehicleAhead(agent.velocity);
        }

        bool IsVehicleAhead(Vector3 velocity)
        {
            // A stopped vehicle keeps looking the way it last drove.
            if (velocity.sqrMagnitude > 0.01f)
            {
                drivingDirection = velocity.normalized;
            }
            return GetVehicleAgents().Any(other =>
            {
                var offset = other.transform.position - transform.position;
                offset.y = 0f;
                // Only a vehicle going the same way is ahead in the lane; an oncoming one passes by.
                var otherControl = other.GetComponent<SelfDrivingVehicleControl>();
                return other != vehicleAgent && offset.sqrMagnitude < DistanceToVehicleAhead * DistanceToVehicleAhead && Vector3.Dot(offset, drivingDirection) > 0f
                    && (!otherControl || Vector3.Dot(otherControl.drivingDirection, drivingDirection) > 0f);
            });
        }
    }
}
