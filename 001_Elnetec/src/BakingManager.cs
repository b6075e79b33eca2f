/*
 * Runs a baking minigame as a fixed chain of stages: pour water, add flour, whisk, slice fruit
 * onto the pie, scroll to the oven, drag the bowl in, bake, tap the bowl back to the table, scroll
 * back, bring characters in, and feed them slices. PrepareMinigame must run before StartMinigame.
 * It records where each item sits in the editor layout, moves the items offscreen and collapses
 * the bowl contents, and later stages animate back to those recorded values. Each stage starts the
 * next one from an animation-end or input callback, so stages never overlap. The State enum only
 * feeds a debug log. The game sets success and calls Finish once every pie slice has been eaten.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Elnetec
{
	public class BakingManager : Minigame
	{
		[Header("Adding Water")]
		public RectTransform WaterBottle;
		public HoveringRectTransform WaterBottleHover;
		public RandomBounce WaterBottleBounce;
		public PointerDownTrigger WaterBottlePointerDown;
		public Vector2 WaterBottleOffscreenOffset;
		public CurveAndDuration WaterBottleMoveInCurveAndDuration;
		public RectTransform WaterBottleLid;
		public CurveAndDuration WaterBottleLidCurveAndDuration;
		public Vector2 WaterBottleLidOffset;
		public RectTransformParticles[] AddingWaterParticles;
		public RectTransform WaterBottleLiquid;
		public CurveAndDuration WaterBottleLiquidCurveAndDuration;
		public RectTransform BowlLiquid;
		public CurveAndDuration BowlLiquidFillCurveAndDuration;
		public float WaterBottleWaitBeforeMoveOut;
		public CurveAndDuration WaterBottleMoveOutCurveAndDuration;
		/// <summary>
		/// Editor-placed position, recorded before the bottle is pushed offscreen; the bottle
		/// animates back to it.
		/// </summary>
		private Vector2 waterBottleOnscreenAnchoredPosition;
		/// <summary>
		/// Editor-set height of the bowl liquid, recorded before it is collapsed to zero; the pour
		/// animates back up to it.
		/// </summary>
		private float bowlLiquidTargetHeight;
		
		[Header("Adding Flour")]
		public RectTransform FlourBag;
		public HoveringRectTransform FlourBagHover;
		public RandomBounce FlourBagBounce;
		public PointerDownTrigger FlourBagPointerDown;
		public Vector2 FlourBagOffscreenOffset;
		public CurveAndDuration FlourBagMoveInCurveAndDuration;
		public RectTransform FlourBagRotatingTransform;
		public CurveAndDuration FlourBagRotateCurveAndDuration;
		public RectTransformParticles[] AddingFlourParticles;
		public RectTransform BowlFlour;
		public CurveAndDuration BowlFlourGrowCurveAndDuration;
		public float FlourBagWaitBeforeMoveOut;
		public CurveAndDuration FlourBagMoveOutCurveAndDuration;
		private Vector2 flourBagOnscreenAnchoredPosition;
		/// <summary>
		/// Same idea as bowlLiquidTargetHeight, for the flour layer.
		/// </summary>
		private float bowlFlourTargetHeight;

		[Header("Whisking")] 
		public DragAndDropRectTransform Whisk;
		public Vector2 WhiskOffscreenOffset;
		public CurveAndDuration WhiskMoveInCurveAndDuration;
		public RectTransformParticles[] WhiskingParticles;
		/// <summary>
		/// Together with WhiskMaxAnchoredPosition, the box that GetDragPosition clamps the whisk
		/// into while it is dragged.
		/// </summary>
		public Vector2 WhiskMinAnchoredPosition;
		public Vector2 WhiskMaxAnchoredPosition;
		/// <summary>
		/// Fraction of whisking progress gained per second of frame time while dragging. At 0.3,
		/// progress reaches 1 after about 3.3 seconds.
		/// </summary>
		public float WhiskingProgressPerSecond = 0.3f;
		public Image BowlFlourImage;
		public AnimationCurve WhiskingFlourCurve;
		/// <summary>
		/// Extra height the liquid rises above its poured height, scaled by
		/// BowlLiquidExtraHeightCurve at full progress.
		/// </summary>
		public float BowlLiquidExtraHeight = 20f;
		public AnimationCurve BowlLiquidExtraHeightCurve;
		public Image BowlLiquidImage;
		public AnimationCurve WhiskingLiquidCurve;
		public Vector2 BowlFlourTargetSize;
		public CurveAndDuration WhiskMoveOutCurveAndDuration;
		private Vector2 whiskOnscreenAnchoredPosition;
		
		[Header("Fruit Cutting")] 
		public GameObject[] FruitPrefabs;
		public RectTransform FruitContainer;
		public Vector2 FruitOffscreenOffset;
		public CurveAndDuration FruitMoveInCurveAndDuration;
		public DragAndDropRectTransform Knife;
		public Vector2 KnifeOffscreenOffset;
		public CurveAndDuration KnifeMoveInCurveAndDuration;
		/// <summary>
		/// The knife only cuts while it is within this distance of FruitContainer's anchored
		/// position.
		/// </summary>
		public float MaxDistanceForSlicing;
		public Transform SlicingRotatingTransform;
		public float SlicingRotation;
		public CurveAndDuration SlicingCurveAndDuration;
		public Vector2 WholeFruitOffscreenOffset;
		public CurveAndDuration WholeFruitFlyingCurveAndDuration;
		public CurveAndDuration FruitPieceFlyingCurveAndDuration;
		public float FruitPieceTargetScale;
		public CurveAndDuration FruitPieceScaleCurveAndDuration;
		public float FruitPieceRotation;
		public CurveAndDuration FruitPieceRotationCurveAndDuration;
		public BakingPieSlice[] PieSlices;
		public CurveAndDuration KnifeMoveOutCurveAndDuration;
		public float CuttingDelayAfterSlicing = 0.1f;
		public RectTransformParticles[] CuttinFruitParticles;
		public RectTransformParticles[] FruitArrivingParticles;
		public RectTransform FruitArrivingParticleOrigin;
		/// <summary>
		/// The fruit instance spawned for the current cutting stage. Its FruitPieces length sets
		/// how many cuts are needed.
		/// </summary>
		private BakingFruit fruit;
		private Vector2 knifeOnscreenAnchoredPosition;
		
		[Header("Scrolling To The Oven")]
		public RectTransform Scrollable;
		public Vector2 ScrollingOffset;
		public CurveAndDuration ScrollingCurveAndDuration;

		[Header("Placing Into The Oven")]
		public DragAndDropRectTransform Bowl;
		public GameObject BowlTouch;
		public GameObject OvenDoorClosed;
		public GameObject OvenDoorOpen;
		public RectTransform BowlTargetInOven;
		/// <summary>
		/// Release distance from BowlTargetInOven within which the bowl counts as placed in the
		/// oven.
		/// </summary>
		public float BowlOvenMaxDistance;
		public CurveAndDuration BowlScaleDownCurveAndDuration;
		public float BowlScaleInOven = 0.7f;
		public CurveAndDuration BowlMoveIntoTheOvenCurveAndDuration;

		[Header("Baking")] 
		public GameObject OvenLamp;
		public Image OvenGlassLit;
		public Image OvenGlassUnlit;
		public CurveAndDuration OvedGlassFadeCurveAndDuration;
		public float BakingDuration;
		public float WaitBeforeBaking = 1f;
		public AnimationCurve PieFadeInCurve;
		public AnimationCurve FruitPieceColorCurve;
		public Color FruitPieceBakedColor;
		public float WaitAfterBaking = 1f;
		public RectTransformParticles[] PieSteamParticles;

		[Header("Placing Back To The Table")] 
		public RandomBounce BowlRandomBounce;
		public CurveAndDuration BowlBackToTableCurveAndDuration;
		public CurveAndDuration BowlScaleBackCurveAndDuration;
		private Vector2 bowlOriginalPosition;
		private Vector3 bowlOriginalScale;
		public float WaitBeforeFinishing = 1f;
		
		[Header("Characters Walking In")] 
		public CharacterConfig[] Characters;
		public CharacterVariations CharacterVariations;

		[Header("Eating")] 
		public float EatingMaxDistance;
		public CurveAndDuration PieFlyToMouthCurveAndDuration;
		public CurveAndDuration PieScaleToMouthCurveAndDuration;

		[Header("Sounds")] 
		public string ItemsEnterExitSceneSound = "baking_items_enter_exit_scene";
		public string PourLiquidSound = "baking_pour_liquid";
		public string FlourBagTipOverSound = "baking_flour_bag_tip_over";
		public string PourFlourSound = "baking_pour_flour";
		public string StirMixSound = "baking_stir_mix";
		/// <summary>
		/// Random interval between stir sounds, so dragging does not retrigger the sound every
		/// frame.
		/// </summary>
		public RandomFloat StirMixPeriod;
		/// <summary>
		/// Realtime timestamp before which no new stir sound plays.
		/// </summary>
		private float nextStirMixSound;
		public string KnifeCutsFruitSound = "baking_knife_cuts_fruit";
		public string FruitsLandInPieSound = "baking_fruits_land_in_pie";
		public float FruitsLandInPieSoundDelay = 0.2f;
		public string OvenDoorOpenSound = "baking_oven_door_open";
		public string OvenDoorCloseSound = "baking_oven_door_close";
		public string PiePickupSound = "baking_pie_pickup";
		public string PiePlaceInOvenSound = "baking_pie_place_in_oven";
		public string PieDropSound = "baking_pie_drop";
		public string OvenBakingSound = "baking_oven_baking";
		public float OvenBakingSoundFadeOut = 0.5f;
		public string OvenDoneSound = "baking_oven_done";
		public string PieSlicePickUpSound = "baking_pie_slice_pick_up";
		public string PieSliceDropSliceSound = "baking_pie_slice_drop_slice";
		public string PieSlicePutInMouthSound = "baking_pie_slice_put_in_mouth";
		public string EatingPieSound = "baking_eating_pie";

		/// <summary>
		/// Set by StopSounds so the oven loop is not started after sounds were stopped.
		/// </summary>
		private bool soundsWereStopped;

		/// <summary>
		/// Per-character setup for the ending. The two hidden fields are filled in by
		/// PrepareMinigame.
		/// </summary>
		[System.Serializable]
		public class CharacterConfig
		{
			public Transform Transform;
			public CharacterAnimator CharacterAnimator;
			public CharacterVariations CharacterVariations;
			public Renderer Renderer;
			public Vector3 OffscreenLocalPosition;
			public CurveAndDuration MoveInCurveAndDuration;
			public RectTransform FeedingTarget;
			[HideInInspector]
			public CharacterSoundConfig CharacterSoundConfig;
			[HideInInspector]
			public Vector3 OnscreenLocalPosition;
		}

		/// <summary>
		/// Stage names, used only for the debug log in currentState.
		/// </summary>
		private enum State
		{
			Preparing,
			AddingWater,
			AddingFlour,
			Whisking,
			FruitCutting,
			ScrollingToTheOven,
			PlacingIntoTheOven,
			Baking,
			PlacingBackToTheTable,
			ScrollingBack,
			CharactersWalkingIn,
			Eating
		}

		/// <summary>
		/// Besides stopping the oven loop, raises a flag that StartBaking checks, because baking
		/// may begin after this call.
		/// </summary>
		protected override void StopSounds()
		{
			soundsWereStopped = true;
			OvenBakingSound.StopPlayingSoundGroup();
		}
		
		/// <summary>
		/// Write-only, so assigning a stage just logs it and stores nothing.
		/// </summary>
		private State currentState
		{
			set
			{
				DebugLog(value);
			}
		}

		/// <summary>
		/// Order matters in each block: the onscreen position or size is read before the item is
		/// moved or collapsed, because later stages animate back to the recorded value.
		/// </summary>
		protected override void PrepareMinigame()
		{
			currentState = State.Preparing;
			
			waterBottleOnscreenAnchoredPosition = WaterBottle.anchoredPosition;
			WaterBottle.anchoredPosition += WaterBottleOffscreenOffset;
			bowlLiquidTargetHeight = BowlLiquid.rect.size.y;
			BowlLiquid.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0f);
			
			flourBagOnscreenAnchoredPosition = FlourBag.anchoredPosition;
			FlourBag.anchoredPosition += FlourBagOffscreenOffset;
			bowlFlourTargetHeight = BowlFlour.rect.size.y;
			BowlFlour.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0f);
			
			whiskOnscreenAnchoredPosition = Whisk.anchoredPosition;
			Whisk.anchoredPosition += WhiskOffscreenOffset;

			knifeOnscreenAnchoredPosition = Knife.anchoredPosition;
			Knife.anchoredPosition += KnifeOffscreenOffset;
			FruitContainer.DestroyChildren();

			// Goes through the ovenIsOpen setter, showing the closed door and hiding the open one.
			ovenIsOpen = false;
			// Lit oven glass starts fully transparent and unlit glass fully opaque; baking
			// cross-fades them.
			OvenGlassLit.color = new Color(1f, 1f, 1f, 0f);
			OvenGlassUnlit.color = new Color(1f, 1f, 1f, 1f);

			bowlOriginalPosition = Bowl.anchoredPosition;
			bowlOriginalScale = Bowl.transform.localScale;

			// Each character is parked offscreen and given a random variation. The variation's
			// sound config prefab is instantiated as its child, and later stages use it for
			// greeting, eating and cheering sounds.
			foreach (var character in Characters)
			{
				character.OnscreenLocalPosition = character.Transform.localPosition;
				character.Transform.localPosition = character.OffscreenLocalPosition;

				var characterVariation = character.CharacterVariations.Variations.RandomElement();
				character.CharacterSoundConfig = characterVariation.CharacterSoundConfigPrefab.InstantiateAsChild(character.Transform).GetComponent<CharacterSoundConfig>();
				character.Renderer.material = characterVariation.Material;
			}
		}

		public override void StartMinigame()
		{
			StartAddingWater();
		}

		private void StartAddingWater()
		{
			currentState = State.AddingWater;
			WaterBottle.gameObject.SetActive(true);
			ItemsEnterExitSceneSound.PlaySoundGroup();
			// The bottle becomes tappable only after it has finished sliding in.
			StartCoroutine(WaterBottle.AnimateAnchoredPosition(waterBottleOnscreenAnchoredPosition, WaterBottleMoveInCurveAndDuration, () =>
			{
				WaterBottleBounce.StartBouncing();
				WaterBottleHover.enabled = true;
				WaterBottlePointerDown.onPointerDown.AddListener(delegate
				{
					// Removing the listener first makes the pour respond to a single tap only.
					WaterBottlePointerDown.onPointerDown.RemoveAllListeners();
					WaterBottleHover.enabled = false;
					WaterBottleBounce.StopBouncing();
					AddingWaterParticles.Play();
					PourLiquidSound.PlaySoundGroup();
					StartCoroutine(BowlLiquid.AnimateHeight(bowlLiquidTargetHeight, BowlLiquidFillCurveAndDuration));
					StartCoroutine(WaterBottleLid.AnimateAnchoredPosition(WaterBottleLid.anchoredPosition + WaterBottleLidOffset, WaterBottleLidCurveAndDuration));
					// The next stage is chained to the bottle's liquid draining, not to the bowl
					// filling; the two run in parallel with separate durations.
					StartCoroutine(WaterBottleLiquid.AnimateHeight(0f, WaterBottleLiquidCurveAndDuration, () =>
					{
						this.CallAfterDelay(WaterBottleWaitBeforeMoveOut, () =>
						{
							ItemsEnterExitSceneSound.PlaySoundGroup();
							StartCoroutine(WaterBottle.AnimateAnchoredPosition(WaterBottle.anchoredPosition + WaterBottleOffscreenOffset, WaterBottleMoveOutCurveAndDuration));
							// Flour starts while the bottle is still sliding away.
							StartAddingFlour();
						});
					}));
				}); 
			}));
		}

		private void StartAddingFlour()
		{
			currentState = State.AddingFlour;
			FlourBag.gameObject.SetActive(true);
			ItemsEnterExitSceneSound.PlaySoundGroup();
			StartCoroutine(FlourBag.AnimateAnchoredPosition(flourBagOnscreenAnchoredPosition, FlourBagMoveInCurveAndDuration, () =>
			{
				FlourBagBounce.StartBouncing();
				FlourBagHover.enabled = true;
				FlourBagPointerDown.onPointerDown.AddListener(delegate
				{
					// One-shot tap, as with the water bottle.
					FlourBagPointerDown.onPointerDown.RemoveAllListeners();
					FlourBagHover.enabled = false;
					FlourBagBounce.StopBouncing();

					AddingFlourParticles.Play();
					FlourBagTipOverSound.PlaySoundGroup();
					PourFlourSound.PlaySoundGroup();
					StartCoroutine(BowlFlour.AnimateHeight(bowlFlourTargetHeight, BowlFlourGrowCurveAndDuration));
					// The bag is tipped by 180 degrees around Z. The move-out and the next stage
					// wait for this rotation plus FlourBagWaitBeforeMoveOut.
					StartCoroutine(FlourBagRotatingTransform.AnimateRotation(180f, FlourBagRotateCurveAndDuration, Extensions.RotationAxis.Z, () =>
					{
						this.CallAfterDelay(FlourBagWaitBeforeMoveOut, () =>
						{
							ItemsEnterExitSceneSound.PlaySoundGroup();
							StartCoroutine(FlourBag.AnimateAnchoredPosition(FlourBag.anchoredPosition + FlourBagOffscreenOffset, FlourBagMoveOutCurveAndDuration));
							StartWhisking();
						});
					}));
				}); 
			}));
		}

		private void StartWhisking()
		{
			currentState = State.Whisking;
			Whisk.gameObject.SetActive(true);
			ItemsEnterExitSceneSound.PlaySoundGroup();
			StartCoroutine(Whisk.rectTransform.AnimateAnchoredPosition(whiskOnscreenAnchoredPosition, WhiskMoveInCurveAndDuration, () =>
			{
				Whisk.enabled = true;
				// Dragging is confined to the whisk bounds box, so the whisk stays over the bowl.
				Whisk.GetDragPosition = (_, pos) => new Vector2(Mathf.Clamp(pos.x, WhiskMinAnchoredPosition.x, WhiskMaxAnchoredPosition.x), Mathf.Clamp(pos.y, WhiskMinAnchoredPosition.y, WhiskMaxAnchoredPosition.y));

				// Start values are captured once, when the whisk arrives, so every drag
				// interpolates from the same base however many drags occur.
				var bowlFlourStartSize = BowlFlour.rect.size;
				var bowlLiquidStartColor = BowlLiquidImage.color;
				// The liquid is tinted toward the flour image's color, so the mix ends up
				// flour-colored.
				var bowlLiquidTargetColor = BowlFlourImage.color;
				var bowlLiquidStartHeight = BowlLiquid.rect.size.y;
				var t = 0f;
				// Progress t lives in this closure and only advances while a drag is reported;
				// releasing the whisk pauses it.
				Whisk.OnDragging.AddListener(_ =>
				{
					WhiskingParticles.Play();
					if(Time.realtimeSinceStartup > nextStirMixSound)
					{
						StirMixSound.PlaySoundGroup();
						nextStirMixSound = Time.realtimeSinceStartup + StirMixPeriod.Random();
					}
					
					// Each call adds Time.deltaTime times WhiskingProgressPerSecond. For example,
					// 0.5 s of dragging at 0.3 gives t = 0.15, and each curve is evaluated at that
					// value.
					t += Time.deltaTime * WhiskingProgressPerSecond;
					
					BowlLiquidImage.color = Color.Lerp(bowlLiquidStartColor, bowlLiquidTargetColor, WhiskingLiquidCurve.Evaluate(t));
					var liquidHeight = Mathf.Lerp(bowlLiquidStartHeight, bowlLiquidStartHeight + BowlLiquidExtraHeight, BowlLiquidExtraHeightCurve.Evaluate(t));
					BowlLiquid.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, liquidHeight);
					var flourSize = Vector2.Lerp(bowlFlourStartSize, BowlFlourTargetSize, WhiskingFlourCurve.Evaluate(t));
					BowlFlour.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, flourSize.x);
					BowlFlour.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, flourSize.y);

					// Once t reaches 1, the whisk is disabled and slides out, and its arrival
					// triggers fruit cutting.
					if (t >= 1f)
					{
						Whisk.enabled = false;
						ItemsEnterExitSceneSound.PlaySoundGroup();
						StartCoroutine(Whisk.rectTransform.AnimateAnchoredPosition(Whisk.anchoredPosition + WhiskOffscreenOffset, WhiskMoveOutCurveAndDuration, StartFruitCutting));
					}
				});
			}));
		}

		private void StartFruitCutting()
		{
			currentState = State.FruitCutting;
			// A random prefab is spawned under FruitContainer and slides from FruitOffscreenOffset
			// to the container's origin.
			var fruitPrefab = FruitPrefabs.RandomElement();
			fruit = fruitPrefab.InstantiateAsChild(FruitContainer).GetComponent<BakingFruit>();
			fruit.anchoredPosition = FruitOffscreenOffset;
			StartCoroutine(fruit.rectTransform.AnimateAnchoredPosition(Vector2.zero, FruitMoveInCurveAndDuration));

			Knife.gameObject.SetActive(true);
			ItemsEnterExitSceneSound.PlaySoundGroup();
			StartCoroutine(Knife.rectTransform.AnimateAnchoredPosition(knifeOnscreenAnchoredPosition, KnifeMoveInCurveAndDuration, () =>
			{
				// slicingInProgress blocks new cuts while the slicing rotation plays. didSlice
				// demands one cut per pass, so the knife must leave the slicing range or start a
				// new drag before cutting again.
				var slicingInProgress = false;
				// One cut per fruit piece.
				var slicingsLeft = fruit.FruitPieces.Length;
				
				Knife.enabled = true;
				var didSlice = false;
				Knife.OnBegin.AddListener(_ =>
				{
					didSlice = false;
				});
				Knife.OnDragging.AddListener(_ =>
				{
					if(Vector2.Distance(Knife.anchoredPosition, FruitContainer.anchoredPosition) > MaxDistanceForSlicing)
					{
						didSlice = false;
						return;
					}

					if (slicingInProgress || didSlice)
					{
						return;
					}

					slicingInProgress = true;
					didSlice = true;

					KnifeCutsFruitSound.PlaySoundGroup();
					FruitsLandInPieSound.PlaySoundGroup(FruitsLandInPieSoundDelay);
					CuttinFruitParticles.Play();

					// The first cut only sends the whole fruit flying off; no pieces land yet.
					if (slicingsLeft == fruit.FruitPieces.Length)
					{
						StartCoroutine(fruit.WholeFruit.AnimateAnchoredPosition(fruit.WholeFruit.anchoredPosition + WholeFruitOffscreenOffset, WholeFruitFlyingCurveAndDuration));
					}
					else
					{
						int[] slicingIndexesToDisplay;
						// Example with 4 pieces: cuts with slicingsLeft 3 and 2 show pieces 0 and
						// 1, and the final cut (slicingsLeft 1) shows pieces 2 and 3 together.
						// That makes 4 cuts in all, with every piece used once.
						if (slicingsLeft == 1)
						{
							slicingIndexesToDisplay = new[] { fruit.FruitPieces.Length - 2, fruit.FruitPieces.Length - 1 };
						}
						else
						{
							slicingIndexesToDisplay = new[] { fruit.FruitPieces.Length - slicingsLeft - 1 };
						}
						var fruitDelay = 0f;
						foreach (var slicingIndex in slicingIndexesToDisplay)
						{
							var fruitPiece = fruit.FruitPieces[slicingIndex];
							// A piece only lands on the pie if there is a pie slice with the same
							// index; otherwise it is just hidden.
							if (PieSlices.Length > slicingIndex)
							{
								var pieSlice = PieSlices[slicingIndex];
								this.CallAfterDelay(fruitDelay, () =>
								{
									FruitArrivingParticleOrigin.transform.position = pieSlice.FruitPieceContainer.transform.position;
									FruitArrivingParticles.Play();
									// Reparenting keeps the world position, so the piece visibly
									// flies from the fruit to the slice's container origin.
									fruitPiece.SetParent(pieSlice.FruitPieceContainer, true);
									StartCoroutine(fruitPiece.AnimateAnchoredPosition(Vector2.zero, FruitPieceFlyingCurveAndDuration));
									StartCoroutine(fruitPiece.transform.AnimateScale(Vector3.one * FruitPieceTargetScale, FruitPieceScaleCurveAndDuration));
									StartCoroutine(fruitPiece.transform.AnimateRotation(FruitPieceRotation, FruitPieceRotationCurveAndDuration, Extensions.RotationAxis.Z));
								});
							}
							else
							{
								fruitPiece.gameObject.SetActive(false);
							}
							// Pieces shown by the same cut land 0.1 s apart.
							fruitDelay += 0.1f;
						}
					}

					// The count decrements only when the slicing rotation ends. The knife leaves
					// after the last piece's cut animation.
					StartCoroutine(SlicingRotatingTransform.AnimateRotation(SlicingRotation, SlicingCurveAndDuration, Extensions.RotationAxis.Z, () =>
					{
						slicingInProgress = false;
						slicingsLeft--;

						if (slicingsLeft == 0)
						{
							Knife.enabled = false;
							ItemsEnterExitSceneSound.PlaySoundGroup();
							StartCoroutine(Knife.rectTransform.AnimateAnchoredPosition(Knife.anchoredPosition + KnifeOffscreenOffset, KnifeMoveOutCurveAndDuration, StartScrollingToTheOven));
						}
					}));
				});
			}));
		}

		private void StartScrollingToTheOven()
		{
			currentState = State.ScrollingToTheOven;
			
			// Shifts the whole scene by ScrollingOffset; StartScrollingBack subtracts the same
			// offset.
			StartCoroutine(Scrollable.AnimateAnchoredPosition(Scrollable.anchoredPosition + ScrollingOffset, ScrollingCurveAndDuration, StartPlacingIntoTheOven));
		}

		/// <summary>
		/// Write-only switch between the two oven door objects.
		/// </summary>
		private bool ovenIsOpen
		{
			set
			{
				OvenDoorOpen.SetActive(value);
				OvenDoorClosed.SetActive(!value);
			}
		}
		
		private void StartPlacingIntoTheOven()
		{
			currentState = State.PlacingIntoTheOven;
			Bowl.enabled = true;
			BowlTouch.SetActive(true);
			// Picking up the bowl opens the door.
			Bowl.OnBegin.AddListener(_ =>
			{
				ovenIsOpen = true;
				OvenDoorOpenSound.PlaySoundGroup();
				PiePickupSound.PlaySoundGroup();
			});
			// Released too far from the oven target: the door shuts, and the bowl can be picked up
			// again because the drag stays enabled.
			Bowl.OnBack.AddListener(_ =>
			{
				if(Vector2.Distance(Bowl.anchoredPosition, BowlTargetInOven.anchoredPosition) > BowlOvenMaxDistance)
				{
					ovenIsOpen = false;
					OvenDoorCloseSound.PlaySoundGroup();
					PieDropSound.PlaySoundGroup();
					return;
				}
				PiePlaceInOvenSound.PlaySoundGroup();
				// Close enough: dragging is turned off before the bowl is animated in, so it
				// cannot be grabbed mid-move.
				Bowl.enabled = false;
				BowlTouch.SetActive(false);
				StartCoroutine(Bowl.rectTransform.AnimateScale(Vector3.one * BowlScaleInOven, BowlScaleDownCurveAndDuration));
				StartCoroutine(Bowl.rectTransform.AnimateAnchoredPosition(BowlTargetInOven.anchoredPosition, BowlMoveIntoTheOvenCurveAndDuration, () =>
				{
					ovenIsOpen = false;
					OvenDoorCloseSound.PlaySoundGroup();
					StartBaking();
				}));
			});
		}

		private void StartBaking()
		{
			currentState = State.Baking;

			// Every baking step runs inside this delay, so the oven starts WaitBeforeBaking
			// seconds after the door closes.
			this.CallAfterDelay(WaitBeforeBaking, () =>
			{
				if (!soundsWereStopped)
				{
					OvenBakingSound.PlaySoundGroup();
				}
				
				StartCoroutine(OvenGlassLit.AnimateColor(new Color(1f, 1f, 1f, 1f), OvedGlassFadeCurveAndDuration));
				StartCoroutine(OvenGlassUnlit.AnimateColor(new Color(1f, 1f, 1f, 0f), OvedGlassFadeCurveAndDuration));
				OvenLamp.SetActive(true);
				
				// Each slice's front image is made transparent, activated and faded back to its
				// own color over BakingDuration. The first image inside its fruit piece container
				// tints toward FruitPieceBakedColor at the same time.
				foreach (var pieSlice in PieSlices)
				{
					var frontImage = pieSlice.FrontImage.GetComponent<Image>();
					var originalColor = frontImage.color;
					var colorToStart = originalColor;
					colorToStart.a = 0f;
					frontImage.color = colorToStart;
					frontImage.gameObject.SetActive(true);
					StartCoroutine(frontImage.AnimateColor(originalColor, BakingDuration, PieFadeInCurve));
					
					var fruitPieceImage = pieSlice.FruitPieceContainer.GetComponentInChildren<Image>();
					StartCoroutine(fruitPieceImage.AnimateColor(FruitPieceBakedColor, BakingDuration, FruitPieceColorCurve));
				}

				PieSteamParticles.Play();

				// Fires when the baking fades end. The raw bowl contents are hidden, leaving the
				// baked pie visible, and the oven lights and sound are turned off.
				this.CallAfterDelay(BakingDuration, () =>
				{
					BowlLiquid.gameObject.SetActive(false);
					BowlFlour.gameObject.SetActive(false);
					StartCoroutine(OvenGlassLit.AnimateColor(new Color(1f, 1f, 1f, 0f), OvedGlassFadeCurveAndDuration));
					StartCoroutine(OvenGlassUnlit.AnimateColor(new Color(1f, 1f, 1f, 1f), OvedGlassFadeCurveAndDuration));
					OvenLamp.SetActive(false);
					OvenBakingSound.StopPlayingSoundGroup(OvenBakingSoundFadeOut);
					OvenDoneSound.PlaySoundGroup();
					this.CallAfterDelay(WaitAfterBaking, () =>
					{
						ovenIsOpen = true;
						OvenDoorOpenSound.PlaySoundGroup();
						StartPlacingBackToTheTable();
					});
				});
			});
		}

		private void StartPlacingBackToTheTable()
		{
			currentState = State.PlacingBackToTheTable;

			BowlRandomBounce.enabled = true;
			BowlTouch.SetActive(true);
			// The tap trigger is added at runtime. It and the bounce are destroyed on the first
			// tap, so the return happens once.
			var pointerDownTrigger = Bowl.gameObject.AddComponent<PointerDownTrigger>();
			pointerDownTrigger.onPointerDown.AddListener(_ =>
			{
				BowlTouch.SetActive(false);
				Destroy(BowlRandomBounce);
				Destroy(pointerDownTrigger);
				PieDropSound.PlaySoundGroup();
				// Scale and position are restored to the values recorded in PrepareMinigame.
				StartCoroutine(Bowl.transform.AnimateScale(bowlOriginalScale, BowlScaleBackCurveAndDuration));
				StartCoroutine(Bowl.rectTransform.AnimateAnchoredPosition(bowlOriginalPosition, BowlBackToTableCurveAndDuration, () =>
				{
					StartScrollingBack();
				}));
			});
		}

		private void StartScrollingBack()
		{
			currentState = State.ScrollingBack;
			
			StartCoroutine(Scrollable.AnimateAnchoredPosition(Scrollable.anchoredPosition - ScrollingOffset, ScrollingCurveAndDuration, StartCharactersWalkingIn));
		}

		private void StartCharactersWalkingIn()
		{
			currentState = State.CharactersWalkingIn;

			// Counts down as each character finishes walking in; eating starts only when the last
			// one arrives, whichever order they finish in.
			var movingCharacters = Characters.Length;
			for (var i = 0; i < Characters.Length; i++)
			{
				var character = Characters[i];
				character.CharacterAnimator.Walking = true;
				StartCoroutine(character.Transform.AnimateLocalPosition(character.OnscreenLocalPosition, character.MoveInCurveAndDuration,
					() =>
					{
						character.CharacterAnimator.Walking = false;
						character.CharacterAnimator.Wave();
						character.CharacterSoundConfig.Hello.PlaySoundGroup();
						movingCharacters--;
						if (movingCharacters == 0)
						{
							StartEating();
						}
					}));
			}
		}

		private void StartEating()
		{
			currentState = State.Eating;
			PieSteamParticles.Stop();
			
			// Counts slices not yet eaten. Reaching zero ends the game.
			var slicesLeft = PieSlices.Length;
			foreach (var pieSlice in PieSlices)
			{
				pieSlice.FrontImage.SetActive(true);
				pieSlice.Touch.SetActive(true);

				var dragAndDrop = pieSlice.GetComponent<DragAndDropRectTransform>();
				dragAndDrop.enabled = true;
				// While held, the slice shows its full image instead of the front image; OnBack
				// swaps them back.
				dragAndDrop.OnBegin.AddListener(_ =>
				{
					pieSlice.FrontImage.SetActive(false);
					pieSlice.FullImage.SetActive(true);
					
					PieSlicePickUpSound.PlaySoundGroup();
				});
				dragAndDrop.OnBack.AddListener(_ =>
				{
					pieSlice.FrontImage.SetActive(true);
					pieSlice.FullImage.SetActive(false);
				});
				// Called when a slice is dropped. The first character whose FeedingTarget is
				// within EatingMaxDistance eats it, and that target is returned as the place
				// position. If no character is close enough, it plays the drop sound and returns
				// null.
				dragAndDrop.GetPlacePosition = _ =>
				{
					foreach (var character in Characters)
					{
						if(Vector2.Distance(pieSlice.anchoredPosition, character.FeedingTarget.anchoredPosition) < EatingMaxDistance)
						{
							slicesLeft--;
							
							character.CharacterAnimator.Eat();
							character.CharacterSoundConfig.Satisfied.PlaySoundGroup();
							EatingPieSound.PlaySoundGroup();
							// Removing the drag component keeps an eaten slice from being picked
							// up again while it shrinks into the mouth.
							Destroy(dragAndDrop);

							StartCoroutine(pieSlice.transform.AnimateScale(Vector3.zero, PieScaleToMouthCurveAndDuration));
							StartCoroutine(pieSlice.rectTransform.AnimateAnchoredPosition(character.FeedingTarget.anchoredPosition, PieFlyToMouthCurveAndDuration));

							// The last slice eaten marks success. After WaitBeforeFinishing, every
							// character waves and cheers, then Finish is called.
							if (slicesLeft == 0)
							{
								success = true;
								this.CallAfterDelay(WaitBeforeFinishing, () =>
								{
									foreach (var c in Characters)
									{
										c.CharacterAnimator.Wave();
										c.CharacterSoundConfig.Wohoo.PlaySoundGroup();
									}

									Finish();
								});
							}
							
							PieSlicePutInMouthSound.PlaySoundGroup();
							return character.FeedingTarget.anchoredPosition;
						}
					}
					
					PieSliceDropSliceSound.PlaySoundGroup();
					return null;
				};
			}
		}
	}
}
