/*
 * Moves the walking player character each frame by setting its transform directly, towards a
 * destination set by a drag or by GoTowardsDestination. Each step is checked through delegates. A
 * disallowed step, or a crossing step while crossings are barred, drops the destination; a
 * crossing that isn't open to pedestrians only pauses the walk. A held crossing is released when
 * he steps out of its range or the object is disabled. The animator, the footstep sounds and the
 * facing follow the result of each step.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Elnetec
{
    /// <summary>
    /// Alfons, walking towards the ground point under the finger. Each step must land on a position
    /// the manager allows; at a crossing held by vehicles he waits, and he holds a crossing while
    /// walking over it.
    /// </summary>
    public class WalkingPlayerAgent : NavMeshAgentMonoBehaviour
    {
        public enum JumpType
        {
            EnterVehicle,
            ExitVehicle,
        }

        /// <summary>
        /// Holds the visible character. Flipping its x scale turns him, and its local position is
        /// saved in Awake so ResetInnerObjectPosition can restore it.
        /// </summary>
        public GameObject InnerObject;
        public float Speed = 3f;
        [Header("Sounds")]
        public string FootstepSound = "footstep";
        public string SidewalkFootstepSound = "footstep_sidewalk";
        public float FootstepInterval = 0.4f;

        public bool Controllable = true;
        public bool CanEnterCrossings = true;
        public Func<Crossing[]> GetCrossings;
        public Func<Vector3, PositionType> GetPositionType;
        public Func<Vector3, bool> IsPositionAllowedForWalking;
        public Func<Vector3, Vector3?> GetAllowedWalkingPositionNearPosition;
        public Func<Vector3, bool> DoesPositionSoundLikeSidewalk;
        public Func<Biome> GetCurrentBiome;

        /// <summary>
        /// Null means standing. It is set by drags or GoTowardsDestination and cleared on arrival,
        /// on a blocked step, on cancel or on disable.
        /// </summary>
        Vector3? walkingDestination;
        /// <summary>
        /// Set only after EnterPedestrian, so ExitPedestrian is only called for a crossing actually
        /// entered.
        /// </summary>
        Crossing currentCrossing;
        Vector3 innerObjectLocalPosition;
        float nextFootstepTimestamp;

        Animator animator;

        void Awake()
        {
            innerObjectLocalPosition = InnerObject.transform.localPosition;
            // Found once, including inactive children: the inner object hides while he drives.
            animator = InnerObject.GetComponentInChildren<Animator>(true);
        }

        public void GoTowardsDestination(Vector3 destination)
        {
            walkingDestination = destination;
        }

        public void ClearDestination()
        {
            walkingDestination = null;
        }

        public void Wave()
        {
            animator.SetTrigger("Wave");
        }

        public void Jump(JumpType jumpType)
        {
            // The trigger name is the enum name, so the animator needs triggers named EnterVehicle
            // and ExitVehicle.
            animator.SetTrigger(jumpType.ToString());
        }

        public void SetFacingTowards(Vector3 position)
        {
            SetFacing(position.x - transform.position.x);
        }

        public void SetFacingAway(Vector3 position)
        {
            SetFacing(transform.position.x - position.x);
        }

        void SetFacing(float direction)
        {
            var scale = InnerObject.transform.localScale;
            // Keeps the size of the scale and sets only its sign; a direction of exactly zero
            // counts as positive.
            scale.x = Mathf.Abs(scale.x) * (direction < 0 ? -1 : 1);
            InnerObject.transform.localScale = scale;
        }

        public void ResetInnerObjectPosition()
        {
            InnerObject.transform.localPosition = innerObjectLocalPosition;
        }

        #region Dragging

        void WalkTowardsPointer(PointerEventData eventData)
        {
            if (!Controllable)
            {
                return;
            }
            var ray = Camera.main.ScreenPointToRay(eventData.position);
            float enter;
            // The finger's point is taken on the horizontal plane through the origin. A ray that
            // misses the plane leaves the destination unchanged.
            if (!new Plane(Vector3.up, Vector3.zero).Raycast(ray, out enter))
            {
                return;
            }
            var point = ray.GetPoint(enter);
            // A forbidden point is swapped for a nearby allowed one. If the delegate returns null,
            // the destination is cleared.
            walkingDestination = IsPositionAllowedForWalking(point) ? point : GetAllowedWalkingPositionNearPosition(point);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            WalkTowardsPointer(eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            WalkTowardsPointer(eventData);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // The release point still becomes the destination, so he keeps walking after the
            // finger lifts.
            WalkTowardsPointer(eventData);
        }

        public void OnCancelDrag()
        {
            // Unlike the drag end, a cancelled drag stops him where he stands.
            ClearDestination();
        }

        #endregion

        void OnDisable()
        {
            ExitCurrentCrossing();
            // The destination is dropped too, so he doesn't resume an old walk when enabled again.
            walkingDestination = null;
        }

        void ExitCurrentCrossing()
        {
            if (currentCrossing)
            {
                currentCrossing.ExitPedestrian(transform);
                currentCrossing = null;
            }
        }

        void Update()
        {
            // Step runs only when there is a destination; its result drives the Walking flag and
            // the footsteps.
            var walking = walkingDestination.HasValue && Step(walkingDestination.Value);
            animator.SetBool("Walking", walking);
            if (walking && Time.time > nextFootstepTimestamp)
            {
                var sound = DoesPositionSoundLikeSidewalk(transform.position) ? SidewalkFootstepSound : FootstepSound;
                (sound + "_" + GetCurrentBiome().ToString().ToLowerInvariant()).PlaySoundGroup();
                // While he walks, footsteps sound at most once per FootstepInterval, which is 0.4
                // s by default.
                nextFootstepTimestamp = Time.time + FootstepInterval;
            }
        }

        /// <summary>
        /// Moves one frame's step towards the destination; false when there is no step to take.
        /// </summary>
        bool Step(Vector3 destination)
        {
            var position = transform.position;
            // The height difference is ignored, so only horizontal distance counts.
            destination.y = position.y;
            var offset = destination - position;
            // Within 0.01 units counts as arrived and clears the destination.
            if (offset.sqrMagnitude < 0.0001f)
            {
                walkingDestination = null;
                return false;
            }
            // The step is capped at Speed times the frame time. At 3 units per second and a 0.02 s
            // frame, he moves 0.06 units towards a target 1 unit away, and a target 0.03 units
            // away is reached.
            var next = position + Vector3.ClampMagnitude(offset, Speed * Time.deltaTime);
            // A blocked step drops the destination rather than waiting, so he stays put until a
            // new one is set.
            if (!IsPositionAllowedForWalking(next))
            {
                walkingDestination = null;
                return false;
            }
            if (GetPositionType(next) == PositionType.Crossing)
            {
                if (!CanEnterCrossings)
                {
                    walkingDestination = null;
                    return false;
                }
                if (!currentCrossing)
                {
                    // The first crossing whose range contains the step is entered; if none does,
                    // he walks on without holding one.
                    var crossing = GetCrossings().FirstOrDefault(c => c.IsPositionInRange(next));
                    if (crossing)
                    {
                        // A closed crossing returns false here without clearing the destination,
                        // so the step is tried again next frame.
                        if (!crossing.OpenForPedestrians())
                        {
                            // Waits at the edge until the vehicles have left the crossing.
                            return false;
                        }
                        crossing.EnterPedestrian(transform);
                        currentCrossing = crossing;
                    }
                }
            }
            else if (currentCrossing && !currentCrossing.IsPositionInRange(next))
            {
                // A step off the crossing that is also out of its range releases it; while still
                // in range it stays held.
                ExitCurrentCrossing();
            }
            // He faces along the x offset of the intended move.
            SetFacing(offset.x);
            transform.position = next;
            return true;
        }
    }
}
