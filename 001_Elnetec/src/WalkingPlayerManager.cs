/*
 * Ties the walking player character to the loaded map. It decides where walking is permitted,
 * routes drag input to the walker or to the player-driven vehicle according to the game mode, and
 * animates hopping into and out of vehicles. DidLoadMap rebuilds the area lists, hides every
 * segment's allowed areas, scatters covering prefabs over their bounds and starts a
 * once-per-second position save, which WillUnloadMap stops. Segment unlocks bring a segment's
 * areas into allowedAreas and fade out the covering objects over them. Awake gives the walker
 * delegates that call back into these checks, and Update makes the walker wave after idle time.
 */
using System.Collections;
using System.Linq;
using System.Linq.Expressions;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.UI;
using UnityEngine.Tilemaps;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System;

namespace Elnetec
{
    /// <summary>
    /// The game mode held by GameModeManager decides which branch each listener callback takes;
    /// Transition mode falls through most of them.
    /// </summary>
    public class WalkingPlayerManager : DebuggableMonoBehaviour, IVehicleTappedListener, IMapLoadingListener, IUnlockedSegmentsChangedListener, IDragListener
    {
        /// <summary>
        /// Distance tolerances passed to the MapManager crossing, road and sidewalk tests in
        /// GetPositionType.
        /// </summary>
        public float CrossingCheckMaxDistance = 0.3f;
        public float RoadCheckMaxDistance = 1f;
        public float SidewalkCheckMaxDistance = 0.1f;
        /// <summary>
        /// When true, the walker's delegates report every position as allowed and as Offroad.
        /// </summary>
        public bool DebugAllowWalkingAnywhere = false;

        /// <summary>
        /// Margin added around the allowed areas' bounding box before the covering grid is laid,
        /// half on each side: 50 widens it by 25 to the left and 25 to the right.
        /// </summary>
        public float CoveringAreaExtraWidth = 50f;
        public float CoveringAreaExtraHeight = 50f;

        public WalkingPlayerAgent WalkingPlayerAgent;

        [Header("Allowed Areas")]
        public GameObject DisallowedAreasContainer;
        public GameObject[] CoveringPrefabs;
        /// <summary>
        /// Parent for covering instances; AdjustCoveringObjects scans its children.
        /// </summary>
        public GameObject CoveringContainer;
        /// <summary>
        /// Step of the covering placement loops in DidLoadMap; each must be positive for those
        /// loops to finish.
        /// </summary>
        public float CoveringGridWidth;
        public float CoveringGridHeight;
        /// <summary>
        /// Random jitter added to each covering instance per axis; the Y jitter sits on top of a
        /// base height of 100.
        /// </summary>
        public RandomFloat CoveringXOffset;
        public RandomFloat CoveringZOffset;
        public RandomFloat CoveringYOffset;
        /// <summary>
        /// Areas where walking is refused; replaced from the map's static decorations on load and
        /// extended through AddDisallowedArea.
        /// </summary>
        List<RectangularArea> disallowedAreas = new List<RectangularArea>();
        /// <summary>
        /// Holds only the areas of unlocked segments; it is empty after a map load until
        /// SegmentWillUnlock adds each segment's areas.
        /// </summary>
        List<RectangularArea> allowedAreas = new List<RectangularArea>();
        /// <summary>
        /// Alpha fade applied to a covering object before it is destroyed.
        /// </summary>
        public CurveAndDuration CoveringFadeOutCurveAndDuration;

        /// <summary>
        /// Read by the walker's sidewalk-sound delegate; empty when the map has no sidewalk sound
        /// container.
        /// </summary>
        RectangularArea[] sidewalkFootstepSoundAreas = new RectangularArea[0];

        /// <summary>
        /// Horizontal radius around a limited version gate inside which covering objects are
        /// removed; compared squared in IsPositionOverLimitedVersionGate.
        /// </summary>
        public float LimitedVersionGateRadius = 8f;

        [Header("Driving Walking Transition")]
        public float WalkingDrivingTransitionDuration = 1f;
        public float DrivingWalkingTransitionDuration = 0.5f;
        public GameObject HopOffButton;
        /// <summary>
        /// Each jump moves the inner object from start to target along the base curve and adds the
        /// extra offset scaled by the extra curve.
        /// </summary>
        public float JumpingInTheCarDuration = 1f;
        public AnimationCurve JumpingInTheCarBaseCurve;
        public Vector3 JumpingInTheCarExtraOffset;
        public AnimationCurve JumpingInTheCarExtraCurve;
        public float JumpingOutOfTheCarDuration = 1f;
        public AnimationCurve JumpingOutOfTheCarBaseCurve;
        public Vector3 JumpingOutOfTheCarExtraOffset;
        public AnimationCurve JumpingOutOfTheCarExtraCurve;
        /// <summary>
        /// Seconds the vehicle's self-driving control waits after the player hops off.
        /// </summary>
        public float WaitAfterHopOff = 3f;

