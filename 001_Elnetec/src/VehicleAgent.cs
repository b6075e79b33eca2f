/*
 * Runs a NavMesh vehicle's per-frame upkeep: crossing handling, sprite facing, chat bubble, engine
 * volume and random sounds. Everything outside the vehicle comes through delegates, and each is
 * checked for null before it is called. Each frame UpdateCrossing claims a crossing that the path
 * passes through. While that crossing is claimed but not entered, the agent's speed is zero; the
 * speed read in Start returns once the crossing is entered or left. Disabling the vehicle releases
 * an entered crossing.
 */
using System;
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;

namespace Elnetec
{
    /// <summary>
    /// A vehicle on the NavMesh, driven by its SelfDrivingVehicleControl or PlayerVehicleControl.
    /// It holds crossings while driving over them, waits before a crossing held by pedestrians and
    /// reaches the managers only through the delegates they set.
    /// </summary>
    public class VehicleAgent : NavMeshAgentMonoBehaviour, IPointerClickHandler
    {
        public Transform[] TransformToRotate;
        public GameObject Driver;
        public GameObject ChatBubble;
        [Header("Sounds")]
        [SoundGroup]
        public string BrakingSound;
        public float BrakingSoundMinimumSpeed = 1f;
        [SoundGroup]
        public string RandomSound;
        public RandomFloat RandomSoundInterval = new RandomFloat(5f, 15f);
        public float EngineVolumePerSpeed = 0.2f;

        public bool PlayRandomSounds = true;
        public Action OnTapped;
        public Func<Crossing[]> GetCrossings;
        public Func<bool> ShouldShowChatBubble;
        public Func<VehicleAgent, AudioSource> CreateAudioSource;
        public Func<float> GetMasterVolume;

        /// <summary>
        /// The claimed crossing; it may be held before it is entered, which is the waiting state.
        /// </summary>
        Crossing currentCrossing;
        /// <summary>
        /// True only after EnterVehicle was called on currentCrossing, so ExitVehicle is called
        /// only for crossings actually entered.
        /// </summary>
        bool currentCrossingEntered;
        float drivingSpeed;
        float nextRandomSoundTimestamp;
        AudioSource engineAudioSource;

        public bool IsWaitingAtCrossing
        {
            get { return currentCrossing && !currentCrossingEntered; }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (OnTapped != null)
            {
                OnTapped();
            }
        }

        public void SetColor(Color color)
        {
            foreach (var spriteRenderer in TransformToRotate.SelectMany(t => t.GetComponentsInChildren<SpriteRenderer>()))
            {
                spriteRenderer.color = color;
            }
        }

        public void PlayBrakingSoundIfNeeded()
        {
            // A slow vehicle makes no braking sound; with the default minimum of 1, a speed of 0.8
            // stays silent.
            if (navMeshAgent.velocity.magnitude >= BrakingSoundMinimumSpeed)
            {
                BrakingSound.PlaySoundGroup3DAtPosition(transform.position);
            }
        }

        void Start()
        {
            // Stored once, because Update sets the speed to zero while waiting and must restore
            // this value.
            drivingSpeed = navMeshAgent.speed;
            nextRandomSoundTimestamp = Time.time + RandomSoundInterval.Random();
            if (CreateAudioSource != null)
            {
                engineAudioSource = CreateAudioSource(this);
            }
        }

        void OnDisable()
        {
            ExitCurrentCrossing();
        }

        void ExitCurrentCrossing()
        {
            if (currentCrossing && currentCrossingEntered)
            {
                currentCrossing.ExitVehicle(transform);
            }
            // Cleared even when the crossing was never entered, so the next crossing can be
            // claimed.
            currentCrossing = null;
        }

        void Update()
        {
            UpdateCrossing();
            if (navMeshAgent.enabled)
            {
                // This stops the vehicle through speed and leaves isStopped to
                // SelfDrivingVehicleControl, so both kinds of stop can apply at once.
                navMeshAgent.speed = IsWaitingAtCrossing ? 0f : drivingSpeed;
            }
            var velocity = navMeshAgent.velocity;
            // Below 0.1 units per second the last facing is kept.
            if (velocity.sqrMagnitude > 0.01f)
            {
                // The sprites turn about the vertical axis to face where the vehicle drives.
                var rotation = Quaternion.LookRotation(new Vector3(velocity.x, 0f, velocity.z));
                foreach (var t in TransformToRotate)
                {
                    t.rotation = rotation;
                }
            }
            if (ChatBubble)
            {
                ChatBubble.SetActive(ShouldShowChatBubble != null && ShouldShowChatBubble());
            }
            if (engineAudioSource && GetMasterVolume != null)
            {
                // Volume grows with speed and then saturates. At 0.2 per unit of speed, a speed of
                // 2.5 gives half the master volume and a speed of 5 or more gives full volume.
                engineAudioSource.volume = GetMasterVolume() * Mathf.Clamp01(velocity.magnitude * EngineVolumePerSpeed);
            }
            if (PlayRandomSounds && Time.time > nextRandomSoundTimestamp)
            {
                RandomSound.PlaySoundGroup3DAtPosition(transform.position);
                nextRandomSoundTimestamp = Time.time + RandomSoundInterval.Random();
            }
        }

        /// <summary>
        /// Takes the crossing the path goes through once in its range, enters it when no
        /// pedestrian holds it and leaves it when out of range again.
        /// </summary>
        void UpdateCrossing()
        {
            var position = transform.position;
            // A crossing is looked up only when none is held and the agent has a path.
            if (!currentCrossing && GetCrossings != null && navMeshAgent.hasPath)
            {
                // Claims the first crossing that is in range and that the path passes through; one
                // merely nearby is ignored.
                currentCrossing = GetCrossings().FirstOrDefault(c => c.IsPositionInRange(position) && IsPathGoingThroughCrossing(c));
                currentCrossingEntered = false;
            }
            if (!currentCrossing)
            {
                return;
            }
            // Leaving range releases the crossing, whether it was entered or still being waited
            // at.
            if (!currentCrossing.IsPositionInRange(position))
            {
                ExitCurrentCrossing();
            }
            else if (!currentCrossingEntered && currentCrossing.OpenForVehicles())
            {
                // Entered only once the crossing reports it is open to vehicles; until then
                // IsWaitingAtCrossing keeps the speed at zero.
                currentCrossing.EnterVehicle(transform);
                currentCrossingEntered = true;
            }
        }

        /// <summary>
        /// A vehicle drives along the crossing's RoadDirection, so its path goes through the
        /// crossing when it passes the crossing's line across the road.
        /// </summary>
        bool IsPathGoingThroughCrossing(Crossing crossing)
        {
            // The current position is prepended, so the leg from the vehicle to the first corner
            // is tested too.
            var corners = new[] { transform.position }.Concat(navMeshAgent.path.corners).ToArray();
            for (var i = 0; i < corners.Length - 1; i++)
            {
                // A sign change between consecutive points means that leg crosses the crossing's
                // line. For example, projections of -2 and +3 cross it, while -2 and -1 don't.
                if (IsBeforeCrossing(crossing, corners[i]) != IsBeforeCrossing(crossing, corners[i + 1]))
                {
                    return true;
                }
            }
            return false;
        }

        static bool IsBeforeCrossing(Crossing crossing, Vector3 position)
        {
            // A negative projection onto RoadDirection puts the point before the crossing's
            // centre; a point exactly on the line counts as after.
            return Vector3.Dot(position - crossing.transform.position, crossing.RoadDirection) < 0f;
        }
    }
}
