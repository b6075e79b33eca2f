/*
 * Spawns and wires self-driving vehicles for the loaded map. When OnUnlockedSegmentsChanged
 * reports segments it has not seen before, each waypoint in such a segment that has a vehicle
 * config schedules InstantiateVehicle two frames later. That method creates the agent, hooks its
 * callbacks back to this manager and the other managers, and places it on the driving NavMesh.
 * DidLoadMap fills the waypoint array that both spawning and GetUnlockedWaypoints read, and
 * WillUnloadMap destroys the vehicles under VehiclesContainer and empties the agent list. A
 * game-mode listener registered in Awake toggles player control and colliders on all tracked
 * agents.
 */
using UnityEngine;
using System.Linq;
using DarkTonic.MasterAudio;
using System.Collections.Generic;
using System;

namespace Elnetec
{
    public class VehicleManager : DebuggableMonoBehaviour,
        IUnlockedSegmentsChangedListener,
        IMapLoadingListener
    {
        /// <summary>
        /// When set, replaces both the prefab and the color passed to every InstantiateVehicle
        /// call.
        /// </summary>
        public GameObject DebugForceVehiclePrefab;
        public Color DebugForceVehicleColor;

        [Header("Vehicle Tapped Listeners")]
        public MonoBehaviour[] Listeners;

        [Header("Sound")]
        public GameObject VehicleAudioSourcePrefab;
        public string VehicleAudioBus;

        [Header("Vehicle Agents")]
        public GameObject VehiclesContainer;
        public Vector3 VehicleSpriteOffset = Vector3.zero;
        public SelfDrivingConfig SelfDrivingConfig;

        [Header("Managers")]
        public GameModeManager GameModeManager;
        public MapManager MapManager;
        public RoadTileManager RoadTileManager;
        public WalkingPlayerManager WalkingPlayerManager;

        [Header("Move Offscreen Vehicles")]
        public bool MoveOffscreenVehicles = true;
        public float MoveOffscreenVehiclesMinDistance = 20f;
        public float MoveOffscreenVehiclesPeriod = 3f;
        /// <summary>
        /// Filled by DidLoadMap and empty until a map loads, so segment changes before that spawn
        /// nothing.
        /// </summary>
        private SelfDrivingWaypoint[] waypoints = new SelfDrivingWaypoint[0];
        /// <summary>
        /// Holds the segment list from the previous OnUnlockedSegmentsChanged call and is used to
        /// detect which segments are new.
        /// </summary>
        private string[] unlockedSegments = new string[0];

        /// <summary>
        /// Holds every vehicle created since the last map unload, whether active or not. It is
        /// created in Awake and replaced on unload.
        /// </summary>
        private List<VehicleAgent> vehicleAgents;

        /// <summary>
        /// Each entry in Listeners is cast to IVehicleTappedListener and notified in array order.
        /// </summary>
        public void OnVehicleTapped(VehicleAgent vehicleAgent)
        {
            foreach (MonoBehaviour listener in Listeners)
            {
                ((listener as IVehicleTappedListener)).OnVehicleTapped(vehicleAgent);
            }
        }

        /// <summary>
        /// The new vehicle is left inactive with its driver hidden. The delegates below capture
        /// this agent and this manager, so each time the vehicle calls them they read live state:
        /// game mode, player position, bus volume and unlocked waypoints.
        /// </summary>
        public void InstantiateVehicle(GameObject prefab, Color color, SelfDrivingWaypoint startingWaypoint)
        {
            if (DebugForceVehiclePrefab)
            {
                prefab = DebugForceVehiclePrefab;
                color = DebugForceVehicleColor;
            }

            GameObject vehicleInstance = prefab.InstantiateAsChild(VehiclesContainer);
            vehicleInstance.SetActive(false);
            VehicleAgent vehicleAgent = vehicleInstance.GetComponent<VehicleAgent>();
            vehicleAgents.Add(vehicleAgent);
            foreach (Transform t in vehicleAgent.TransformToRotate)
            {
                // The offset is added to each TransformToRotate local position once per vehicle.
                t.localPosition += VehicleSpriteOffset;
            }
            vehicleAgent.SetColor(color);

            vehicleAgent.Driver.SetActive(false);

            vehicleAgent.OnTapped = delegate () { OnVehicleTapped(vehicleAgent); };
            vehicleAgent.GetCrossings = delegate () { return RoadTileManager.GetUnlockedCrossings(); };
            vehicleAgent.ShouldShowChatBubble = delegate ()
            {
                if (GameModeManager.CurrentMode != GameMode.Walking)
                {
                    return false;
                }

                Vector3 vehiclePosition = vehicleAgent.transform.position;
                Vector3 playerPosition = WalkingPlayerManager.WalkingPlayerPosition;
                // The player's height is set to the vehicle's so only horizontal distance counts,
                // and squared lengths are compared to avoid a square root. With
                // DistanceToShowChatBubble 3, a horizontal offset of (2, 2) gives 8 < 9 and the
                // bubble shows.
                playerPosition.y = vehiclePosition.y;
                if ((vehiclePosition - playerPosition).sqrMagnitude < SelfDrivingConfig.DistanceToShowChatBubble * SelfDrivingConfig.DistanceToShowChatBubble)
                {
                    return true;
                }
                return false;
            };
            vehicleAgent.CreateAudioSource = delegate (VehicleAgent va)
                {
                    GameObject go = VehicleAudioSourcePrefab.InstantiateAsChild(va.transform);
                    go.transform.localPosition = Vector3.zero;
                    return go.GetComponent<AudioSource>();
                };
            // The bus is looked up once here, but the delegate reads its volume on each call, so
            // later changes to the bus volume reach the vehicle.
            GroupBus audioBus = MasterAudio.GrabBusByName(VehicleAudioBus);
            vehicleAgent.GetMasterVolume = delegate () { return audioBus.volume; };

            SelfDrivingVehicleControl selfDrivingVehicleControl = vehicleAgent.GetComponent<SelfDrivingVehicleControl>();
            selfDrivingVehicleControl.Config = SelfDrivingConfig;
            selfDrivingVehicleControl.GetUnlockedWaypoints = delegate () { return GetUnlockedWaypoints(); };
            // Ignored while the vehicle is inactive or disabled. Otherwise the waypoint is snapped
            // to the driving NavMesh and a path from the vehicle's current position is assigned;
            // on failure an error is logged and the previous path stays.
            selfDrivingVehicleControl.SetDestinationToWaypoint = delegate (SelfDrivingWaypoint waypoint)
            {
                if (!vehicleAgent.isActiveAndEnabled)
                {
                    return;
                }

                Vector3? position = GetPositionOnNavMeshForSelfDrivingWaypoint(waypoint);
                if (position != null)
                {
                    UnityEngine.AI.NavMeshPath path = MapManager.CalculateDrivingPath(vehicleAgent.transform.position, position.Value);
                    if (path != null)
                    {
                        vehicleAgent.path = path;
                    }
                    else
                    {
                        DebugLogError("No path found from vehicle '" + vehicleAgent + "' to waypoint: " + waypoint,
                            waypoint);
                    }
                }
                else
                {
                    DebugLogError("No navmesh position found for waypoint: " + waypoint,
                        waypoint);
                }
            };
            // Filters at call time, so vehicles that are still inactive after instantiation are
            // not reported to other vehicles.
            selfDrivingVehicleControl.GetVehicleAgents = delegate () { return vehicleAgents.Where(a => a.isActiveAndEnabled).ToArray(); };
            selfDrivingVehicleControl.StartingWaypoint = startingWaypoint;

            // The NavMeshAgent is enabled only after the vehicle has been moved onto the NavMesh.
            // If no position is found, the agent stays disabled.
            Vector3? positionOnNavMesh = GetPositionOnNavMeshForSelfDrivingWaypoint(startingWaypoint);
            if (positionOnNavMesh != null)
            {
                vehicleAgent.transform.position = positionOnNavMesh.Value;
                vehicleAgent.navMeshAgent.enabled = true;
            }
            else
            {
                DebugLogError("No NavMesh position for waypoint: " + startingWaypoint,
                    startingWaypoint);
            }
        }

        void Awake()
        {
            vehicleAgents = new List<VehicleAgent>();

            // On every mode change, PlayerVehicleControl is controllable only in Driving mode.
            // Colliders are on for all vehicles in Walking mode, only on the player's vehicle in
            // Driving mode, and off in any other mode.
            GameModeManager.RegisterGameModeChangeListener(delegate ()
            {
                VehicleAgent playerControlledVehicleAgent = WalkingPlayerManager.PlayerControlledVehicleAgent;

                foreach (VehicleAgent vehicleAgent in vehicleAgents)
                {
                    PlayerVehicleControl playerVehicleControl = vehicleAgent.GetComponent<PlayerVehicleControl>();
                    if (playerVehicleControl)
                    {
                        playerVehicleControl.Controllable = GameModeManager.CurrentMode == GameMode.Driving;
                    }

                    vehicleAgent.GetComponent<Collider>().enabled =
                        GameModeManager.CurrentMode == GameMode.Walking ||
                        (GameModeManager.CurrentMode == GameMode.Driving && vehicleAgent == playerControlledVehicleAgent);
                }
            });
        }

        public void WillUnloadMap(Map map)
        {
            // Vehicles are destroyed through the container's children rather than through the
            // list. The waypoints and unlockedSegments arrays are kept.
            VehiclesContainer.DestroyChildren();
            vehicleAgents = new List<VehicleAgent>();
        }

        public void DidLoadMap(Map map)
        {
            // Only components on active objects are returned, because GetComponentsInChildren is
            // called without includeInactive.
            waypoints = map.WaypointContainer.GetComponentsInChildren<SelfDrivingWaypoint>();
        }

        /// <summary>
        /// Returns null when MapManager finds no driving position near the waypoint; every caller
        /// here logs an error in that case.
        /// </summary>
        public Vector3? GetPositionOnNavMeshForSelfDrivingWaypoint(SelfDrivingWaypoint waypoint)
        {
            return MapManager.GetDrivingPositionNearPosition(waypoint.transform.position,
                0f, 0f,
                10f);
        }

        public void OnUnlockedSegmentsChanged(string[] newUnlockedSegments)
        {
            // Example: previous {A} and new {A, B} give newly unlocked {B}. Each waypoint whose
            // SegmentName is B and which has at least one vehicle config spawns its first config
            // only. Segments that drop out of the list leave their vehicles in place.
            string[] newlyUnlockedSegments = newUnlockedSegments.Where(s => !unlockedSegments.Contains(s)).ToArray();
            for (int i = 0; i < waypoints.Length; i++)
            {
                SelfDrivingWaypoint waypoint = waypoints[i];
                if (newlyUnlockedSegments.Contains(waypoint.SegmentName) && waypoint.Vehicles.Length > 0)
                {
                    SelfDrivingWaypoint.VehicleConfig vehicleConfig = waypoint.Vehicles[0];
                    // waypoint and vehicleConfig are declared inside the loop, so each delayed
                    // delegate captures its own pair.
                    this.CallAfterFrames(2, delegate ()
                    {
                        InstantiateVehicle(vehicleConfig.Prefab, vehicleConfig.Color, waypoint);
                    });
                }
            }

            // Replaced only after the loop, so the next call compares against this list.
            unlockedSegments = newUnlockedSegments;
        }

        public SelfDrivingWaypoint[] GetUnlockedWaypoints()
        {
            // Matches each waypoint's parent object name, not its SegmentName, against the current
            // unlocked list.
            return waypoints.Where(p => unlockedSegments.Contains(p.transform.parent.name)).ToArray();
        }
    }
}