        [Header("Sounds")]
        public CharacterSoundConfig CharacterSoundConfig;

        [Header("Managers")]
        public GameModeManager GameModeManager;
        public MapManager MapManager;
        public CameraTargetManager CameraTargetManager;
        public RoadTileManager RoadTileManager;
        public LimitedVersionManager LimitedVersionManager;
        public CollectibleManager CollectibleManager;

        /// <summary>
        /// Set on map load and handed to the walker through GetCurrentBiome.
        /// </summary>
        Biome currentBiome;

		public void CreateCollectibleAtPlayerPosition()
		{
			this.CollectibleManager.CreateNewCollectible(this.WalkingPlayerPosition, false);
		}

        /// <summary>
        /// Registers an existing area without reparenting it, so RemoveDisallowedArea would also
        /// destroy that caller's GameObject.
        /// </summary>
        public void AddDisallowedArea(RectangularArea area)
        {
            disallowedAreas.Add(area);
        }

        /// <summary>
        /// Creates a child GameObject under DisallowedAreasContainer carrying a RectangularArea of
        /// the given size centered on center. Its name records the min corner: center (10,0,4) with
        /// width 6 and height 2 gives 7:3.
        /// </summary>
        public RectangularArea AddDisallowedArea(Vector3 center, float width, float height)
        {
            var minX = center.x - width / 2;
            var minZ = center.z - height / 2;

            var go = new GameObject($"RectangularArea({minX}:{minZ}, {width}x{height})");
            go.transform.SetParent(this.DisallowedAreasContainer.transform);
            go.transform.position = new Vector3(center.x, 0f, center.z);

            var area = go.AddComponent<RectangularArea>();
            area.transform.position = center;
            area.Width = width;
            area.Height = height;

            disallowedAreas.Add(area);

            return area;
        }

        /// <summary>
        /// Also destroys the area's GameObject, so the area must not be used afterwards.
        /// </summary>
        public void RemoveDisallowedArea(RectangularArea area)
        {
            disallowedAreas.Remove(area);
            GameObject.Destroy(area.gameObject);
        }

        public Vector3 WalkingPlayerPosition => this.WalkingPlayerAgent.transform.position;

        VehicleAgent _PlayerControlledVehicleAgent;
        /// <summary>
        /// The setter hands the vehicle between player and self-driving control. The previous
        /// vehicle gets self-driving and random sounds back; the new one gets player control, a
        /// reset path and no random sounds. Setting the same vehicle again returns early, so its
        /// path is not reset a second time.
        /// </summary>
        public VehicleAgent PlayerControlledVehicleAgent
        {
            get => _PlayerControlledVehicleAgent;
            set
            {
                if (_PlayerControlledVehicleAgent == value) return;

                // turn off old control
                if (_PlayerControlledVehicleAgent)
                {
                    _PlayerControlledVehicleAgent.GetComponent<PlayerVehicleControl>().enabled = false;
                    _PlayerControlledVehicleAgent.GetComponent<SelfDrivingVehicleControl>().enabled = true;
                    _PlayerControlledVehicleAgent.PlayRandomSounds = true;
                }

                _PlayerControlledVehicleAgent = value;

                // turn on new control
                if (_PlayerControlledVehicleAgent)
                {
                    _PlayerControlledVehicleAgent.GetComponent<PlayerVehicleControl>().enabled = true;
                    _PlayerControlledVehicleAgent.GetComponent<SelfDrivingVehicleControl>().enabled = false;
                    _PlayerControlledVehicleAgent.ResetPath();
                    _PlayerControlledVehicleAgent.PlayRandomSounds = false;
                }
            }
        }

        /// <summary>
        /// Sends the drag start to the walker in Walking mode or to the controlled vehicle's
        /// PlayerVehicleControl in Driving mode; Transition and other modes drop it.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData)
        {
            switch (this.GameModeManager.CurrentMode)
            {
                case GameMode.Walking:
                    this.WalkingPlayerAgent.OnBeginDrag(eventData);
                    break;

                case GameMode.Driving:
                    if (PlayerControlledVehicleAgent)
                    {
                        var control = PlayerControlledVehicleAgent.GetComponent<PlayerVehicleControl>();
                        if (control)
                        {
                            control.OnBeginDrag(eventData);
                        }
                    }
                    break;
            }

            // Any drag pushes the idle hello HelloIdlePeriod seconds further out, even when the
            // drag itself was dropped.
            this.nextHelloTimestamp = Time.realtimeSinceStartup + this.HelloIdlePeriod;
        }

