/*
 * Runs a wound-care minigame as a chain of stages: the player drags a pad onto a wound to clean
 * it, then drags a plaster onto it, the view scrolls to the next wound and the pair repeats, then
 * a fruit is dragged to the character and the game finishes. PrepareMinigame hides the three tool
 * containers at their start positions and picks one bottom and one top wound. StartMinigame wires
 * the drag callbacks and begins cleaning. Each stage sets currentState, which the drag predicates
 * and placement handlers check, and starts the next stage through delays, animation callbacks or a
 * direct call. currentWoundIndex advances in StartScrolling, so cleaning and plastering run once
 * per selected wound before feeding.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Elnetec {
    public class HospitalManager : Minigame {
        /// <summary>
        /// Stages in the order they run; Cleaning, Plastering and Scrolling repeat once for each
        /// selected wound.
        /// </summary>
        enum State {
            Cleaning,
            Plastering,
            Scrolling,
            Feeding,
            Finishing
        }

        /// <summary>
        /// Null until the first StartCleaning; every ShouldDrag predicate and placement handler
        /// compares against it.
        /// </summary>
        State? currentState;

        /// <summary>
        /// PrepareMinigame picks one random element from each array, and the bottom pick is handled
        /// first as wounds[0].
        /// </summary>
        public HospitalWound[] BottomWounds;
        public HospitalWound[] TopWounds;

        /// <summary>
        /// World-space distance between the pad and wound centres below which a drag update counts
        /// as cleaning.
        /// </summary>
        public float CleaningMinimumDistance = 0.3f;

        [Header("Cleaning")]
        public RectTransform PadContainer;
        public Vector2 PadContainerMoveInStartPosition;
        public CurveAndDuration PadContainerMoveInCurveAndDuration;
        public CurveAndDuration PadContainerMoveOutCurveAndDuration;
        public DragAndDropRectTransform Pad;
        public RectTransformParticles CleaningParticles;
        public float WaitAfterCleaning = 1f;

        [Header("Plastering")]
        public RectTransform PlasterContainer;
        public Vector2 PlasterContainerMoveInStartPosition;
        public CurveAndDuration PlasterContainerMoveInCurveAndDuration;
        public CurveAndDuration PlasterContainerMoveOutCurveAndDuration;
        public float PlasterPlaceDuration;
        public AnimationCurve PlasterPlaceRotationCurve;
        public AnimationCurve PlasterPlaceScaleCurve;
        public RectTransformParticles PlasterPlacedParticles;
        public float WaitAfterPlastering = 1f;

        [Header("Scrolling")]
        public Transform[] Scrollables;
        public float[] ScrollPositions;
        public CurveAndDuration ScrollCurveAndDuration;
        public FollowingRectTransform[] EnableFollowingRectsWhenScrolling;

        [Header("Feeding")]
        public CharacterAnimator CharacterAnimator;
        public RectTransform FruitContainer;
        public Vector2 FruitContainerMoveInStartPosition;
        public CurveAndDuration FruitContainerMoveInCurveAndDuration;
        public CurveAndDuration FruitContainerMoveOutCurveAndDuration;
        public CurveAndDuration FruitScaleCurveAndDuration;

        [Header("Finishing")]
        public float WaitBeforeFinishing;
        public ParticleSystem FinishingParticles;
        public GameObject FinishedAnimation;
        public float WaitAfterFinishing;

        [Header("Sounds")]
        public string PadContainerMoveInSound;
        public string PadContainerMoveOutSound;
        public string PlasterContainerMoveInSound;
        public string PlasterContainerMoveOutSound;
        public string FruitContainerMoveInSound;
        public string FruitContainerMoveOutSound;
        public string PadPickupSound;
        public string CleaningSound;
        public string PadDropSound;
        public string PlasteringPickupSound;
        public string PlasteringSound;
        public string PlasteringDropSound;
        public string FruitPickupSound;
        public string FeedingSound;
        public string FruitDropSound;
        public string FinishingSound;

        /// <summary>
        /// Each container's editor position is recorded before it is moved to its start position,
        /// because the Start methods slide the containers back to these recorded positions.
        /// </summary>
        protected override void PrepareMinigame() {
            plasterContainerOriginalAnchoredPosition = PlasterContainer.anchoredPosition;
            PlasterContainer.anchoredPosition = PlasterContainerMoveInStartPosition;
            PlasterContainer.gameObject.SetActive(false);

            padContainerOriginalAnchoredPosition = PadContainer.anchoredPosition;
            PadContainer.anchoredPosition = PadContainerMoveInStartPosition;
            PadContainer.gameObject.SetActive(false);

            fruitContainerOriginalAnchoredPosition = FruitContainer.anchoredPosition;
            FruitContainer.anchoredPosition = FruitContainerMoveInStartPosition;
            FruitContainer.gameObject.SetActive(false);

            // Holds one wound per round; its length is the number of clean-and-plaster rounds
            // before feeding.
            wounds = new HospitalWound[2];
            wounds[0] = BottomWounds.RandomElement();
            wounds[1] = TopWounds.RandomElement();

            // Hide non-selected wounds
            foreach (var wound in BottomWounds.Appending(TopWounds)) {
                if (!wounds.Contains(wound)) {
                    wound.gameObject.SetActive(false);
                    // The lookup passes true so it still finds the follower on the wound that was
                    // just deactivated.
                    wound.GetComponentInChildren<FollowingRectTransform>(true).Adjust();
                }
            }
        }

        public override void StartMinigame() {
            // Pad dragging
            Pad.OnDragging.AddListener(_ => OnPadDrag());
            // allowDragging is cleared after cleaning, so the pad cannot be picked up while its
            // container slides out.
            Pad.ShouldDrag = _ => currentState == State.Cleaning && allowDragging;
            Pad.OnBegin.AddListener(OnPadPickup);
            Pad.OnBack.AddListener(OnPadDropped);

            // Plaster dragging
            plasters = PlasterContainer.GetComponentsInChildren<DragAndDropRectTransform>(true);
            foreach (var plaster in plasters) {
                plaster.OnBegin.AddListener(OnPlasterPickup);
                // Once one plaster lands, plasterPlaced blocks the others until StartPlastering
                // resets it for the next wound.
                plaster.ShouldDrag = _ => currentState == State.Plastering && !plasterPlaced;
                plaster.OnPlaced.AddListener(OnPlasterPlaced);
                plaster.OnBack.AddListener(OnPlasterDropped);
            }

            // Fruit dragging
            fruits = FruitContainer.GetComponentsInChildren<DragAndDropRectTransform>(true);
            foreach (var fruit in fruits) {
                fruit.OnBegin.AddListener(OnFruitPickup);
                // Only the state limits fruit dragging; placing the first fruit moves to
                // Finishing, which stops further drags.
                fruit.ShouldDrag = _ => currentState == State.Feeding;
                fruit.OnPlaced.AddListener(OnFruitPlaced);
                fruit.OnBack.AddListener(OnFruitDropped);
            }

            currentWoundIndex = 0;
            StartCleaning();
        }

        /// <summary>
        /// Both arrays are filled in StartMinigame with inactive children included, since the
        /// containers are inactive at that point.
        /// </summary>
        DragAndDropRectTransform[] plasters;
        DragAndDropRectTransform[] fruits;
        HospitalWound[] wounds;

        /// <summary>
        /// Makes OnPadDrag act only once per wound; StartCleaning resets it.
        /// </summary>
        bool cleaned;

        Vector2 plasterContainerOriginalAnchoredPosition;
        Vector2 padContainerOriginalAnchoredPosition;
        Vector2 fruitContainerOriginalAnchoredPosition;

        int currentWoundIndex;

        /// <summary>
        /// Runs once for each wound. It shows the pad container, slides it from its start position
        /// to its recorded position, and resets the per-wound flags.
        /// </summary>
        void StartCleaning() {
            currentState = State.Cleaning;

            PadContainer.gameObject.SetActive(true);
            PadContainerMoveInSound.PlaySoundGroup();
            StartCoroutine(PadContainer
                .AnimateAnchoredPosition(padContainerOriginalAnchoredPosition, PadContainerMoveInCurveAndDuration));
            cleaned = false;
            allowDragging = true;
        }

        bool allowDragging = true;

        /// <summary>
        /// Runs on each drag update. With WaitAfterCleaning at 1, the pad locks 1 s after cleaning,
        /// the container starts leaving at 1.4 s, and plastering begins when that move-out
        /// finishes.
        /// </summary>
        void OnPadDrag() {
            if (currentState != State.Cleaning)
                return;

            if (cleaned)
                return;

            var wound = wounds[currentWoundIndex];
            var distance = Vector3.Distance(Pad.transform.position, wound.transform.position);
            if (distance < CleaningMinimumDistance) {
                // Hiding the Dirty image is the visible sign that this wound is cleaned.
                wound.Dirty.gameObject.SetActive(false);
                cleaned = true;

                CleaningParticles.Play();
                CleaningSound.PlaySoundGroup();

                this.CallAfterDelay(WaitAfterCleaning, () => {
                    allowDragging = false;
                    this.CallAfterDelay(0.4f,
                        () => {
                            PadContainerMoveOutSound.PlaySoundGroup();
                            StartCoroutine(PadContainer.AnimateAnchoredPosition(
                                PadContainerMoveInStartPosition, PadContainerMoveOutCurveAndDuration,
                                () => {
                                    PadContainer.gameObject.SetActive(false);
                                    StartPlastering();
                                }));
                        });
                });
            }
        }

        /// <summary>
        /// Each plaster is retargeted to the current wound's rect, so the drop target follows
        /// currentWoundIndex.
        /// </summary>
        void StartPlastering() {
            currentState = State.Plastering;

            PlasterContainer.gameObject.SetActive(true);
            PlasterContainerMoveInSound.PlaySoundGroup();
            StartCoroutine(PlasterContainer
                .AnimateAnchoredPosition(plasterContainerOriginalAnchoredPosition, PlasterContainerMoveInCurveAndDuration,
                    () => { }));

            plasterPlaced = false;
            var wound = wounds[currentWoundIndex];
            foreach (var plaster in plasters) {
                plaster.Target = wound.rectTransform;
            }
        }


        void OnPadDropped(DragAndDropRectTransform pad) {
            PadDropSound.PlaySoundGroup();
        }

        void OnPadPickup(DragAndDropRectTransform pad) {
            PadPickupSound.PlaySoundGroup();

            var particles = pad.GetComponent<RectTransformParticles>();
            if (particles) {
                particles.Play();
            }
        }

        void OnPlasterDropped(DragAndDropRectTransform plaster) {
            PlasteringDropSound.PlaySoundGroup();
        }

        void OnPlasterPickup(DragAndDropRectTransform plaster) {
            PlasteringPickupSound.PlaySoundGroup();
        }

        void OnFruitDropped(DragAndDropRectTransform fruit) {
            FruitDropSound.PlaySoundGroup();
        }

        void OnFruitPickup(DragAndDropRectTransform fruit) {
            FruitPickupSound.PlaySoundGroup();

            var particles = fruit.GetComponent<RectTransformParticles>();
            if (particles) {
                particles.Play();
            }
        }

        bool plasterPlaced;

        /// <summary>
        /// Called when a plaster is placed on the wound
        /// </summary>
        void OnPlasterPlaced(DragAndDropRectTransform plaster) {
            // Ignores placements outside the Plastering stage.
            if (currentState != State.Plastering) return;

            // The container starts leaving 0.4 s after placement while the plaster is still
            // animating.
            this.CallAfterDelay(0.4f, () => {
                PlasterContainerMoveOutSound.PlaySoundGroup();
                StartCoroutine(PlasterContainer.AnimateAnchoredPosition(
                    PlasterContainerMoveInStartPosition,
                    PlasterContainerMoveOutCurveAndDuration,
                    () => {
                        PlasterContainer.gameObject.SetActive(false);
                    }));
            });

            PlasteringSound.PlaySoundGroup();

            // Set before the animations start, so no other plaster can be dragged during them.
            plasterPlaced = true;
            var wound = wounds[currentWoundIndex];
            StartCoroutine(
                plaster.transform.AnimateRotation(wound.PlasterAngle, PlasterPlaceDuration, PlasterPlaceRotationCurve,
                    Extensions.RotationAxis.Z));

            StartCoroutine(
                plaster.transform.AnimateScale(Vector3.one * wound.PlasterScale, PlasterPlaceDuration,
                    PlasterPlaceScaleCurve));

            // Particles start at 80% of the placement animation; with PlasterPlaceDuration 0.5
            // that is 0.4 s. They are reparented to the plaster with local placement and centred
            // on it.
            this.CallAfterDelay(PlasterPlaceDuration * 0.8f, () => {
                if (PlasterPlacedParticles != null) {
                    PlasterPlacedParticles.rectTransform.SetParent(plaster.rectTransform, false);
                    PlasterPlacedParticles.rectTransform.anchoredPosition = Vector2.zero;
                    PlasterPlacedParticles.Play();
                }
            });

            // The next stage starts after the placement animation plus the wait; with 0.5 and 1,
            // that is 1.5 s.
            this.CallAfterDelay(PlasterPlaceDuration + WaitAfterPlastering, StartScrolling);

            // Destroys the GameObject of the first ColorPulse found under the wound.
            Destroy(wound.GetComponentInChildren<ColorPulse>().gameObject);
        }

        /// <summary>
        /// First advances to the next wound. If every wound is done, it starts feeding; otherwise
        /// it scrolls each Scrollable vertically to its entry in ScrollPositions, which is indexed
        /// in parallel and so needs at least as many entries.
        /// </summary>
        void StartScrolling() {
            currentState = State.Scrolling;
            currentWoundIndex++;

            // With two wounds, the first call moves the index to 1 and scrolls; the second moves
            // it to 2 and feeds.
            if (currentWoundIndex == wounds.Length) {
                StartFeeding();
            }
            else {
                for (var i = 0; i < Scrollables.Length; i++) {
                    var scroll = Scrollables[i];
                    // A RectTransform is animated through anchoredPosition and a plain Transform
                    // through localPosition, and each keeps its current x.
                    var rectTransform = scroll as RectTransform;
                    float scrollPosition = ScrollPositions[i];

                    Vector2 targetPosition = new Vector2(
                        rectTransform == null ? scroll.localPosition.x : rectTransform.anchoredPosition.x,
                        scrollPosition);

                    if (rectTransform == null) {
                        StartCoroutine(scroll.AnimateLocalPosition(targetPosition, ScrollCurveAndDuration));
                    }
                    else {
                        StartCoroutine(rectTransform.AnimateAnchoredPosition(targetPosition, ScrollCurveAndDuration));
                    }
                }

                // Followers switch on a quarter of the way into the scroll; a 0.8 s scroll enables
                // them at 0.2 s.
                this.CallAfterDelay(ScrollCurveAndDuration.Duration / 4f, () => {
                    foreach (var followingRectTransform in EnableFollowingRectsWhenScrolling) {
                        followingRectTransform.enabled = true;
                    }
                });

                // Cleaning of the next wound starts when the scroll duration has elapsed.
                this.CallAfterDelay(ScrollCurveAndDuration.Duration, () => { StartCleaning(); });
            }
        }

        /// <summary>
        /// Slides the fruit container in from its start position; no timer ends this stage, only a
        /// fruit placement.
        /// </summary>
        void StartFeeding() {
            currentState = State.Feeding;

            FruitContainer.gameObject.SetActive(true);
            FruitContainerMoveInSound.PlaySoundGroup();
            StartCoroutine(FruitContainer
                .AnimateAnchoredPosition(fruitContainerOriginalAnchoredPosition, FruitContainerMoveInCurveAndDuration));
        }

        /// <summary>
        /// The first fruit placed ends feeding. It shrinks to zero, the container slides out, and
        /// finishing starts at once without waiting for these animations.
        /// </summary>
        void OnFruitPlaced(DragAndDropRectTransform fruit) {
            if (currentState != State.Feeding) return;

            FeedingSound.PlaySoundGroup();
            CharacterAnimator.Eat();
            StartCoroutine(fruit.transform.AnimateScale(Vector3.zero, FruitScaleCurveAndDuration));

            FruitContainerMoveOutSound.PlaySoundGroup();
            StartCoroutine(
                FruitContainer.AnimateAnchoredPosition(FruitContainerMoveInStartPosition,
                    FruitContainerMoveOutCurveAndDuration, () => { FruitContainer.gameObject.SetActive(false); }));

            StartFinishing();
        }

        void StartFinishing() {
            // success is set immediately, well before Finish runs after both waits.
            success = true;
            currentState = State.Finishing;

            // The particles, stars and sound come after WaitBeforeFinishing, and Finish
            // WaitAfterFinishing after them.
            this.CallAfterDelay(WaitBeforeFinishing, () => {
                FinishingParticles.Play();
                FinishedAnimation.SetActive(true);
                FinishingSound.PlaySoundGroup();
                this.CallAfterDelay(WaitAfterFinishing, Finish);
            });
        }
    }
}
