/*
 * Runs a fire-fighting minigame as a chain of callbacks. The alarm and bell start, then a
 * character walks in. A hook with a hat slides in, and the hat is dragged onto the head. The hook
 * then leaves while a hose rope and nozzle head move in. The walking character is swapped for a
 * holding character, and water particles start extinguishing fires. PrepareMinigame also starts a
 * per-frame loop for the whole game. It pins the rope's end link and the water emitter to the
 * dragged head, and fades four looping fire sounds by the fires' average percentage. When the last
 * fire is done, the game marks success and calls Finish after WaitBeforeFinishing.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

namespace Elnetec
{
	public class FireFightingManager : Minigame
	{
		[Header("Alarm")]
		public FireFightingAlarm Alarm;

		[Header("Alfons")]
		public CharacterAnimator AlfonsCharacter;

		public float WaitBeforeAlfonsComesIn = 1;
		public CharacterAnimator HoldingCharacter;
		public CurveAndDuration AlfonsMoveInCurveAndDuration;
		public CharacterVariations CharacterVariations;
		public Renderer[] CharacterRenderers;

		[Header("Hat")]
		public RectTransform HookContainer;
		public Vector2 HookContainerOffscreenAnchoredPosition;
		public CurveAndDuration HookContainerMoveInCurveAndDuration;
		public CurveAndDuration HookContainerMoveOutCurveAndDuration;
		public DragAndDropRectTransform Hat;

		[Header("Hose")]
		public GameObject Rope;
		public Vector3 RopeOffscreenLocalPosition;
		public CurveAndDuration RopeMoveInCurveAndDuration;
		public DragAndDropRectTransform Head;
		public Vector2 HeadOffscreenAnchoredPosition;
		public CurveAndDuration HeadMoveInCurveAndDuration;
		public Vector2 HeadLinkOffset;

		[Header("Water")]
		public Transform Water;
		public Vector2 WaterOffset;
		public ParticleSystem WaterParticleSystem;

		[Header("Fire")]
		public FireFightingFire[] Fires;

		[Header("Smoke")]
		public RectTransformParticles SmokeParticles;

		public RectTransform SmokeParticleOrigin;

		[Header("Finish")]
		public ParticleSystem SuccessParticles;

		public float WaitBeforeFinishing;

		[Header("Sounds")]
		public string HoseSprayingSound = "fire_fighting_hose_spraying";

		public float HoseSprayingSoundFadeOutTime = 0.3f;
		public string HoseStartSound = "fire_fighting_hose_start_sound";
		public string HoseShakesSound = "fire_fighting_hose_shakes";
		public string HelmetEntersSound = "fire_fighting_helmet_enters";
		public string HelmetShakesSound = "fire_fighting_helmet_shakes";
		public string HelmetGrabSound = "fire_fighting_helmet_grab";
		public string HelmetBackToHookSound = "fire_fighting_helmet_back_to_hook";
		public string HelmetPlaceOnHeadSound = "fire_fighting_helmet_place_on_head";
		public string BellRingingSound = "fire_fighting_bell_ringing";
		public string SuccessSound = "reward_standard";
		public string FireSoftSound = "fire_fighting_fire_soft";
		public AnimationCurve FireSoftVolumeCurve;
		public string FireMediumSound = "fire_fighting_fire_medium";
		public AnimationCurve FireMediumVolumeCurve;
		public string FireHardSound = "fire_fighting_fire_hard";
		public AnimationCurve FireHardVolumeCurve;
		public string FireHitWaterSound = "fire_fighting_fire_hit_with_water";
		public AnimationCurve FireHitWaterSoundCurve;

		private CharacterSoundConfig characterSoundConfig;

		/// <summary>
		/// Stops every looping group this minigame starts, including the four fire loops begun in
		/// PrepareMinigame.
		/// </summary>
		protected override void StopSounds()
		{
			FireSoftSound.StopPlayingSoundGroup();
			FireMediumSound.StopPlayingSoundGroup();
			FireHardSound.StopPlayingSoundGroup();
			FireHitWaterSound.StopPlayingSoundGroup();
			HoseSprayingSound.StopPlayingSoundGroup();
			BellRingingSound.StopPlayingSoundGroup();
		}

		private Rigidbody alfonsLinkRigidbody;
		private Rigidbody headLinkRigidbody;
		private ParticleSystem.Particle[] particles;
		private Vector3 ropeOriginalLocalPosition;
		private Vector2 headOriginalAnchoredPosition;
		private Vector2 hookContainerOriginalAnchoredPosition;
		private PlaySoundResult fireSoftSoundResult;
		private PlaySoundResult fireMediumSoundResult;
		private PlaySoundResult fireHardSoundResult;
		private PlaySoundResult fireHitWaterSoundResult;

		protected override void PrepareMinigame()
		{
			// One random variation supplies both the sound config, used later for the success
			// cheer, and the material shared by all character renderers.
			var characterVariation = CharacterVariations.Variations.RandomElement();
			characterSoundConfig = characterVariation.CharacterSoundConfigPrefab.InstantiateAsChild(transform).GetComponent<CharacterSoundConfig>();
			foreach (var characterRenderer in CharacterRenderers)
			{
				characterRenderer.material = characterVariation.Material;
			}
			HoldingCharacter.gameObject.SetActive(false);

			// Stores each authored position, then moves the object off-screen. The move-in
			// animations later return to these stored positions.
			ropeOriginalLocalPosition = Rope.transform.localPosition;
			Rope.transform.localPosition = RopeOffscreenLocalPosition;

			headOriginalAnchoredPosition = Head.anchoredPosition;
			Head.anchoredPosition = HeadOffscreenAnchoredPosition;

			hookContainerOriginalAnchoredPosition = HookContainer.anchoredPosition;
			HookContainer.anchoredPosition = HookContainerOffscreenAnchoredPosition;

			// The first rope child is the link that follows the head. Making it kinematic lets
			// MovePosition drive it instead of physics.
			headLinkRigidbody =
				Rope.transform.GetChild(0).GetComponent<Rigidbody>();
			headLinkRigidbody.isKinematic = true;

			// Pins the link three quarters along the chain. With 20 links, (int)(0.75 × 20) = 15,
			// and with 10 links it is 7. Being kinematic and never moved here, it stays fixed.
			alfonsLinkRigidbody = Rope.transform
				.GetChild((int)(0.75f * Rope.transform.childCount))
				.GetComponent<Rigidbody>();
			alfonsLinkRigidbody.isKinematic = true;

			// The closure captures this value, so it carries the previous frame's average fire
			// percentage between frames.
			var previousPercentage = 0f;

			this.CallAfterFrames(1, () =>
			{
				// All four fire loops start silent. The per-frame loop below sets their volumes
				// from the curves.
				fireSoftSoundResult = FireSoftSound.PlaySoundGroupAndRemember();
				fireSoftSoundResult.ActingVariation.VarAudio.volume = 0;
				fireMediumSoundResult = FireMediumSound.PlaySoundGroupAndRemember();
				fireMediumSoundResult.ActingVariation.VarAudio.volume = 0;
				fireHardSoundResult = FireHardSound.PlaySoundGroupAndRemember();
				fireHardSoundResult.ActingVariation.VarAudio.volume = 0;
				fireHitWaterSoundResult = FireHitWaterSound.PlaySoundGroupAndRemember();
				fireHitWaterSoundResult.ActingVariation.VarAudio.volume = 0;

				StartCoroutine(Utils.EveryFrameCoroutine(() =>
				{
					// Copies only x and y from the head, keeping the link's own z, then adds
					// HeadLinkOffset.
					var headLinkPosition = headLinkRigidbody.position;
					var headPosition = Head.transform.position;
					headLinkPosition.x = headPosition.x;
					headLinkPosition.y = headPosition.y;
					headLinkRigidbody.MovePosition(headLinkPosition + (Vector3) HeadLinkOffset);

					var waterPosition = Water.position;
					waterPosition.x = headPosition.x;
					waterPosition.y = headPosition.y;
					Water.position =
						waterPosition + (Vector3) WaterOffset;

					// Averages fire percentages. Two fires at 1 and 0.5 give 0.75.
					var totalPercentage = 0f;
					foreach (var fire in Fires)
					{
						totalPercentage += fire.Percentage;
					}

					totalPercentage /= Fires.Length;

					fireSoftSoundResult.ActingVariation.AdjustVolume(FireSoftVolumeCurve.Evaluate(totalPercentage));
					fireMediumSoundResult.ActingVariation.AdjustVolume(FireMediumVolumeCurve.Evaluate(totalPercentage));
					fireHardSoundResult.ActingVariation.AdjustVolume(FireHardVolumeCurve.Evaluate(totalPercentage));
					// Drives the hit sound by how much the average dropped since last frame. A
					// drop of 0.01 evaluates the curve at 0.64, while no change or a rise
					// evaluates it at 0 or below.
					fireHitWaterSoundResult.ActingVariation.AdjustVolume(FireHitWaterSoundCurve.Evaluate(64 * (previousPercentage - totalPercentage)));

					previousPercentage = totalPercentage;
				}));
			});
		}

		public override void StartMinigame()
		{
			Alarm.StartAnimation();
			BellRingingSound.PlaySoundGroup();

			this.CallAfterDelay(WaitBeforeAlfonsComesIn, () =>
			{
				StartAlfonsMoveIn();
			});
		}

		private void StartAlfonsMoveIn()
		{
			AlfonsCharacter.gameObject.SetActive(true);
			AlfonsCharacter.Walking = true;
			// Walks to the holding character's position, so the later swap between the two
			// characters lines up.
			StartCoroutine(AlfonsCharacter.transform.AnimatePosition(
				HoldingCharacter.transform.position,
				AlfonsMoveInCurveAndDuration,
				() =>
				{
					AlfonsCharacter.Walking = false;
					StartHookMoveIn();
				}
			));
		}

		private void StartHookMoveIn()
		{
			HelmetEntersSound.PlaySoundGroup();

			StartCoroutine(HookContainer.AnimateAnchoredPosition(
				hookContainerOriginalAnchoredPosition,
				HookContainerMoveInCurveAndDuration,
				() =>
				{
					StartHatDragging();
				}
			));
		}

		private void StartHatDragging()
		{
			Hat.enabled = true;
			Hat.BeginSound = HelmetGrabSound;
			Hat.PlacedSound = HelmetPlaceOnHeadSound;
			Hat.BackSound = HelmetBackToHookSound;
			Hat.BounceSound = HelmetShakesSound;
			// Placing the hat sends the hook off-screen and brings the hose in at the same time.
			Hat.OnPlaced.AddListener((_) =>
			{
				StartCoroutine(
					HookContainer.AnimateAnchoredPosition(HookContainerOffscreenAnchoredPosition,
						HookContainerMoveOutCurveAndDuration));
				StartHoseMoveIn();
			});
		}

		private void StartHoseMoveIn()
		{
			StartCoroutine(Rope.transform.AnimateLocalPosition(
				ropeOriginalLocalPosition, RopeMoveInCurveAndDuration
			));
			StartCoroutine(Head.rectTransform.AnimateAnchoredPosition(
				headOriginalAnchoredPosition, HeadMoveInCurveAndDuration
			));

			// Waits for whichever move-in is longer. Durations of 0.8 and 1.2 wait 1.2 seconds.
			this.CallAfterDelay(
				Mathf.Max(RopeMoveInCurveAndDuration.Duration, HeadMoveInCurveAndDuration.Duration),
				() =>
				{
					Hat.gameObject.SetActive(false);
					AlfonsCharacter.gameObject.SetActive(false);
					HoldingCharacter.gameObject.SetActive(true);

					Head.GetComponent<DragAndDropRectTransform>().enabled = true;
					Head.GetComponent<DragAndDropRectTransform>().BounceSound = HoseShakesSound;
					StartWatering();

					// Shifts the head link by -1 on z. The per-frame follow loop overwrites only x
					// and y, so this depth change stays in place.
					headLinkRigidbody.MovePosition(headLinkRigidbody.position + new Vector3(0, 0, -1));
				});
		}

		private void StartWatering()
		{
			// The closure captures this counter, which drops by one each time a fire finishes.
			var firesLeft = Fires.Length;

			HoseSprayingSound.PlaySoundGroup();
			HoseStartSound.PlaySoundGroup();

			WaterParticleSystem.Play();
			// Sized to the system's maximum, so GetParticles can copy every live particle.
			particles = new ParticleSystem.Particle[WaterParticleSystem.maxParticles];

			var canvasCamera = SmokeParticleOrigin.GetComponentInParent<Canvas>().worldCamera;
			var smokeParent = SmokeParticleOrigin.parent.GetComponent<RectTransform>();
			StartCoroutine(Utils.EveryFrameCoroutine(() =>
			{
				var particleCount = WaterParticleSystem.GetParticles(particles);
				for (var particleIndex = 0; particleIndex < particleCount; ++particleIndex)
				{
					var particle = particles[particleIndex];
					foreach (var fire in Fires)
					{
						// Extinguished fires are deactivated, so they stop catching particles.
						if (!fire.isActiveAndEnabled || !fire.IsWorldPositionInside(particle.position)) continue;
						
						// Converts the particle from world space to screen space to the smoke
						// parent's local space. Smoke is moved and played only when the conversion
						// returns a value.
						var positionOnRectangle = smokeParent.ScreenPointToLocalPointInRectangle(
							canvasCamera.WorldToScreenPoint(particle.position), canvasCamera
						);
						if (positionOnRectangle != null)
						{
							SmokeParticleOrigin.anchoredPosition = positionOnRectangle.Value;
							SmokeParticles.Play();
						}

						// A negative remaining lifetime removes the particle once the array is
						// written back. Together with the break, each particle reduces at most one
						// fire, and only once.
						particle.remainingLifetime = -1;
						particles[particleIndex] = particle;
						fire.Decrease();

						if (fire.IsDone)
						{
							firesLeft -= 1;
							fire.gameObject.SetActive(false);
							if (firesLeft == 0)
							{
								success = true;
								
								WaterParticleSystem.Stop();
								HoseSprayingSound.StopPlayingSoundGroup(HoseSprayingSoundFadeOutTime);
								// Replaces the drag predicate so the hose can no longer be dragged
								// after the last fire.
								Head.GetComponent<DragAndDropRectTransform>().ShouldDrag = (_) => false;
								Alarm.StopAnimation();
								BellRingingSound.StopPlayingSoundGroup();
								
								HoldingCharacter.Wave();
								characterSoundConfig.Wohoo.PlaySoundGroup();
								this.CallAfterDelay(WaitBeforeFinishing,() =>
								{
									Finish();
								});
							}
						}

						break;
					}
				}

				// Writes the edited particles back, which removes those marked with negative
				// lifetime.
				WaterParticleSystem.SetParticles(particles, particleCount);
			}));
		}
	}
}
