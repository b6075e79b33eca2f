/*
 * A UI element that follows one pointer while pressed and, on release, either settles at a spot
 * inside Target or eases back to its idle position. OnPointerDown claims a single pointer id, can
 * reparent the element under Target, and starts dragging. OnDrag then moves
 * targetAnchoredPosition. Release, AutoPlace or a ShouldDrag veto all end in FinishDragging, which
 * chooses between placing and sending back and then clears the drag state. Every frame, Update
 * eases the real position toward targetAnchoredPosition through smoothDamp and fires OnArrived
 * once after a placement. Idle bounce and hover run only while the element is neither dragging nor
 * placed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

namespace Elnetec
{
    public class DragAndDropRectTransform : RectTransformMonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
    {
        public bool DebugOutput;

        public bool KeepTrackOfSiblingPosition;


        [Header("Target")]
        public RectTransform Target;
        /// <summary>
        /// When true, a drop counts if the element's screen point lies inside Target, and the
        /// element is placed at that point. When false, the drop is judged by distance to
        /// FixedPositionInTarget or to a random point.
        /// </summary>
        public bool DropAnywhereWithinTarget;
        [Tooltip("Only if DropAnywhereWithinTarget is false")]
        public bool RandomPositionInTarget;
        [Tooltip("Only if DropAnywhereWithinTarget and RandomPositionInTarget is false")]
        public Vector2 FixedPositionInTarget;
        [Tooltip("Only if DropAnywhereWithinTarget is false")]
        public float MinimumDistance = 200;

        [Tooltip("It places automatically without needing to release the drag")]
        public bool AutoPlace;

        [Header("Dragging")]
        public Vector2 DraggingOffset = new Vector2(0, 50);
        public float SmoothDampTime = 0.1f;
        public float DraggingSmoothDampTime = 0.05f;
        /// <summary>
        /// When false, OnDrag copies each new target into originalAnchoredPosition, so a later
        /// GoBack returns to where the element was last dragged.
        /// </summary>
        public bool GoBackToStartingPosition = true;

        [Header("Hover")]
        public bool HoverWhenIdle;
        /// <summary>
        /// Update computes the hover as sin(t / period * 2) * offset. With HoverXPeriod 1 at t =
        /// 0.785 s, sin(1.57) is about 1, so x is about 10.
        /// </summary>
        public float HoverXOffset = 10;
        public float HoverXPeriod = 1;
        public float HoverYOffset = 7;
        public float HoverYPeriod = 0.7f;

        [Header("Bounce")]
        public bool BounceWhenIdle = true;
        public RandomFloat BounceWhenIdlePeriod = new RandomFloat (3, 5);
        public bool BounceWhenPressed;
        public bool BounceWhenPlaced;
        public bool BounceX = true;
        public bool BounceY = true;
        public Transform BouncingTransform;
        /// <summary>
        /// When true, Bounce replaces BounceCurveAndDuration with the built-in 0.25 s curve, so any
        /// value set in the inspector is overwritten.
        /// </summary>
        public bool UseDefaultBounceCurveAndDuration = true;
        public CurveAndDuration BounceCurveAndDuration;

        [Header("Sounds")]
        public string PressedSound;
        public string ReleasedSound;
        public string BeginSound;
        public string PlacedSound;
        public string BackSound;
        public string BounceSound;

        public DragAndDropRectTransformEvent OnPressed = new DragAndDropRectTransformEvent();
        public DragAndDropRectTransformEvent OnReleased = new DragAndDropRectTransformEvent();
        public DragAndDropRectTransformEvent OnBegin = new DragAndDropRectTransformEvent();
        public DragAndDropRectTransformEvent OnDragging = new DragAndDropRectTransformEvent();
        public DragAndDropRectTransformEvent OnBack = new DragAndDropRectTransformEvent();
        public DragAndDropRectTransformEvent OnPlaced = new DragAndDropRectTransformEvent();
        public DragAndDropRectTransformEvent OnArrived = new DragAndDropRectTransformEvent();

        /// <summary>
        /// Checked on press, every frame while dragging (false sends the element back), and before
        /// idle bounces.
        /// </summary>
        public Func<DragAndDropRectTransform, bool> ShouldDrag;
        /// <summary>
        /// Overrides originalAnchoredPosition every frame, which also overrides the copy made when
        /// GoBackToStartingPosition is false.
        /// </summary>
        public Func<DragAndDropRectTransform, Vector2> GetIdlePosition;
        /// <summary>
        /// Returning null rejects the drop and the element is sent back.
        /// </summary>
        public Func<DragAndDropRectTransform, Vector2?> GetPlacePosition;
        /// <summary>
        /// Receives the offset pointer position and returns the target that is actually used.
        /// </summary>
        public Func<DragAndDropRectTransform, Vector2, Vector2> GetDragPosition;

        Transform originalParent;
        Vector2 originalAnchoredPosition;
        /// <summary>
        /// Captured on each press and restored by GoBack when KeepTrackOfSiblingPosition is set.
        /// </summary>
        int originalSiblingIndex;

        /// <summary>
        /// Holds the eased position. Press and GoBack reset its Value after reparenting so that
        /// easing starts from where the element now is.
        /// </summary>
        Vector2SmoothDamp smoothDamp;
        /// <summary>
        /// Every path writes only this value, and Update moves the element toward it.
        /// </summary>
        Vector2 targetAnchoredPosition;
        /// <summary>
        /// Once true, the pointer handlers and the idle effects stop. Nothing in this class sets it
        /// back to false.
        /// </summary>
        bool placed;


        /// <summary>
        /// Set when the element is placed and cleared in Update once the element is within 0.5
        /// units of the target, so OnArrived fires once per placement.
        /// </summary>
        bool callArrived;
        

        Camera canvasCamera;
        float nextBounceWhenIdle;

        public Vector2 GetTargetAnchoredPosition()
        {
            return targetAnchoredPosition;
        }

        void Start()
        {
            // Cached once and used for the screen-to-local conversions and for the
            // drop-inside-Target test.
            canvasCamera = GetComponentInParent<Canvas>().worldCamera;
            originalParent = transform.parent;
            originalAnchoredPosition = anchoredPosition;
            targetAnchoredPosition = originalAnchoredPosition;

            smoothDamp = new Vector2SmoothDamp(originalAnchoredPosition, SmoothDampTime);

            nextBounceWhenIdle = Time.realtimeSinceStartup + BounceWhenIdlePeriod.Random();
        }

        void Update()
        {
            // Runs before the drag check so that a veto sends the element to the latest idle
            // position.
            if (GetIdlePosition != null)
            {
                originalAnchoredPosition = GetIdlePosition(this);
            }

            // GoBack() while dragging goes through FinishDragging(true), which also clears
            // dragging and the pointer id.
            if (dragging && ShouldDrag != null && !ShouldDrag(this))
            {
                GoBack();
            }
                

            smoothDamp.SmoothTime = (dragging) ? DraggingSmoothDampTime : SmoothDampTime;
            rectTransform.anchoredPosition3D = smoothDamp.Update(targetAnchoredPosition);

            if (callArrived && Vector2.Distance(targetAnchoredPosition, rectTransform.anchoredPosition) < 0.5f)
            {
                callArrived = false;
                if (OnArrived != null)
                {
                    OnArrived.Invoke(this);
                }
            }

            // The next bounce is scheduled even when ShouldDrag vetoes this one, so a vetoed
            // element is checked again only after another random period.
            if (BounceWhenIdle && !dragging && !placed && nextBounceWhenIdle < Time.realtimeSinceStartup)
            {
                nextBounceWhenIdle = Time.realtimeSinceStartup + BounceWhenIdlePeriod.Random();

                if (ShouldDrag == null || ShouldDrag(this))
                {
                    Bounce();
                }
            }

            // The period checks guard the division, and with them a zero period disables hover.
            if (HoverWhenIdle && !dragging && !placed && HoverXPeriod > 0 && HoverYPeriod > 0)
            {
                float x = Mathf.Sin(Time.realtimeSinceStartup / HoverXPeriod * 2 ) * HoverXOffset;
                float y = Mathf.Sin(Time.realtimeSinceStartup / HoverYPeriod * 2 ) * HoverYOffset;
	            targetAnchoredPosition = originalAnchoredPosition + new Vector2(x, y);
            }
        }

        bool bouncing;
        Vector3? originalScale = null;

        public void Bounce()
        {
            // bouncing is cleared only by the last delegate handed to Utils.AnimationCoroutine, so
            // calls made while a bounce runs are ignored.
            if (bouncing)
            {
                return;
            }
            bouncing = true;

            BounceSound.PlaySoundGroup();

            // Any missing piece falls back to the default. For example, a Duration of 0 is
            // replaced by 0.25.
            if (UseDefaultBounceCurveAndDuration || BounceCurveAndDuration == null || BounceCurveAndDuration.Duration == 0 || BounceCurveAndDuration.Curve == null)
            {
                BounceCurveAndDuration = new CurveAndDuration();
                BounceCurveAndDuration.Duration = 0.25f;
                // Scale rises to 1.3 at 30% of the duration, dips to 0.9 at 80%, and ends at 1.
                BounceCurveAndDuration.Curve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.3f, 1.3f), new Keyframe(0.8f, 0.9f), new Keyframe(1, 1));
            }

            if (BouncingTransform == null)
            {
                BouncingTransform = transform;
            }

            // Captured on the first bounce only. Each bounce scales from this value, so scale
            // changes made to BouncingTransform later are overwritten.
            if (originalScale == null)
            {
                originalScale = BouncingTransform.localScale;
            }

            StartCoroutine(Utils.AnimationCoroutine ((t) =>
            {
                var scale = originalScale.Value * BounceCurveAndDuration.Curve.Evaluate(t);            
                if (!BounceX)
                {
                    scale.x = originalScale.Value.x;
                }
                if (!BounceY)
                {
                    scale.y = originalScale.Value.y;
                }
                BouncingTransform.localScale = scale;
            }
            , BounceCurveAndDuration.Duration, 
            null,
            delegate
            {
                bouncing = false;
            }));
        }


		/// <summary>
		/// calledFromEndDrag is true when FinishDragging is the caller. That caller resets the drag
		/// state itself, so FinishDragging is not entered again. A drag still in progress is
		/// ended through FinishDragging, which sends the element back once.
		/// </summary>
		void GoBack (bool calledFromEndDrag) {
			if (dragging && !calledFromEndDrag) {
				FinishDragging (true);
				return;
			}

			if (parentWasChanged) {
				rectTransform.SetParent (originalParent, true);
			}

			if (KeepTrackOfSiblingPosition) {
				// Keeps the restored index within the parent's current child count. For example,
				// an original index of 5 under a parent with 3 children becomes 3.
				int clampedIndex = Mathf.Min (originalSiblingIndex, originalParent.childCount);
				if (DebugOutput) {
					Debug.Log ("setting siblingIndex: " + clampedIndex);
				}
				rectTransform.SetSiblingIndex (clampedIndex);
			}

			// After SetParent with worldPositionStays, anchoredPosition is in the new parent's
			// space. Syncing here keeps the element from jumping.
			smoothDamp.Value = anchoredPosition;
			targetAnchoredPosition = originalAnchoredPosition;
			BackSound.PlaySoundGroup ();
		}

		public void GoBack () {
			GoBack (false);
		}

		bool dragging;

		int? currentPointerId;

		bool parentWasChanged;

		public void OnPointerDown(PointerEventData eventData)
		{
			if (placed) {
				return;
			}
			// Only one pointer drives the element. Other touches are ignored until FinishDragging
			// clears currentPointerId.
			if (currentPointerId.HasValue) {
				return;
			}
            if (ShouldDrag != null && !ShouldDrag(this))
            {
                return;
            }

            currentPointerId = eventData.pointerId;

            if (OnPressed != null)
            {
                OnPressed.Invoke(this);
			}

            PressedSound.PlaySoundGroup();

            if (BounceWhenPressed)
			{
                if (ShouldDrag == null || ShouldDrag(this))
                {
                    Bounce();
                }
			}

			dragging = true;

            if (OnBegin != null)
            {
                OnBegin.Invoke(this);
            }

			if (KeepTrackOfSiblingPosition) {
				// Read before SetParent below, because reparenting moves the element to the end of
				// Target's children.
				originalSiblingIndex = rectTransform.GetSiblingIndex ();
				if (DebugOutput) {
					Debug.Log ("item had siblingIndex: " + originalSiblingIndex);
				}
			}

            if (Target)
			{
				// worldPositionStays true keeps the element visually in place, and the following
				// line resyncs the smoothing to the new local coordinates.
				rectTransform.SetParent(Target, true);
                parentWasChanged = true;

                smoothDamp.Value = anchoredPosition;
            }

            BeginSound.PlaySoundGroup();

            // Applies the press position at once, so the element heads to the pointer before the
            // first move event.
            OnDrag(eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (placed)
            {
                return;
            }
            if (!dragging)
            {
                return;
            }
            if (!currentPointerId.HasValue || !(currentPointerId == eventData.pointerId))
            {
                return;
            }

            // Converted in the current parent's space, which is Target after reparenting, so the
            // result matches anchoredPosition. If the conversion returns null, the previous target
            // is kept.
            Vector2? position = parent.ScreenPointToLocalPointInRectangle(eventData.position, canvasCamera);
            if (position != null)
            {
                targetAnchoredPosition = position.Value + DraggingOffset;
            }

            if (GetDragPosition != null)
            {
                targetAnchoredPosition = GetDragPosition(this, targetAnchoredPosition);
            }

            if (!GoBackToStartingPosition)
            {
                originalAnchoredPosition = targetAnchoredPosition;
            }

            if (OnDragging != null)
            {
                OnDragging.Invoke(this);
            }

            // Measures the eased anchoredPosition, not the pointer. With FixedPositionInTarget
            // (0,0) and MinimumDistance 200, an element at (120,160) is at distance 200, so it
            // places itself. After that, placed makes OnPointerUp return early.
            if (AutoPlace && Target && !DropAnywhereWithinTarget && !RandomPositionInTarget)
            {
                float distance = Vector2.Distance(anchoredPosition, FixedPositionInTarget);
                if (distance <= MinimumDistance)
                {
                    FinishDragging(false);
                }
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (placed)
            {
                return;
            }
            if (!currentPointerId.HasValue || !(currentPointerId == eventData.pointerId))
            {
                return;
            }

            if (OnReleased != null)
            {
                OnReleased.Invoke(this);
            }

            ReleasedSound.PlaySoundGroup();

            if (dragging)
            {
                FinishDragging(false);
            }
        }

        /// <summary>
        /// sendBack sends the element back and place places it. forceGoBack skips any attempt to place it.
        /// </summary>
        public void FinishDragging(bool forceGoBack = false)
        {
            // GoBack(true) skips GoBack's own dragging check, which would otherwise call
            // FinishDragging again.
            Action sendBack = () =>
            {
                GoBack(true);
                if (OnBack != null)
                {
                    OnBack.Invoke(this);
                }
            };

            var place = new Action<Vector2>((position) => 
            {
                targetAnchoredPosition = position;

                if (OnPlaced != null)
                {
                    OnPlaced.Invoke(this);
                }

                PlacedSound.PlaySoundGroup();

                if (BounceWhenPlaced)
                {
                    Bounce();
                }

                // Set after the events and the sound, so listeners still see placed as false.
                placed = true;
                callArrived = true;
            });

            if (forceGoBack)
            {
                sendBack();
            }
            else if (Target)
            {
                Vector2 position = FixedPositionInTarget;
                if (RandomPositionInTarget)
                {
                    // Replaces FixedPositionInTarget for this drop. A new point is drawn on every
                    // drop.
                    position = Target.rect.RandomVector();
                }

                bool foundPosition = false;

                if (DropAnywhereWithinTarget)
                {
                    // Uses the element's own world position, not the pointer, to decide whether it
                    // was dropped inside Target.
                    var screenPoint = canvasCamera.WorldToScreenPoint(transform.position);

                    if (RectTransformUtility.RectangleContainsScreenPoint(Target, screenPoint, canvasCamera))
                    {
                        Vector2? point = Target.ScreenPointToLocalPointInRectangle(screenPoint, canvasCamera);
                        if (point != null)
                        {
                            foundPosition = true;
                            position = point.Value;

                            // Consulted only after the element is inside Target, and it can still
                            // reject the drop by returning null.
                            if (GetPlacePosition != null)
                            {
                                Vector2? placePosition = GetPlacePosition(this);
                                if (placePosition == null)
                                {
                                    foundPosition = false;
                                }
                                else
                                {
                                    position = placePosition.Value;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Compares in Target's space. For example, with MinimumDistance 200, an
                    // element 150 units from position is placed, while one 250 units away goes
                    // back.
                    float distance = Vector2.Distance(anchoredPosition, position);
                    if (distance <= MinimumDistance)
                    {
                        foundPosition = true;
                    }
                }

                if (foundPosition)
                {
                    place(position);
                }
                else
                {
                    GoBack(true);
                    if (OnBack != null)
                    {
                        OnBack.Invoke(this);
                    }
                }
            }
            else if (GetPlacePosition != null)
            {
                Vector2? placePosition = GetPlacePosition(this);
                if (placePosition == null)
                {
                    sendBack();
                }
                else
                {
                    place(placePosition.Value);
                }
            }
            else
            {
                sendBack();
            }

            // Reached on every path, so the next press can claim a pointer and the next idle
            // bounce waits a full random period after release.
            dragging = false;
            currentPointerId = null;
            nextBounceWhenIdle = Time.realtimeSinceStartup + BounceWhenIdlePeriod.Random();
        }

    }
}
