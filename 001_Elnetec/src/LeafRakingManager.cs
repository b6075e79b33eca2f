/*
 * Runs a four-stage leaf minigame. First the player drags a rake to push scattered leaves onto
 * their laid-out spots. Then taps toss the leaves into a wheelbarrow, and after the scene scrolls,
 * further taps toss them onward. PrepareMinigame scatters the leaves and records each one's start
 * and target, and StartMinigame then enters raking. The currentState field gates the public input
 * handlers, so OnRakeDrag, OnLeafFlyingTouch and OnCompostingTouch act only during their own
 * stage. Each stage starts the next one, with timed delays that let animations finish first, and
 * all stages share the leaves array.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Elnetec
{
	public class LeafRakingManager : Minigame
	{
		private enum State
		{
			Raking, Barrowing, Composting, Finishing
		}

		/// <summary>
		/// Stays null until StartMinigame runs, so every input handler ignores events before the
		/// game begins.
		/// </summary>
		private State? currentState;

		[Header("Characters")]
		public CharacterVariations KidCharacterVariations;
		public CharacterVariations AdultCharacterVariations;
		public Renderer KidCharacterRenderer;
		public Renderer AdultCharacterRenderer;
		public CharacterAnimator AdultCharacterAnimator;

		[Header("Leaves")]
		public RectTransform LeafContainer;
		public RectTransform LeafArea;
		public float LeafMinDistance = 50f;

		[Header("Raking")]
		public CurveAndDuration RakeMoveInCurveAndDuration;
		public Vector2 RakeMoveInStartPosition;
		public RectTransform Rake;
		public RectTransform RakeContainer;
		public RectTransform[] RakingPoints;
		public float RakingSpeed = 0.01f;
		public float RakingTarget = 0.8f;
		public CurveAndDuration RakeMoveOutCurveAndDuration;
		public Vector2 RakeMoveOutTargetPosition;
		public RectTransformParticles RakeParticles;

		[Header("Barrowing")]
		public CharacterAnimator AlfonsAnimator;
		public Transform Alfons;
		public Transform AlfonsPosition;
		public Vector3 AlfonsOffset;
		public RectTransform Wheelbarrow;
		public Vector2 WheelbarrowTargetPosition;
		public float WheelbarrowMoveInDuration;
		public AnimationCurve WheelbarrowMoveInCurve;
		public RectTransform WheelbarrowWheel;
		public float WheelbarrowWheelRotation;
		public AnimationCurve WheelbarrowWheelRotationCurve;
		public GameObject LeafFlyingTouch;
		public RectTransform LeafFlyingTargetContainer;
		public float LeafFlyingDuration = 1f;
		public float LeafFlyingTargetXFactor = 0.5f;
		public float LeafFlyingTargetYFactor = 1f;
		public AnimationCurve LeafFlyingXCurve;
		public AnimationCurve LeafFlyingYCurve;
		public ColorPulse BarrowingPulse;
		public RectTransformParticles BarrowParticles;

		[Header("Composting")]
		public RectTransform Scene;
		public Vector2 SceneTargetPosition;
		public float SceneMoveDuration;
		public AnimationCurve SceneMoveCurve;

		public Vector2 WheelbarrowCompostingTargetPosition;
		public float WheelbarrowCompostingMoveDuration;
		public AnimationCurve WheelbarrowCompostingMoveCurve;
		public float WheelbarrowWheelCompostingRotation;
		public AnimationCurve WheelbarrowWheelCompostingRotationCurve;
		public GameObject CompostTouch;
		public RectTransform CompostFlyingTargetContainer;
		public float CompostFlyingDuration = 1f;
		public float CompostFlyingTargetXFactor = 2f;
		public float CompostFlyingTargetYFactor = .5f;
		public AnimationCurve CompostFlyingXCurve;
		public AnimationCurve CompostFlyingYCurve;
		public ColorPulse CompostingPulse;
		public RectTransformParticles CompostParticles;

		[Header("Finishing")]
		public float FinishingDuration = 2f;
		public float WheelbarrowFadeOut = .2f;

		[Header("Sounds")]
		public string RakeSound;
		public RandomFloat RakeSoundInterval;
		public string RakeMoveInSound;
		public string RakeMoveOutSound;
		public string WheelbarrowSound;
		public string LeafFlyingSound;

		CharacterSoundConfig kidCharacterSounds;
		CharacterSoundConfig adultCharacterSounds;

		/// <summary>
		/// Leaves in LeafContainer child order; index i lines up with leafTargetPositions,
		/// leafStartPositions, leafProgress and leafArrived.
		/// </summary>
		RectTransform[] leaves;
		Vector2[] leafTargetPositions;
		Vector2[] leafStartPositions;
		int numberOfLeaves;
		Vector2 rakeOriginalAnchoredPosition;
		/// <summary>
		/// Per-leaf raking fraction starting at 0; a leaf counts as arrived once it exceeds
		/// RakingTarget.
		/// </summary>
		float[] leafProgress;
		bool[] leafArrived;
		/// <summary>
		/// Counts leaves not yet arrived; reaching zero ends raking.
		/// </summary>
		int leavesLeft;
		/// <summary>
		/// Realtime timestamp before which no further rake sound plays.
		/// </summary>
		float nextRakeSound;
		RectTransform[] barrowingLeaves;
		/// <summary>
		/// Shared cursor, first into barrowingLeaves and then, after a reset to 0, into
		/// compostingLeaves.
		/// </summary>
		int nextLeafIndex;
		RectTransform[] compostingLeaves;

		protected override void StopSounds ()
		{
			WheelbarrowSound.StopPlayingSoundGroup();
		}

		/// <summary>
		/// Pins Alfons to AlfonsPosition plus AlfonsOffset every frame, so it follows that
		/// transform while it is animated.
		/// </summary>
		void Update() {
			Alfons.position = AlfonsPosition.position + AlfonsOffset;
		}

		/// <summary>
		/// Picks a random look and sound set for each character, parks the rake at its entry start
		/// and scatters the leaves. StartRaking later sizes its arrays from the numberOfLeaves set
		/// here.
		/// </summary>
		protected override void PrepareMinigame()
		{
			var characterVariation = KidCharacterVariations.Variations.RandomElement();
			KidCharacterRenderer.material = characterVariation.Material;
			var characterSounds = characterVariation.CharacterSoundConfigPrefab.InstantiateAsChild(transform);
			kidCharacterSounds = characterSounds.GetComponent<CharacterSoundConfig>();

			characterVariation = AdultCharacterVariations.Variations.RandomElement();
			AdultCharacterRenderer.material = characterVariation.Material;
			characterSounds = characterVariation.CharacterSoundConfigPrefab.InstantiateAsChild(transform);
			adultCharacterSounds = characterSounds.GetComponent<CharacterSoundConfig>();

			// Remembers the authored rake position so the entry animation can return to it.
			rakeOriginalAnchoredPosition = Rake.anchoredPosition;
			Rake.anchoredPosition = RakeMoveInStartPosition;

			numberOfLeaves = LeafContainer.childCount;
			leaves = new RectTransform[numberOfLeaves];

			leafTargetPositions = new Vector2[numberOfLeaves];
			leafStartPositions = new Vector2[numberOfLeaves];
			var startPositions = new List<Vector2>();

			var canvas = LeafContainer.GetComponentInParent<Canvas>();
			var worldCamera = canvas.worldCamera;

			for (var i = 0; i < numberOfLeaves; i++) {
				var leafRT = LeafContainer.GetChild(i).GetComponent<RectTransform>();
				leaves[i] = leafRT;
				// The authored layout position becomes the leaf's raking goal.
				leafTargetPositions[i] = leafRT.anchoredPosition;
				// Up to 100 random tries to find a scatter spot at least LeafMinDistance from
				// every spot already taken. If all of them fail, the leaf keeps its authored
				// position and its start entry stays (0,0).
				for (var count = 100; count > 0; --count) {
					var position = LeafArea.rect.RandomVector();
					var worldPosition = LeafArea.TransformPoint(position);
					// The random point goes through screen space so that it ends up in
					// LeafContainer's local coordinates, whatever the space of LeafArea.
					var screenPoint = worldCamera.WorldToScreenPoint(worldPosition);

					var inLocalSpace = LeafContainer.ScreenPointToLocalPointInRectangle(screenPoint, worldCamera);

					// A null result means the point could not be converted, so another try is
					// made.
					if (inLocalSpace == null) {
						continue;
					}

					var tooClose = false;
					foreach (var p in startPositions) {
						if (Vector2.Distance(inLocalSpace.Value, p) < LeafMinDistance) {
							tooClose = true;
							break;
						}
					}
					if (tooClose) {
						continue;
					}
					leafRT.anchoredPosition = inLocalSpace.Value;
					leafStartPositions[i] = inLocalSpace.Value;
					startPositions.Add(inLocalSpace.Value);
					break;
				}
			}
		}

		public override void StartMinigame()
		{
			StartRaking();
		}

		private void StartRaking()
		{
			currentState = State.Raking;
			leafProgress = new float[numberOfLeaves];
			for (var i = 0; i < leafProgress.Length; i++) {
				leafProgress[i] = 0f;
			}
			leafArrived = new bool[numberOfLeaves];
			leavesLeft = numberOfLeaves;

			RakeMoveInSound.PlaySoundGroup();
			// Dragging is enabled only after the rake has slid in, so it cannot be moved during
			// the entry animation.
			StartCoroutine(Rake.AnimateAnchoredPosition(rakeOriginalAnchoredPosition, RakeMoveInCurveAndDuration,
				() => {
					Rake.GetComponent<DragAndDropRectTransform>().enabled = true;
				})
			);
		}

		/// <summary>
		/// Called on each drag event. Each raking point over a leaf that has not yet arrived adds
		/// RakingSpeed to that leaf and places it along the line from its start to its target. With
		/// 0.01 and 0.8, a leaf under one point passes the target after about 81 events; two points
		/// over it double the rate.
		/// </summary>
		public void OnRakeDrag() {
			if (currentState != State.Raking) {
				return;
			}
			// Throttles the scrape sound to one per random interval.
			if (Time.realtimeSinceStartup > nextRakeSound) {
				nextRakeSound = Time.realtimeSinceStartup + RakeSoundInterval.Random();
				RakeSound.PlaySoundGroup();
			}
			for (var i = 0; i < numberOfLeaves; i++) {
				var leafRT = leaves[i];
				
				foreach (var rakingPoint in RakingPoints) {
					var screenPoint = rakingPoint.PositionAsScreenPoint();
					if (leafRT.RectangleContainsScreenPoint(screenPoint) && !leafArrived[i]) {
						leafProgress[i] += RakingSpeed;
						leafRT.anchoredPosition = Vector2.Lerp(leafStartPositions[i], leafTargetPositions[i], leafProgress[i]);
						// Past RakingTarget the leaf stops following the rake and glides the rest
						// of the way to its target over 0.3 s.
						if (leafProgress[i] > RakingTarget) {
							leafArrived[i] = true;
							StartCoroutine(leafRT.AnimateAnchoredPosition(leafTargetPositions[i], .3f));
							
							leavesLeft--;
							if (RakeParticles) {
								RakeParticles.Play();
							}
							// On the last leaf, dragging is disabled, the rake slides out and
							// barrowing begins; returning stops the loops from touching any more
							// leaves.
							if (leavesLeft == 0) {
								Rake.GetComponent<DragAndDropRectTransform>().enabled = false;

								RakeMoveOutSound.PlaySoundGroup();
								StartCoroutine(Rake.AnimateAnchoredPosition(RakeMoveOutTargetPosition,
									RakeMoveOutCurveAndDuration));
								StartBarrowing();
								return;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Rolls the wheelbarrow in while the wheel turns over the same duration. Once it stops,
		/// the tap target and pulse appear and the leaves are ordered for tossing.
		/// </summary>
		private void StartBarrowing()
		{
			currentState = State.Barrowing;

			StartCoroutine(WheelbarrowWheel.AnimateRotation(WheelbarrowWheelRotation, WheelbarrowMoveInDuration,
				WheelbarrowWheelRotationCurve, Extensions.RotationAxis.Z));
			
			WheelbarrowSound.PlaySoundGroup();
			AlfonsAnimator.Walking = true;
			StartCoroutine(Wheelbarrow.AnimateAnchoredPosition(WheelbarrowTargetPosition, WheelbarrowMoveInDuration,
				WheelbarrowMoveInCurve, () => {
					AlfonsAnimator.Walking = false;
					WheelbarrowSound.StopPlayingSoundGroup(WheelbarrowFadeOut);
					LeafFlyingTouch.SetActive(true);

					// Ascending anchored y, so the lowest leaf is tossed first.
					barrowingLeaves = leaves.OrderBy(l => l.anchoredPosition.y).ToArray();
					nextLeafIndex = 0;

					BarrowingPulse.StartPulsing();

					AlfonsAnimator.Wave();
					kidCharacterSounds.Hello.PlaySoundGroup();
				})
			);
		}

		/// <summary>
		/// Each tap sends the next leaf from barrowingLeaves flying along separate x and y curves.
		/// </summary>
		public void OnLeafFlyingTouch()
		{
			if (currentState != State.Barrowing) {
				return;
			}

			LeafFlyingSound.PlaySoundGroup();

			var leaf = barrowingLeaves[nextLeafIndex];
			var leafStartPosition = leaf.anchoredPosition;
			// Reparenting keeps the world position, so startPosition is the same spot in
			// LeafFlyingTargetContainer space, while the target scales the old local position. For
			// example, an old position of (100, 40) with factors 0.5 and 1 gives a target of (50,
			// 40).
			leaf.SetParent(LeafFlyingTargetContainer, true);
			var startPosition = leaf.anchoredPosition;
			var targetPosition = new Vector2(leafStartPosition.x * LeafFlyingTargetXFactor, leafStartPosition.y * LeafFlyingTargetYFactor);

			StartCoroutine(Utils.AnimationCoroutine(t => {
					var x = Mathf.LerpUnclamped(startPosition.x, targetPosition.x, LeafFlyingXCurve.Evaluate(t));
					var y = Mathf.LerpUnclamped(startPosition.y, targetPosition.y, LeafFlyingYCurve.Evaluate(t));
					leaf.anchoredPosition = new Vector2(x, y);
				}, LeafFlyingDuration, null,
				() => {
					if (BarrowParticles) {
						BarrowParticles.Play();
					}
				}));
			
			nextLeafIndex++;

			// Integer division: with 7 leaves, the Satisfied sound plays after the third tap.
			if (nextLeafIndex == barrowingLeaves.Length/2) {
				kidCharacterSounds.Satisfied.PlaySoundGroup();
			}

			if (nextLeafIndex == barrowingLeaves.Length) {
				kidCharacterSounds.Wohoo.PlaySoundGroup();
				LeafFlyingTouch.SetActive(false);
				BarrowingPulse.StopPulsing();
				// Waits one flight duration so the last leaf lands before composting begins.
				this.CallAfterDelay(LeafFlyingDuration, StartComposting);
			}
		}


		/// <summary>
		/// Scrolls the scene and rolls the wheelbarrow on; the follow-up waits for whichever of the
		/// two moves takes longer.
		/// </summary>
		private void StartComposting ()
		{
			currentState = State.Composting;

			StartCoroutine(Scene.AnimateAnchoredPosition(SceneTargetPosition, SceneMoveDuration, SceneMoveCurve));

			StartCoroutine(WheelbarrowWheel.AnimateRotation(WheelbarrowWheelCompostingRotation, WheelbarrowCompostingMoveDuration,
				WheelbarrowWheelCompostingRotationCurve, Extensions.RotationAxis.Z));

			WheelbarrowSound.PlaySoundGroup();
			StartCoroutine(Wheelbarrow.AnimateAnchoredPosition(WheelbarrowCompostingTargetPosition, WheelbarrowCompostingMoveDuration,
				WheelbarrowCompostingMoveCurve));
			AlfonsAnimator.Walking = true;
			this.CallAfterDelay(Mathf.Max(WheelbarrowCompostingMoveDuration, SceneMoveDuration),
				() => {
					AlfonsAnimator.Walking = false;
					AdultCharacterAnimator.Wave();
					adultCharacterSounds.Hello.PlaySoundGroup();
					kidCharacterSounds.Thoughtful.PlaySoundGroup();
					WheelbarrowSound.StopPlayingSoundGroup(WheelbarrowFadeOut);
					CompostTouch.SetActive(true);

					// Descending y, now measured inside LeafFlyingTargetContainer, so the highest
					// leaf goes first.
					compostingLeaves = leaves.OrderBy(l => -l.anchoredPosition.y).ToArray();
					nextLeafIndex = 0;

					CompostingPulse.StartPulsing();
				});
		}

		/// <summary>
		/// Follows the same tossing pattern as OnLeafFlyingTouch, toward
		/// CompostFlyingTargetContainer. It first halts any RandomShake on the leaf.
		/// </summary>
		public void OnCompostingTouch()
		{
			if (currentState != State.Composting) {
				return;
			}

			LeafFlyingSound.PlaySoundGroup();

			var leaf = compostingLeaves[nextLeafIndex];

			var randomShake = leaf.GetComponent<RandomShake>();
			if (randomShake) {
				randomShake.StopShaking();
			}

			var leafStartPosition = leaf.anchoredPosition;
			leaf.SetParent(CompostFlyingTargetContainer, true);
			var startPosition = leaf.anchoredPosition;
			var targetPosition = new Vector2(leafStartPosition.x * CompostFlyingTargetXFactor, leafStartPosition.y * CompostFlyingTargetYFactor);

			StartCoroutine(Utils.AnimationCoroutine(t => {
					var x = Mathf.LerpUnclamped(startPosition.x, targetPosition.x, CompostFlyingXCurve.Evaluate(t));
					var y = Mathf.LerpUnclamped(startPosition.y, targetPosition.y, CompostFlyingYCurve.Evaluate(t));
					leaf.anchoredPosition = new Vector2(x, y);
				}, CompostFlyingDuration, null,
				() => {
					if (CompostParticles) {
						CompostParticles.Play();
					}
				}));
			
			nextLeafIndex++;

			// Both sorted arrays hold every leaf, so this half-way count equals that of
			// compostingLeaves.
			if (nextLeafIndex == barrowingLeaves.Length/2) {
				kidCharacterSounds.Satisfied.PlaySoundGroup();
			}

			if (nextLeafIndex == compostingLeaves.Length) {
				kidCharacterSounds.Wohoo.PlaySoundGroup();
				AlfonsAnimator.Wave();

				adultCharacterSounds.Wohoo.PlaySoundGroup();
				AdultCharacterAnimator.Wave();
				CompostTouch.SetActive(false);
				CompostingPulse.StopPulsing();
				this.CallAfterDelay(CompostFlyingDuration, StartFinishing);
			}
		}

		/// <summary>
		/// Marks success, then calls Finish after FinishingDuration.
		/// </summary>
		private void StartFinishing ()
		{
			success = true;
			currentState = State.Finishing;

			this.CallAfterDelay(FinishingDuration, Finish);
		}
	}
}