        /// <summary>
        /// Same routing as OnBeginDrag, and it also postpones the hello.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            switch (this.GameModeManager.CurrentMode)
            {
                case GameMode.Walking:
                    this.WalkingPlayerAgent.OnDrag(eventData);
                    break;

                case GameMode.Driving:
                    if (PlayerControlledVehicleAgent)
                    {
                        var control = PlayerControlledVehicleAgent.GetComponent<PlayerVehicleControl>();
                        if (control)
                        {
                            control.OnDrag(eventData);
                        }
                    }
                    break;
            }

            this.nextHelloTimestamp = Time.realtimeSinceStartup + this.HelloIdlePeriod;
        }

        /// <summary>
        /// Same routing as OnBeginDrag; the click flag is not read, and the hello timer is left
        /// alone.
        /// </summary>
        public void OnEndDrag(PointerEventData eventData, bool click)
        {
            switch (this.GameModeManager.CurrentMode)
            {
                case GameMode.Walking:
                    this.WalkingPlayerAgent.OnEndDrag(eventData);
                    break;

                case GameMode.Driving:
                    if (PlayerControlledVehicleAgent)
                    {
                        var control = PlayerControlledVehicleAgent.GetComponent<PlayerVehicleControl>();
                        if (control)
                        {
                            control.OnEndDrag(eventData);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Cancels on both the walker and any controlled vehicle, whatever the game mode.
        /// </summary>
        public void OnCancelDrag()
        {
            this.WalkingPlayerAgent.OnCancelDrag();

            if (PlayerControlledVehicleAgent)
            {
                var control = PlayerControlledVehicleAgent.GetComponent<PlayerVehicleControl>();
                if (control)
                {
                    control.OnCancelDrag();
                }
            }
        }

        /// <summary>
        /// A point within tolerance of several kinds takes the first test that passes: a crossing
        /// point also near a road comes back as Crossing.
        /// </summary>
        PositionType GetPositionType(Vector3 position)
        {
            // order is important, otherwise sometimes you end up standing in the middle of the road
            if (this.MapManager.IsPositionOnCrossing(position, CrossingCheckMaxDistance))
            {
                return PositionType.Crossing;
            }
            else if (this.MapManager.IsPositionOnRoad(position, RoadCheckMaxDistance))
            {
                return PositionType.Road;
            }
            else if (this.MapManager.IsPositionOnSidewalk(position, SidewalkCheckMaxDistance))
            {
                return PositionType.Sidewalk;
            }
            else
            {
                return PositionType.Offroad;
            }
        }

        /// <summary>
        /// Height is ignored by zeroing y, and the point must lie in at least one allowed area.
        /// Outside the full version, it must also lie in the limited version's allowed area. With
        /// no unlocked segments the list is empty, so every position is refused.
        /// </summary>
        public bool IsPositionWithinTheAllowedAreas(Vector3 position)
        {
            position.y = 0;
            bool result = false;

            foreach (var area in this.allowedAreas)
            {
                if (area.IsPositionInside(position))
                {
                    result = true;
                    break;
                }
            }

            if (result)
            {
                if (!this.LimitedVersionManager.IsFullVersion() && !this.LimitedVersionManager.IsPositionWithinTheLimitedVersionAllowedArea(position))
                {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Unlike the allowed-area test, y is passed to IsPositionInside unchanged.
        /// </summary>
        public bool IsPositionWithinTheDisallowedAreas(Vector3 position)
        {
            foreach (var area in this.disallowedAreas)
            {
                if (area.IsPositionInside(position))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Road and sidewalk positions pass, Offroad never does, and Crossing passes only when
        /// crossingAllowed is true.
        /// </summary>
        public bool IsPositionAllowedForWalking(Vector3 position, bool crossingAllowed = true)
        {
            // first check allowed areas
            if (!IsPositionWithinTheAllowedAreas(position))
            {
                return false;
            }

            // then check disallowed areas
            if (IsPositionWithinTheDisallowedAreas(position))
            {
                return false;
            }

            // finally check position type
            var positionType = this.GetPositionType(position);
            if (positionType == PositionType.Offroad)
            {
                return false;
            }
            else if (positionType == PositionType.Crossing && !crossingAllowed)
            {
                return false;
            }

            // if all those checks passed - this position is allowed
            return true;
        }

        /// <summary>
        /// Searches along an outward spiral: each failed probe grows the radius by 0.1 and turns 29
        /// degrees. With maxDistance 10 that is about 100 probes before giving up and returning
        /// null.
        /// </summary>
        public Vector3? GetAllowedWalkingPositionNearPosition(Vector3 position, float maxDistance = 10f, bool crossingAllowed = true)
        {
            Vector3? result = null;

            var probe = position;
            probe.y = -5f;

            float angleDeg = 0f;
            float distance = 0f;
            while (result == null && distance < maxDistance)
            {
                if (IsPositionAllowedForWalking(probe, crossingAllowed))
                {
                    result = probe;
                }
                else
                {
                    distance += 0.1f;
                    angleDeg += 29f; //29f - some weird angle to make this look more random
                    probe = position + distance * (Quaternion.AngleAxis(angleDeg, Vector3.up) * Vector3.forward);
                    // Shows each probe in the editor for 3 seconds.
                    Debug.DrawLine(position, probe, Color.white, 3f);
                }
            }

            return result;
        }

        /// <summary>
        /// Wires the walker's callbacks to this manager; the lambdas read the fields when called,
        /// so they see the current areas, crossings and biome.
        /// </summary>
        void Awake()
        {
            this.WalkingPlayerAgent.GetCrossings = () =>
            {
                return this.RoadTileManager.GetUnlockedCrossings();
            };

            this.WalkingPlayerAgent.GetPositionType = (position) =>
            {
                if (DebugAllowWalkingAnywhere) return PositionType.Offroad;
                return GetPositionType(position);
            };

            this.WalkingPlayerAgent.IsPositionAllowedForWalking = (position) =>
            {
                if (DebugAllowWalkingAnywhere) return true;
                // allow wakling onto crossings while walking during the game
                return IsPositionAllowedForWalking(position, true);
            };

            // Uses a 100-unit search radius instead of the default 10.
            this.WalkingPlayerAgent.GetAllowedWalkingPositionNearPosition = (position) =>
            {
                // allow walking onto crossings
                return GetAllowedWalkingPositionNearPosition(position, 100f);
            };

			// True when the position lies inside any sidewalk footstep sound area loaded with the
			// map.
			this.WalkingPlayerAgent.DoesPositionSoundLikeSidewalk = (position) =>
			{
				foreach (var area in this.sidewalkFootstepSoundAreas)
				{
					if (area.IsPositionInside(position))
					{
						return true;
					}
				}

				return false;
			};

            this.WalkingPlayerAgent.GetCurrentBiome = () => this.currentBiome;
        }

        /// <summary>
        /// Real-time moment after which Update makes the walker say hello. Start sets it to
        /// float.MaxValue, so no hello happens until input or a map load moves it.
        /// </summary>
        float nextHelloTimestamp;

        /// <summary>
        /// Seconds from a map load to the first hello.
        /// </summary>
        public float HelloDelayAfterMapLoad = 3f;

        public float HelloIdlePeriod = 5f;

        /// <summary>
        /// Waves, plays the hello sound group and schedules the next hello, so with no input it
        /// repeats every HelloIdlePeriod seconds, 5 by default.
        /// </summary>
        void SayHello()
        {
            this.WalkingPlayerAgent.Wave();
            this.CharacterSoundConfig.Hello.PlaySoundGroup();
            this.nextHelloTimestamp = Time.realtimeSinceStartup + this.HelloIdlePeriod;
        }

        /// <summary>
        /// While driving, warps the walker agent onto the controlled vehicle every frame so it
        /// follows the car.
        /// </summary>
        void Update()
        {
            bool isDriving = this.GameModeManager.CurrentMode == GameMode.Driving;
            
            if (isDriving)
            {
                if (PlayerControlledVehicleAgent)
                {
                    WalkingPlayerAgent.Warp(PlayerControlledVehicleAgent.transform.position);
                }
            }

            // Hellos fire only in Driving or Walking, not during Transition; realtimeSinceStartup
            // keeps counting even when timeScale is zero.
            if (isDriving || this.GameModeManager.CurrentMode == GameMode.Walking)
            {
                if (Time.realtimeSinceStartup > nextHelloTimestamp)
                {
                    SayHello();
                }
            }
        }

        /// <summary>
        /// The hop-off button calls SwitchToWalking and shows only in Driving mode; the walker
        /// takes input only in Walking mode.
        /// </summary>
        void Start()
        {
            HopOffButton.GetComponent<Button>().onClick.AddListener(SwitchToWalking);
            HopOffButton.SetActive(false);

            this.GameModeManager.RegisterGameModeChangeListener(() =>
            {
                HopOffButton.SetActive(this.GameModeManager.CurrentMode == GameMode.Driving);
                this.WalkingPlayerAgent.Controllable = this.GameModeManager.CurrentMode == GameMode.Walking;
            });

            nextHelloTimestamp = float.MaxValue;
        }

        /// <summary>
        /// Walks toward position, then after warpDelay seconds snaps there whether or not it was
        /// reached.
        /// </summary>
        public void StartWalkingThenWarp(Vector3 position, float warpDelay = 1f)
        {
            this.WalkingPlayerAgent.GoTowardsDestination(position);
            this.CallAfterDelay(warpDelay, () =>
            {
                this.WalkingPlayerAgent.Warp(position);
            });
        }

        /// <summary>
        /// Walks toward position for stopDelay seconds, then clears the destination wherever the
        /// walker has got to.
        /// </summary>
        public void StartWalkingThenStop(Vector3 position, float stopDelay = 1f)
        {
            this.WalkingPlayerAgent.GoTowardsDestination(position);
            this.CallAfterDelay(stopDelay, () =>
            {
                this.WalkingPlayerAgent.ClearDestination();
            });
        }

        Coroutine savePositionCoroutine;
        /// <summary>
        /// Stores only x and z under MapManager keys, using the controlled vehicle's position while
        /// one is set.
        /// </summary>
        void SavePosition()
        {
            var position = WalkingPlayerPosition;
            if (PlayerControlledVehicleAgent)
            {
                position = PlayerControlledVehicleAgent.transform.position;
            }

            this.MapManager.SetFloat("WalkingPlayerAgent-PositionX", position.x);
            this.MapManager.SetFloat("WalkingPlayerAgent-PositionZ", position.z);
        }

        /// <summary>
        /// Reuses one WaitForSeconds and saves every second until WillUnloadMap stops the
        /// coroutine.
        /// </summary>
        IEnumerator SavePositionCoroutine()
        {
            var wait = new WaitForSeconds(1f);
            while (true)
            {
                yield return wait;
                SavePosition();
            }
        }

        /// <summary>
        /// Saves the last position before hiding the walker, then clears the segment state so the
        /// next map starts with nothing unlocked.
        /// </summary>
        public void WillUnloadMap(Map map)
        {
            SavePosition();

            this.WalkingPlayerAgent.gameObject.SetActive(false);

            this.allowedAreaContainer = null;
            currentUnlockedSegments = new string[0];

            this.StopCoroutineIfNotNull(this.savePositionCoroutine);
        }

        /// <summary>
        /// Shows the walker again and, on the next frame, places it. It tries the saved position
        /// within 10 units, then the map's starting point within 10 units, and finally the raw
        /// starting point.
        /// </summary>
        public void DidLoadMap(Map map)
        {
            this.WalkingPlayerAgent.gameObject.SetActive(true);

            this.CallNextFrame(() => {
                var startingPosition = map.AlfonsStartingPosition.position;
                // When the keys were never saved, the starting position's own coordinates are used
                // as defaults.
                startingPosition.x = this.MapManager.GetFloat("WalkingPlayerAgent-PositionX", startingPosition.x);
                startingPosition.z = this.MapManager.GetFloat("WalkingPlayerAgent-PositionZ", startingPosition.z);

                var position = GetAllowedWalkingPositionNearPosition(startingPosition, 10f) 
                    ?? GetAllowedWalkingPositionNearPosition(map.AlfonsStartingPosition.position, 10f);
                
                this.WalkingPlayerAgent.Warp(position ?? map.AlfonsStartingPosition.position);
            });

			// Replaced rather than appended, which drops areas added for the previous map; the
			// static decorations' areas become the new base list.
			this.disallowedAreas = new List<RectangularArea>();

            if (map.StaticDecorationContainer)
            {
                this.disallowedAreas.AddRange(map.StaticDecorationContainer.GetComponentsInChildren<RectangularArea>());
            }

            // Starts empty; segments add their areas only when unlocked.
            this.allowedAreas = new List<RectangularArea>();

            if (map.SidewalkFootstepSoundAreaContainer)
            {
                this.sidewalkFootstepSoundAreas = map.SidewalkFootstepSoundAreaContainer.GetComponentsInChildren<RectangularArea>();
            }
            else
            {
                this.sidewalkFootstepSoundAreas = new RectangularArea[0];
            }

			// Destroys GameObjects built by AddDisallowedArea for the previous map, which the list
			// rebuilt above no longer holds.
			DisallowedAreasContainer.DestroyChildren();

			this.currentBiome = map.Biome;

            this.allowedAreaContainer = map.AllowedAreaContainer;

            // Bounding box of every allowed area in every segment, locked or not. With no areas
            // the bounds stay inverted, and the loops below place no covering.
            float minX = float.MaxValue;
            float minZ = float.MaxValue;
            float maxX = float.MinValue;
            float maxZ = float.MinValue;

            foreach (var segmentObject in this.allowedAreaContainer.GetChildren())
            {
                var areas = segmentObject.GetComponentsInChildren<RectangularArea>();
                foreach (var area in areas)
                {
                    if (area.MinX < minX) minX = area.MinX;
                    if (area.MinZ < minZ) minZ = area.MinZ;

                    if (maxX < area.MaxX) maxX = area.MaxX;
                    if (maxZ < area.MaxZ) maxZ = area.MaxZ;
                }

                // Segments start hidden; SegmentWillUnlock activates them again.
                segmentObject.SetActive(false);
            }

            // Areas spanning x 0 to 100 with CoveringAreaExtraWidth 50 give a covering range of
            // -25 to 125.
            minX -= CoveringAreaExtraWidth / 2;
            maxX += CoveringAreaExtraWidth / 2;
            minZ -= CoveringAreaExtraHeight / 2;
            maxZ += CoveringAreaExtraHeight / 2;

            // Places one random covering prefab per grid cell at a height near 100. A range 150
            // wide with a grid step of 10 gives 15 columns.
            for (var x = minX; x < maxX; x += this.CoveringGridWidth)
            {
                for (var z = minZ; z < maxZ; z += this.CoveringGridHeight)
                {
                    var position = new Vector3(x + this.CoveringXOffset.Random(), 100f + this.CoveringYOffset.Random(), z + this.CoveringZOffset.Random());
                    bool isUnlocked = true;

                    if (isUnlocked)
                    {
                        var prefab = this.CoveringPrefabs.RandomElement();
                        var instance = prefab.InstantiateAsChild(this.CoveringContainer);
                        instance.transform.position = position;
                    }
                }
            }

            // Starts the periodic save and schedules the first hello HelloDelayAfterMapLoad
            // seconds after the load.
            savePositionCoroutine = StartCoroutine(SavePositionCoroutine());
            this.CallAfterDelay(HelloDelayAfterMapLoad, SayHello);
        }

        /// <summary>
        /// Tapping the controlled vehicle while driving hops out, and tapping any vehicle while
        /// walking hops in; taps during Transition are ignored.
        /// </summary>
        public void OnVehicleTapped(VehicleAgent vehicleAgent)
        {
            switch (this.GameModeManager.CurrentMode)
            {
                case GameMode.Driving:
                    if (vehicleAgent == PlayerControlledVehicleAgent)
                    {
                        SwitchToWalking();
                    }
                    break;

                case GameMode.Walking:
                    SwitchToDriving(vehicleAgent);
                    break;
            }
        }

        /// <summary>
        /// Switches to Transition at once, so drag and tap routing ignore input, gives the vehicle
        /// to the player and walks toward it at the walker's own height. After
        /// WalkingDrivingTransitionDuration the camera briefly follows the vehicle and the walker
        /// jumps to the driver seat. The walker's inner object is then hidden, the driver shown,
        /// Driving set and the camera restored.
        /// </summary>
        public void SwitchToDriving(VehicleAgent vehicleAgent)
        {
            this.GameModeManager.CurrentMode = GameMode.Transition;
            PlayerControlledVehicleAgent = vehicleAgent;

            Vector3 destination = vehicleAgent.transform.position;
            destination.y = this.WalkingPlayerAgent.transform.position.y;

            this.WalkingPlayerAgent.GoTowardsDestination(destination);
            PlayerControlledVehicleAgent.PlayBrakingSoundIfNeeded();

            this.CallAfterDelay(WalkingDrivingTransitionDuration, () =>
            {
                var restoreCamera = CameraTargetManager.SetTemporaryCameraTarget(vehicleAgent.GetComponentInChildren<CameraTarget>());

                this.WalkingPlayerAgent.ClearDestination();
                // Turned back on at the end of SwitchToWalking.
                this.WalkingPlayerAgent.CanEnterCrossings = false;
                this.WalkingPlayerAgent.Jump(WalkingPlayerAgent.JumpType.EnterVehicle);
                this.WalkingPlayerAgent.SetFacingTowards(vehicleAgent.transform.position);

                var startPosition = this.WalkingPlayerAgent.InnerObject.transform.position;
                var targetPosition = vehicleAgent.Driver.transform.position;
                // At each t the position is the base lerp plus the extra offset scaled by its
                // curve. LerpUnclamped lets curve values outside 0 to 1 overshoot: an extra curve
                // value of 1 adds the full JumpingInTheCarExtraOffset.
                StartCoroutine(Utils.AnimationCoroutine(
                    (t) =>
                    {
                        this.WalkingPlayerAgent.InnerObject.transform.position =
                            Vector3.LerpUnclamped(startPosition, targetPosition, JumpingInTheCarBaseCurve.Evaluate(t)) +
                            Vector3.LerpUnclamped(Vector3.zero, JumpingInTheCarExtraOffset, JumpingInTheCarExtraCurve.Evaluate(t));
                    },
                    JumpingInTheCarDuration,
                    done: () =>
                    {
                        this.WalkingPlayerAgent.ResetInnerObjectPosition();
                        this.WalkingPlayerAgent.InnerObject.SetActive(false);
                        vehicleAgent.Driver.SetActive(true);
                        this.GameModeManager.CurrentMode = GameMode.Driving;
                        restoreCamera();
                    }
                ));
            });
        }

        /// <summary>
        /// Requires a controlled vehicle, which is used without a null check. Switches to
        /// Transition and makes the vehicle's self-driving wait WaitAfterHopOff seconds. After
        /// DrivingWalkingTransitionDuration it puts the walker on a walkable spot within 10 units
        /// and animates the jump out from the driver seat.
        /// </summary>
        public void SwitchToWalking()
        {
            this.GameModeManager.CurrentMode = GameMode.Transition;
            PlayerControlledVehicleAgent.PlayBrakingSoundIfNeeded();

            var selfDrivingControl = PlayerControlledVehicleAgent.GetComponent<SelfDrivingVehicleControl>();
            selfDrivingControl.WaitForSeconds(WaitAfterHopOff);

            this.CallAfterDelay(DrivingWalkingTransitionDuration, () =>
            {
                var vehicleAgent = PlayerControlledVehicleAgent;
                // Crossing positions are rejected here, unlike in the hop-in and map-load
                // searches.
                var position = GetAllowedWalkingPositionNearPosition(vehicleAgent.transform.position, 10f, false);
                if (position != null)
                {
                    this.WalkingPlayerAgent.Warp(position.Value);
                }
                else
                {
                    // With no spot found, the walker is not warped and keeps its current position.
                    DebugLogError($"There is no walking position near {vehicleAgent.transform.position}");
                }

                vehicleAgent.Driver.SetActive(false);

                var startPosition = vehicleAgent.Driver.transform.position;
                var targetPosition = this.WalkingPlayerAgent.InnerObject.transform.position;
                this.WalkingPlayerAgent.InnerObject.SetActive(true);
                this.WalkingPlayerAgent.InnerObject.transform.position = startPosition;
                this.WalkingPlayerAgent.Jump(WalkingPlayerAgent.JumpType.ExitVehicle);
                this.WalkingPlayerAgent.SetFacingAway(vehicleAgent.transform.position);
                StartCoroutine(Utils.AnimationCoroutine(
                    (t) =>
                    {
                        this.WalkingPlayerAgent.InnerObject.transform.position =
                            Vector3.LerpUnclamped(startPosition, targetPosition, JumpingOutOfTheCarBaseCurve.Evaluate(t)) +
                            Vector3.LerpUnclamped(Vector3.zero, JumpingOutOfTheCarExtraOffset, JumpingOutOfTheCarExtraCurve.Evaluate(t));
                    },
                    JumpingOutOfTheCarDuration,
                    done: () => 
                    {
                        this.WalkingPlayerAgent.ResetInnerObjectPosition();
                        this.GameModeManager.CurrentMode = GameMode.Walking;
                        // Control is given up only at the end; the property setter then gives the
                        // vehicle back to self-driving.
                        PlayerControlledVehicleAgent = null;
                        this.WalkingPlayerAgent.CanEnterCrossings = true;
                    }
                ));
            });
        }

        /// <summary>
        /// Compares horizontal distance only. With radius 8, a point 6 east and 6 north has squared
        /// distance 72, which is not below 64, so it is outside.
        /// </summary>
        bool IsPositionOverLimitedVersionGate(Vector3 position, LimitedVersionGate gate)
        {
            position.y = 0f;

            var position2 = gate.transform.position;
            position2.y = 0f;

            return (position - position2).sqrMagnitude < this.LimitedVersionGateRadius * this.LimitedVersionGateRadius;
        }

        /// <summary>
        /// Collects the gates lying inside any area of the named segment; First throws when no
        /// child has that name.
        /// </summary>
        LimitedVersionGate[] GetGatesInSegment(string segmentName)
        {
            var gameObject = this.allowedAreaContainer.GetChildren().Where(g => g.name == segmentName).First();
            var areas = gameObject.GetComponentsInChildren<RectangularArea>();

            return this.LimitedVersionManager.GetLimitedVersionGates().Where((gate) => 
            {
                foreach (var area in areas)
                {
                    if (area.IsPositionInside(gate.transform.position)) return true;
                }
                return false;
            }).ToArray();
        }

        /// <summary>
        /// Joins the gates of every unlocked segment; a segment listed twice gives its gates twice.
        /// </summary>
        LimitedVersionGate[] GetGatesInUnlockedSegments()
        {
            return this.currentUnlockedSegments.SelectMany(GetGatesInSegment).ToArray();
        }

        /// <summary>
        /// Fades out and destroys each covering object that sits in an allowed area. Outside the
        /// full version, it also removes objects within gate radius of a gate in an unlocked
        /// segment.
        /// </summary>
        public void AdjustCoveringObjects()
        {
            var objects = this.CoveringContainer.GetChildren().ToArray();
            for (int i = 0; i < objects.Length; i++)
            {
                var coveringObject = objects[i];

                var position = coveringObject.transform.position;
                var shouldRemove = false;

                
                // In the limited version, covering inside an allowed area is removed only when the
                // limited allowed area also contains it.
                if (this.LimitedVersionManager.IsFullVersion() || this.LimitedVersionManager.IsPositionWithinTheLimitedVersionAllowedArea(position))
                {
                    foreach (var area in allowedAreas)
                    {
                        if (area.IsPositionInside(position))
                        {
                            shouldRemove = true;
                            break;
                        }
                    }
                }

                if (!this.LimitedVersionManager.IsFullVersion())
                {
                    // Gate proximity removes covering even where no allowed area reaches.
                    foreach (var gate in GetGatesInUnlockedSegments())
                    {
                        if (IsPositionOverLimitedVersionGate(position, gate))
                        {
                            shouldRemove = true;
                            break;
                        }
                    }
                }

                if (shouldRemove)
                {
                    // Fades alpha to 0 along the configured curve, then destroys the object.
                    StartCoroutine(coveringObject.GetComponent<SpriteRenderer>().AnimateColor(
                        new Color(1f, 1f, 1f, 0f),
                        this.CoveringFadeOutCurveAndDuration,
                        () => { Destroy(coveringObject); }
                    ));
                }
            }
        }

        /// <summary>
        /// The current map's container, whose children are named segments; null between unload and
        /// the next load.
        /// </summary>
        GameObject allowedAreaContainer;
        /// <summary>
        /// Names of segments unlocked on the current map, in unlock order; reset on unload.
        /// </summary>
        string[] currentUnlockedSegments = new string[0];

        /// <summary>
        /// Records the segment, activates every child named segmentName and adds their areas to
        /// allowedAreas. Calling it twice for one name adds those areas twice.
        /// </summary>
        public void SegmentWillUnlock(string segmentName, bool adjustCoveringObjects = true)
        {
            this.currentUnlockedSegments = this.currentUnlockedSegments.Appending(segmentName);

            foreach (var segmentObject in this.allowedAreaContainer.GetChildren())
            {
                if (segmentObject.name == segmentName)
                {
                    segmentObject.SetActive(true);
                    this.allowedAreas.AddRange(segmentObject.GetComponentsInChildren<RectangularArea>());
                }
            }

            if (adjustCoveringObjects)
            {
                AdjustCoveringObjects();
            }
        }

        /// <summary>
        /// Unlocks only segments not yet recorded and adjusts covering once at the end: three new
        /// segments cause one AdjustCoveringObjects pass instead of three.
        /// </summary>
        public void OnUnlockedSegmentsChanged(string[] unlockedSegments)
        {
            foreach (var unlockedSegment in unlockedSegments)
            {
                if (!this.currentUnlockedSegments.Contains(unlockedSegment))
                {
                    SegmentWillUnlock(unlockedSegment, adjustCoveringObjects: false);
                }
            }

            AdjustCoveringObjects();
        }
    }
}
