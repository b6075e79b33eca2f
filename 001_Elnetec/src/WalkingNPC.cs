/*
 * Runs a pedestrian that cycles between its Home lot and a random other house lot. It waits hidden
 * under its home, rises onto the walkway, walks to the target lot by NavMeshAgent, sinks into that
 * lot, waits, and walks back. Update drives the cycle BeingHome → WalkingOut → BeingOut →
 * WalkingHome → BeingHome, and the Start methods perform each transition with coroutines that set
 * the next state when the scale animation completes. The transitioning flag blocks Update's state
 * logic during those animations. Walking positions, paths, target choice, greetings and crossings
 * all come from delegates the owner assigns, and while walking the NPC halts at crossings until
 * they accept pedestrians.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using DarkTonic.MasterAudio;

namespace Elnetec
{
    public class WalkingNPC : DebuggableMonoBehaviour
    {
        /// <summary>
        /// In the Being states the NPC sits hidden at zero scale, 5 units below a lot. In the
        /// Walking states it is visible and steered by its NavMeshAgent.
        /// </summary>
        public enum State
        {
            BeingHome,
            WalkingOut,
            BeingOut,
            WalkingHome
        }

        [HideInInspector]
        public State CurrentState;
        public Transform TransformToFlip;
        public Animator Animator;
        public Color[] ChangeSpriteColor;
        /// <summary>
        /// Also used as the gizmo color. It stays white when ChangeSpriteColor is empty.
        /// </summary>
        Color pickedColor = Color.white;
        public Lot Home;

        [Header("Sounds")]
        [SoundGroup]
        public string HelloSound;
        [SoundGroup]
        public string ExitHouseSound;
        [SoundGroup]
        public string EnterHouseSound;

        /// <summary>
        /// Sampled once in Awake into pickedSpeed, which Update restores after each crossing wait.
        /// </summary>
        public RandomFloat Speed = new RandomFloat(1.5f, 2.5f);
        public float FlipSmoothDampTime = 0.1f;
        public float MinimumVelocityMagnitudeForWalkingAnimation = 0.5f;
        /// <summary>
        /// Also sets how long the NPC waits at the target lot before walking home.
        /// </summary>
        public RandomFloat StayingHomeDuration = new RandomFloat(3f, 5f);
        public float ScaleDuration = 0.3f;

        public Func<Lot, Vector3> GetWalkingPositionNearHouseLot;
        public Func<Lot, NavMeshPath> CalculatePathToHouseLot;
        public Func<Lot, Lot> GetRandomHouseLotExcept;

        public Func<bool> ShouldSayHello;

        public Func<Crossing[]> GetCrossings;

        /// <summary>
        /// Holds 1 or -1 for the facing direction; flipSmoothDamp eases the x scale of
        /// TransformToFlip toward it.
        /// </summary>
        private float targetFlip;
        private FloatSmoothDamp flipSmoothDamp;
        private NavMeshAgent agent;
        private float pickedSpeed;
        /// <summary>
        /// Compared against Time.realtimeSinceStartup, so waits run on real time regardless of
        /// Time.timeScale.
        /// </summary>
        private float nextLeavingTime;
        private Lot targetHouse;
        private bool transitioning;
        /// <summary>
        /// currentCrossing is the crossing being approached. currentCrossingEntered becomes true
        /// once EnterPedestrian has been called on it.
        /// </summary>
        private Crossing currentCrossing;
        private bool currentCrossingEntered;
        private float lastHelloTimestamp;

        /// <summary>
        /// ExitPedestrian is called only if the NPC had entered the crossing. The crossing is
        /// forgotten either way, so the next Update can search again.
        /// </summary>
        private void ExitCurrentCrossing()
        {
            if (currentCrossing)
            {
                if (currentCrossingEntered)
                {
                    currentCrossing.ExitPedestrian(transform);
                }
                currentCrossing = null;
            }
        }

        private void PlaySound(string sound)
        {
            // Plays at the NPC's x and z with the height fixed at -10.
            Vector3 position = transform.position;
            position.y = -10f;
            sound.PlaySoundGroup3DAtPosition(position);
        }

        private void Awake()
        {
            agent = GetComponent<NavMeshAgent>();

            // One color is picked per NPC and applied to every child sprite renderer.
            if (ChangeSpriteColor.Length > 0)
            {
                pickedColor = ChangeSpriteColor.RandomElement();
                foreach (SpriteRenderer spriteRenderer in GetComponentsInChildren<SpriteRenderer>())
                {
                    spriteRenderer.color = pickedColor;
                }
            }

            pickedSpeed = Speed.Random();
            nextLeavingTime = Time.realtimeSinceStartup + StayingHomeDuration.Random();
            // Starts invisible in BeingHome; the first departure comes after a random stay.
            transform.localScale = Vector3.zero;
            CurrentState = State.BeingHome;

            targetFlip = 1f;
            flipSmoothDamp = new FloatSmoothDamp(targetFlip, FlipSmoothDampTime);
        }

        private void OnEnable()
        {
            // Clearing transitioning lets an NPC that is re-enabled after an unfinished transition
            // run its state logic again. The stay timer restarts from now.
            nextLeavingTime = Time.realtimeSinceStartup + StayingHomeDuration.Random();
            transitioning = false;
        }

        /// <summary>
        /// Disabling snaps the NPC, without animation, into the hidden state that matches its
        /// route. Walking out or being out ends at the target lot, and walking home or being home
        /// ends at Home. The crossing is released first so it stops holding this NPC.
        /// </summary>
        private void OnDisable()
        {
            ExitCurrentCrossing();

            agent.enabled = false;

            switch (CurrentState)
            {
                case State.WalkingOut:
                    StartBeingOut(false);
                    break;
                case State.WalkingHome:
                    StartBeingHome(false);
                    break;
                case State.BeingOut:
                    StartBeingOut(false);
                    break;
                case State.BeingHome:
                    StartBeingHome(false);
                    break;
            }
        }

        /// <summary>
        /// Needs Home to be set, since StartBeingHome does nothing without it.
        /// </summary>
        public void Initialize()
        {
            StartBeingHome(false);
        }

        private void StartBeingHome(bool animated)
        {
            if (!Home)
            {
                return;
            }

            // The agent is switched off before the NPC is moved off the walkway to its hidden spot
            // below the lot.
            agent.enabled = false;
            Vector3 beingHomePosition = new Vector3(Home.transform.position.x, -5f, Home.transform.position.z);
            Vector3 scale = Vector3.zero;
            transitioning = true;
            // The animated branch sets the state and the next leaving time only when the shrink
            // finishes. The instant branch sets the state at once but leaves nextLeavingTime
            // unchanged.
            if (animated)
            {
                PlaySound(EnterHouseSound);
                StartCoroutine(transform.AnimatePosition(beingHomePosition, ScaleDuration));
                StartCoroutine(transform.AnimateScale(scale, ScaleDuration,
                    delegate ()
                    {
                        CurrentState = State.BeingHome;
                        transitioning = false;
                        nextLeavingTime = Time.realtimeSinceStartup + StayingHomeDuration.Random();
                    }));
            }
            else
            {
                CurrentState = State.BeingHome;
                transitioning = false;
                transform.position = beingHomePosition;
                transform.localScale = scale;
            }
        }

        private void StartWalkingOut()
        {
            // On these early returns the state stays BeingHome and nextLeavingTime stays in the
            // past, so Update tries again on the next frame. This also covers the case where
            // GetRandomHouseLotExcept finds no eligible house.
            if (GetRandomHouseLotExcept == null || GetWalkingPositionNearHouseLot == null)
            {
                DebugLogError("GetRandomHouseLot or GetWalkingPositionNearHouseLot is null");
                return;
            }

            Lot newTargetHouse = GetRandomHouseLotExcept(Home);
            DebugLog("newTargetHouse = " + newTargetHouse, newTargetHouse);
            if (newTargetHouse == null)
            {
                return;
            }

            NavMeshPath path = CalculatePathToHouseLot(newTargetHouse);
            // Only a complete path counts; a partial or invalid path is rejected just like a
            // missing one.
            if (path == null || path.status != NavMeshPathStatus.PathComplete)
            {
                DebugLog("newTargetHouse is not reachable: " + path);

                // Show path in red as debugging aid
                if (DebugOutput && path != null)
                {
                    // In debug mode the rejected path is drawn for one second as a 3x3 bundle of
                    // red lines, and Debug.Break pauses the editor.
                    Vector3[] corners = path.corners;
                    for (int i = 0; i < corners.Length - 1; i++)
                    {
                        Vector3 c1 = corners[i];
                        Vector3 c2 = corners[i + 1];
                        // Show more of a path than lines
                        foreach (float x in new float[] { -0.02f, 0f, 0.02f })
                        {
                            foreach (float z in new float[] { -0.02f, 0f, 0.02f })
                            {
                                Vector3 offset = new Vector3(x, 0f, z);
                                Debug.DrawLine(c1 + offset, c2 + offset, Color.red, 1f);
                            }
                        }
                    }
                    Debug.Break();
                }

                return;
            }

            targetHouse = newTargetHouse;
            if (targetHouse == null)
            {
                nextLeavingTime = Time.realtimeSinceStartup + StayingHomeDuration.Random();
                return;
            }
            // The NPC starts from the hidden spot under Home and rises to the walkway near Home
            // while growing to full size. Its agent is enabled and its destination set only when
            // that finishes, so walking starts after the pop-up.
            transform.position = new Vector3(Home.transform.position.x, -5f, Home.transform.position.z);
            transitioning = true;
            PlaySound(ExitHouseSound);
            StartCoroutine(transform.AnimatePosition(GetWalkingPositionNearHouseLot(Home), ScaleDuration));
            StartCoroutine(transform.AnimateScale(Vector3.one, ScaleDuration,
                delegate ()
                {
                    transitioning = false;
                    agent.enabled = true;
                    agent.destination = GetWalkingPositionNearHouseLot(targetHouse);

                    CurrentState = State.WalkingOut;
                }));
        }

        private void StartBeingOut(bool animated)
        {
            // Does nothing when there is no target house. Unlike StartBeingHome, transitioning is
            // set only in the animated case, and the instant case leaves it unchanged.
            if (!targetHouse)
            {
                return;
            }

            agent.enabled = false;
            Vector3 beingOutPosition = new Vector3(targetHouse.transform.position.x, -5f, targetHouse.transform.position.z);
            Vector3 scale = Vector3.zero;
            if (animated)
            {
                transitioning = true;

                PlaySound(EnterHouseSound);
                StartCoroutine(transform.AnimatePosition(beingOutPosition, ScaleDuration));
                StartCoroutine(transform.AnimateScale(scale, ScaleDuration,
                    delegate ()
                    {
                        CurrentState = State.BeingOut;
                        transitioning = false;
                        nextLeavingTime = Time.realtimeSinceStartup + StayingHomeDuration.Random();
                    }));
            }
            else
            {
                CurrentState = State.BeingOut;

                transform.position = beingOutPosition;
                transform.localScale = scale;
            }
        }

        /// <summary>
        /// Mirrors StartWalkingOut from the target lot back toward Home. It reuses targetHouse from
        /// the last walk out and does no path check.
        /// </summary>
        private void StartWalkingHome()
        {
            if (GetWalkingPositionNearHouseLot == null)
            {
                DebugLogError("GetWalkingPositionNearHouseLot is null.");
            }

            transitioning = true;
            transform.position = new Vector3(targetHouse.transform.position.x, -5f, targetHouse.transform.position.z);
            PlaySound(ExitHouseSound);
            StartCoroutine(transform.AnimatePosition(GetWalkingPositionNearHouseLot(targetHouse), ScaleDuration));
            StartCoroutine(transform.AnimateScale(Vector3.one, ScaleDuration,
                delegate ()
                {
                    agent.enabled = true;
                    agent.destination = GetWalkingPositionNearHouseLot(Home);
                    transitioning = false;
                    CurrentState = State.WalkingHome;
                }));
        }

        private void Update()
        {
            // The walking animation plays only while the agent is enabled and moving faster than
            // the threshold, so an NPC halted at a crossing shows the idle pose.
            Animator.SetBool("Walking", agent.enabled && agent.velocity.magnitude > MinimumVelocityMagnitudeForWalkingAnimation);

            if (transitioning)
            {
                return;
            }

            if (CurrentState == State.BeingHome)
            {
                if (Time.realtimeSinceStartup > nextLeavingTime)
                {
                    StartWalkingOut();
                }
            }
            else if (CurrentState == State.BeingOut)
            {
                if (Time.realtimeSinceStartup > nextLeavingTime)
                {
                    StartWalkingHome();
                }
            }
            else if (CurrentState == State.WalkingOut || CurrentState == State.WalkingHome)
            {
                // Arrival means being within 0.5 units of the agent's destination, measured in 3D.
                if (Vector3.Distance(transform.position, agent.destination) < 0.5f)
                {
                    if (CurrentState == State.WalkingOut)
                    {
                        ExitCurrentCrossing();

                        StartBeingOut(true);
                        return;
                    }
                    else if (CurrentState == State.WalkingHome)
                    {
                        ExitCurrentCrossing();

                        StartBeingHome(true);
                        return;
                    }
                }

                if (TransformToFlip)
                {
                    // An x velocity between -0.1 and 0.1 keeps the previous facing, so the sprite
                    // does not flicker when nearly stopped.
                    if (agent.velocity.x > 0.1f)
                    {
                        targetFlip = 1f;
                    }
                    if (agent.velocity.x < -0.1f)
                    {
                        targetFlip = -1f;
                    }
                    TransformToFlip.localScale = new Vector3(flipSmoothDamp.Update(targetFlip), 1f, 1f);
                }

                // Don't say hello too often
                if (Time.realtimeSinceStartup - lastHelloTimestamp > 3f && ShouldSayHello != null && ShouldSayHello())
                {
                    // The 3-second gap is measured from this NPC's own last hello only.
                    PlaySound(HelloSound);
                    lastHelloTimestamp = Time.realtimeSinceStartup;
                }

                // Look for nearby waiting points

                bool waitingAtCrossing = false;
                Vector3 currentPosition = transform.position;
                // A crossing is adopted only if the NPC is in its range and its current path
                // actually crosses it. The first match in GetCrossings order wins.
                if (!currentCrossing)
                {
                    Crossing[] unlockedCrossings = GetCrossings();
                    foreach (Crossing crossing in unlockedCrossings)
                    {
                        if (crossing.IsPositionInRange(currentPosition) && IsPathGoingThroughCrossing(agent.path, crossing))
                        {
                            currentCrossing = crossing;
                            currentCrossingEntered = false;
                            break;
                        }
                    }
                }

                if (currentCrossing)
                {
                    // Try to enter or leave the crossing circle region
                    if (currentCrossing.IsPositionInRange(currentPosition))
                    {
                        // Entry is tried every frame while the NPC is in range until
                        // OpenForPedestrians allows it. Leaving the range releases the crossing.
                        if (!currentCrossingEntered && currentCrossing.OpenForPedestrians())
                        {
                            currentCrossing.EnterPedestrian(transform);
                            currentCrossingEntered = true;
                        }
                    }
                    else
                    {
                        ExitCurrentCrossing();
                    }
                }

                // Example: an NPC in range of a closed crossing has currentCrossingEntered false,
                // so its speed is 0. Once the crossing opens, the NPC enters and speed returns to
                // pickedSpeed.
                if (currentCrossing && !currentCrossingEntered)
                {
                    waitingAtCrossing = true;
                }

                agent.speed = waitingAtCrossing ? 0f : pickedSpeed;
            }
        }

        // Check path to the very end as long as the path goes into the circle of the closest crossing
        private bool IsPathGoingThroughCrossing(NavMeshPath path, Crossing crossing)
        {
            // A path with fewer than two corners cannot cross anything. Segments are checked from
            // the start, and the loop stops after the first segment that ends outside the
            // crossing's range, so that segment is still tested. Example: with p0 and p1 in range
            // and p2 outside, p0–p1 and p1–p2 are tested but p2–p3 is not.
            Vector3[] corners = path.corners;
            if (corners.Length < 2)
            {
                return false;
            }

            for (int i = 0; i < corners.Length - 1; i++)
            {
                Vector3 c1 = corners[i];
                Vector3 c2 = corners[i + 1];
                if (crossing.IsPathSegmentCrossingSides(c1, c2))
                {
                    return true;
                }
                if (!crossing.IsPositionInRange(c2))
                {
                    break;
                }
            }

            return false;
        }

        private void OnDrawGizmosSelected()
        {
            // Runs only in play mode once agent exists, since agent and GetCrossings are set at
            // runtime.
            if (UnityEngine.Application.isPlaying && agent)
            {
                Crossing[] crossings = GetCrossings();
                Gizmos.color = pickedColor;

                Gizmos.DrawWireSphere(agent.destination + new Vector3(0f, 10f, 0f), 0.5f);

                if (agent.path != null)
                {
                    Vector3[] corners = agent.path.corners;
                    if (corners.Length >= 2)
                    {
                        // Lifts each NPC's path by 10 plus a fifth of its sibling index, so
                        // overlapping paths stay apart. For example, sibling 5 draws at height 11.
                        float debugOffset = 10f + 1f * transform.GetSiblingIndex() / 5f;
                        for (int i = 0; i < corners.Length - 1; i++)
                        {
                            Vector3 c1 = corners[i];
                            Vector3 c2 = corners[i + 1];

                            bool goingThroughCrossing = false;
                            foreach (Crossing crossing in crossings)
                            {
                                // Unlike IsPathGoingThroughCrossing, each segment is tested on its
                                // own. It turns magenta when its start is in range of any crossing
                                // and it crosses that crossing's sides.
                                if (crossing.IsPositionInRange(c1) && crossing.IsPathSegmentCrossingSides(c1, c2))
                                {
                                    goingThroughCrossing = true;
                                    break;
                                }
                            }
                            Gizmos.color = goingThroughCrossing ? Color.magenta : pickedColor;

                            foreach (float x in new float[] { -0.02f, 0f, 0.02f })
                            {
                                foreach (float z in new float[] { -0.02f, 0f, 0.02f })
                                {
                                    Vector3 offset = new Vector3(x, debugOffset, z);
                                    Gizmos.DrawLine(c1 + offset, c2 + offset);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
