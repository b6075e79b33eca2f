/*
 * Runs a three-phase mail minigame: stamping, then scrolling, then sorting. StartStamping spawns
 * NumberOfMail random mail prefabs, along with reusable postage-stamp clones and rubber-stamp
 * handlers. Each placed stamp counts toward the lever: the first brings it onscreen, and reaching
 * MaxNumberOfStamps pulls it. Each pull flies the current mail into the bag and brings in the next
 * one until all are sent. Scrolling then slides the scenery, and sorting shuffles the same mail
 * and offers each one as a drag onto its matching mailbox. The animating flag blocks lever pulls
 * and postage-stamp drags during animations, and currentMailIndex is reset to 0 at the start of
 * each phase.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Elnetec
{
	public class MailSortingManager : Minigame
	{
		/// <summary>
		/// Phases in the order they run; currentState stays null until StartStamping, and
		/// LeverPulled acts only in Stamping.
		/// </summary>
		enum State
		{
			Stamping,
			Scrolling,
			Sorting
		}
		
		//////////////////////////////////
		/// Inspector Exports

		[Header("Mail Sorting")]
		public int NumberOfMail = 5;
		public GameObject[] MailPrefabs;
		public PopinCharacter PopinCharacter;
		public float InitialDelay = 0.5f;

		[Header("Stamping")]
		public Vector2 MailStartPosition;
		public CurveAndDuration MailInCurveAndDuration;
		public GameObject MailContainer;
		public float MailOutDuration;
		public AnimationCurve MailOutXCurve;
		public AnimationCurve MailOutYCurve;
		public float MailOutScale;
		public AnimationCurve MailOutScaleCurve;
		public Transform BagMailContainer;
		public RectTransform MailTarget;
		public int MaxNumberOfStamps = 5;
		public float WaitBeforeFinish = 2f;
		public int TypeOfPackage = 3;

		[Header("Lever")]
		public RectTransform Lever;
		public Vector2 LeverOffscreenOffset;
		public CurveAndDuration LeverMoveInCurveAndDuration;
		public CurveAndDuration LeverMoveOutCurveAndDuration;
		public Transform LeverImage;
		public float LeverImageRotation;
		public CurveAndDuration LeverImageRotationCurveAndDuration;

		[Header("Postage Stamps")]
		public GameObject PostageStampParent;
		public RandomFloat StampRotation;
		public CurveAndDuration StampRotationCurveAndDuration;
		public RectTransformParticles StampParticles;

		[Header("Rubber Stamps")]
		public RectTransformParticles RubberStampParticles;
		public RandomFloat RubberStampRotation;
		public GameObject RubberStampParent;

		[Header("Scrolling")]
		public CurveAndDuration ScrollCurveAndDuration;
		public RectTransform[] Scrollables;
		public Vector2[] TargetAnchoredPositions;

		[Header("Sorting")]
		public GameObject MailboxContainer;
		public MailSortingMailbox[] Mailboxes;
		public RectTransform MailSortingTarget;
		public CurveAndDuration MailUpCurveAndDuration;
		public CurveAndDuration MailScaleDownCurveAndDuration;
		public RectTransformParticles SortedParticles;
		public RectTransformParticles FinishedParticles;

		[Header("Sounds")]
		public AmbienceSoundConfig OutsideAmbienceSoundConfig;
		public string MailInSound;
		public string MailOutSound;
		public string MailUpSound;
		public string PackageInSound;
		public string PackageOutSound;
		public string PackageUpSound;
		public string StampPickupSound;
		public string StampPlacedSound;
		public string StampBackSound;
		public string StampParticleSound;
		public string RubberStampPickupSound;
		public string RubberStampPlacedSound;
		public string RubberStampBackSound;
		public string RubberStampParticleSound;
		public string LeverPullSound;
		public string MailPickupSound;
		public string MailPlacedSound;
		public string MailBackSound;
		public string SortedParticleSound;
		public string FinishedParticleSound;
		
		
		//////////////////////////////////
		/// State
		
		private State? currentState = null;

		/// <summary>
		/// Lever position as placed in the scene, cached in PrepareMinigame before the lever is
		/// pushed offscreen, so the lever's in and out animations both use it as their reference.
		/// </summary>
		private Vector2 leverOnscreenPosition;
		
		private MailSortingMail[] mails;
		private int currentMailIndex;

		/// <summary>
		/// True during the initial delay and while a mail slides in, flies out or moves up; it
		/// blocks LeverPulled and postage-stamp dragging.
		/// </summary>
		private bool animating;

		/// <summary>
		/// Postage-stamp clones not yet placed; ShowCurrentMail retargets all of them to each newly
		/// arrived mail.
		/// </summary>
		private List<DragAndDropRectTransform> stampDragAndDrops;
		/// <summary>
		/// Stamps placed on the current mail; ShowCurrentMail resets it to 0 once the next mail has
		/// arrived.
		/// </summary>
		private int numberOfStamps;

	
		//////////////////////////////////
		/// Setup

		protected override void PrepareMinigame()
		{
			leverOnscreenPosition = Lever.anchoredPosition;
			Lever.anchoredPosition = leverOnscreenPosition + LeverOffscreenOffset;
		}

		public override void StartMinigame()
		{
			StartStamping();
			this.PopinCharacter.DoHello();
		}
		
		
		//////////////////////////////////
		/// Stamping

		private void StartStamping()
		{
			currentState = State.Stamping;

			// All mail is created up front at MailStartPosition, and ShowCurrentMail slides it in
			// one item at a time.
			mails = new MailSortingMail[this.NumberOfMail];
			for (int i = 0; i < this.NumberOfMail; ++i)
			{
				GameObject mailPrefab = MailPrefabs.RandomElement();
				GameObject mail = mailPrefab.InstantiateAsChild(MailContainer);
				var sortingMail = mail.GetComponent<MailSortingMail>();
				sortingMail.anchoredPosition = MailStartPosition;
				mails[i] = sortingMail;
			}
			currentMailIndex = 0;

			stampDragAndDrops = new List<DragAndDropRectTransform>();
			// Children are copied to an array before the loop so the set of templates is fixed
			// while clones are created; each original is hidden and only used as a template.
			foreach (var child in PostageStampParent.GetChildren().ToArray())
			{
				child.SetActive(false);
				SetUpNewStampObject(child);
			}

			// The canvas camera is used to turn a rubber stamp's world position into screen space
			// and then into the mail's local space.
			var canvas = MailContainer.GetComponentInParent<Canvas>();
			var canvasCamera = canvas.worldCamera;
			var rubberStamps = RubberStampParent.GetComponentsInChildren<MailSortingRubberStamp>();
			foreach (var rubberStamp in rubberStamps)
			{
				// Rubber stamps get no drag Target, so placement is decided by hand on release:
				// the stamp always goes back, and a print is left only if it was dropped on the
				// current mail.
				var dragAndDrop = rubberStamp.gameObject.AddComponent<DragAndDropRectTransform>();
				dragAndDrop.OnBegin.AddListener(_ => {
					rubberStamp.Idle.SetActive(false);
					rubberStamp.Drag.SetActive(true);

					RubberStampPickupSound.PlaySoundGroup();
				});
				dragAndDrop.OnBack.AddListener(_ => {
					rubberStamp.Idle.SetActive(true);
					rubberStamp.Drag.SetActive(false);

					bool stamped = false;
					var stampPosition = canvasCamera.WorldToScreenPoint(dragAndDrop.transform.position);
					// After the last mail has left, currentMailIndex equals mails.Length, so drops
					// then print nothing and play the back sound.
					if (this.currentMailIndex < mails.Length)
					{
						var mail = mails[currentMailIndex];
						if (mail.StampContainer.RectangleContainsScreenPoint(stampPosition, canvasCamera))
						{
							var localPoint = mail.StampContainer.ScreenPointToLocalPointInRectangle(stampPosition, canvasCamera);
							if (localPoint != null)
							{
								var rubberStampPrint = rubberStamp.PrintPrefab.InstantiateAsChild(mail.StampContainer);
								var print = rubberStampPrint.GetComponent<RectTransform>();
								var stampRect = mail.StampContainer.rect;
								var printRect = print.rect;
								Vector2 position = localPoint.Value;
								// Keeps the whole print inside the container. For example, with a
								// container xMin of -100 and xMax of 100 and a print 40 wide, x is
								// clamped to the range -80 to 80.
								position.x = Mathf.Clamp(position.x,
									stampRect.xMin + printRect.width / 2f,
									stampRect.xMax - printRect.width / 2f
								);
								position.y = Mathf.Clamp(position.y, 
									stampRect.yMin + printRect.height / 2f,
									stampRect.yMax - printRect.height / 2f
								);
								print.anchoredPosition = position;
								print.localRotation = Quaternion.AngleAxis(RubberStampRotation.Random(), Vector3.forward);

								// The shared particle origin is moved onto the new print so the
								// burst plays where the print landed.
								this.RubberStampParticles.ParticleOrigin.SetParent(rubberStampPrint.transform, false);
								this.RubberStampParticles.ParticleOrigin.localPosition = Vector3.zero;
								this.RubberStampParticleSound.PlaySoundGroup();
								this.RubberStampParticles.Play();

								IncreaseNumberOfStamps();
								stamped = true;
							}
						}
					}
					if (stamped)
					{
						this.RubberStampPlacedSound.PlaySoundGroup();
					}
					else
					{
						this.RubberStampBackSound.PlaySoundGroup();
					}
				});
			}

			// The animating flag stays true during InitialDelay, so stamps can't be dragged before
			// the first mail arrives.
			this.animating = true;
			this.CallAfterDelay(this.InitialDelay, () => {
				this.animating = false;
				this.ShowCurrentMail();
			});
		}
		
		/// <summary>
		/// The first stamp on a mail slides the lever in. Hitting MaxNumberOfStamps exactly
		/// triggers LeverPulled, which still returns early if an animation is running.
		/// </summary>
		void IncreaseNumberOfStamps()
		{
			numberOfStamps++;
			if (numberOfStamps == 1)
			{
				StartCoroutine(Lever.AnimateAnchoredPosition(leverOnscreenPosition, LeverMoveInCurveAndDuration));
			}
			if (numberOfStamps == MaxNumberOfStamps)
			{
				LeverPulled();
			}
		}

		/// <summary>
		/// Makes one live, draggable clone of a template aimed at the current mail. When the clone
		/// is placed it is locked, removed from the list, replaced by a fresh clone of the same
		/// template and counted. Nothing is created once every mail has been sent.
		/// </summary>
		void SetUpNewStampObject(GameObject originalStampObject)
		{
			if (this.currentMailIndex >= mails.Length)
			{
				return;
			}
			
			var mail = mails[this.currentMailIndex];
			
			var newStampObject = originalStampObject.InstantiateSibling();
			newStampObject.SetActive(true);
			var dragAndDrop = newStampObject.AddComponent<DragAndDropRectTransform>();
			stampDragAndDrops.Add(dragAndDrop);
			// Each clone keeps its own rotation coroutine, so a new pickup or return cancels any
			// tilt still running.
			Coroutine rotationCoroutine = null;

			dragAndDrop.PressedSound = StampPickupSound;
			dragAndDrop.BackSound = StampBackSound;
			dragAndDrop.PlacedSound = StampPlacedSound;
			dragAndDrop.Target = mail.StampContainer;
			dragAndDrop.BounceWhenPlaced = true;
			dragAndDrop.DropAnywhereWithinTarget = true;
			dragAndDrop.ShouldDrag = _ => !animating;
			dragAndDrop.OnBegin.AddListener(_ => {
				if (rotationCoroutine != null)
				{
					StopCoroutine(rotationCoroutine);
				}
				// A picked-up stamp tilts to a random Z angle, and OnBack turns it back to
				// identity.
				rotationCoroutine = StartCoroutine(dragAndDrop.transform.AnimateRotation(StampRotation.Random(), StampRotationCurveAndDuration, Extensions.RotationAxis.Z));
			});
			dragAndDrop.OnBack.AddListener(_ => {
				if (rotationCoroutine != null)
				{
					StopCoroutine(rotationCoroutine);
				}
				rotationCoroutine = StartCoroutine(dragAndDrop.transform.AnimateRotation(Quaternion.identity, StampRotationCurveAndDuration));
			});
			dragAndDrop.OnPlaced.AddListener(_ => {
				// Turning off the image's raycast target stops the placed stamp from receiving
				// pointer events, so it can't be picked up again.
				dragAndDrop.GetComponentInChildren<Image>().raycastTarget = false;
				this.StampParticles.ParticleOrigin.SetParent(dragAndDrop.rectTransform, false);
				this.StampParticles.ParticleOrigin.localPosition = Vector3.zero;
				this.StampParticleSound.PlaySoundGroup();
				this.StampParticles.Play();
				// The stamp is removed before the replacement is made, so later retargeting only
				// touches unplaced stamps.
				stampDragAndDrops.Remove(dragAndDrop);
				SetUpNewStampObject(originalStampObject);

				IncreaseNumberOfStamps();
			});
		}
		
		/// <summary>
		/// Slides the current mail to anchored position zero. On arrival, every pending stamp is
		/// aimed at this mail's StampContainer and the stamp count starts over.
		/// </summary>
		void ShowCurrentMail()
		{
			var currentMail = mails[currentMailIndex];

			animating = true;
			// A Type equal to TypeOfPackage selects the package sounds; any other type uses the
			// mail sounds.
			if (currentMail.Type == TypeOfPackage)
			{
				this.PackageInSound.PlaySoundGroup();
			}
			else
			{
				this.MailInSound.PlaySoundGroup();
			}
			StartCoroutine(currentMail.rectTransform.AnimateAnchoredPosition(Vector3.zero, MailInCurveAndDuration , () => {
				foreach (var stampDragAndDrop in stampDragAndDrops)
				{
					stampDragAndDrop.Target = currentMail.StampContainer;
				}
				this.numberOfStamps = 0;
				this.animating = false;
			}));
		}

		/// <summary>
		/// Ignored outside the Stamping phase or while an animation runs; otherwise it sets
		/// animating before anything else so repeated pulls are dropped.
		/// </summary>
		public void LeverPulled()
		{
			if (this.currentState != State.Stamping)
			{
				return;
			}
			if (animating)
			{
				return;
			}
			animating = true;
			
			this.LeverPullSound.PlaySoundGroup();
			// The lever slides back to its offscreen offset while its image rotates by
			// LeverImageRotation around Z.
			StartCoroutine(Lever.AnimateAnchoredPosition(leverOnscreenPosition + LeverOffscreenOffset, LeverMoveOutCurveAndDuration));
			StartCoroutine(LeverImage.AnimateRotation(LeverImageRotation, LeverImageRotationCurveAndDuration, Extensions.RotationAxis.Z));
			
			this.CallNextFrame(() => {
				var currentMail = mails[currentMailIndex];
				// The mail is reparented to the bag container before its anchoredPosition is read,
				// so the flight starts from its position in the bag's space.
				currentMail.transform.SetParent(BagMailContainer);
				var startPosition = currentMail.anchoredPosition;
				var targetPosition = MailTarget.anchoredPosition;
				var startScale = currentMail.transform.localScale;
				// The end scale is relative to the current scale; for example, a scale of 1 with a
				// MailOutScale of 0.3 ends at 0.3.
				var targetScale = startScale * MailOutScale;
				if (currentMail.Type == TypeOfPackage)
				{
					PackageOutSound.PlaySoundGroup();
				}
				else
				{
					MailOutSound.PlaySoundGroup();
				}
				// X and Y follow separate curves, which can make the path bend, and LerpUnclamped
				// lets curve values outside 0 to 1 overshoot the target.
				StartCoroutine(Utils.AnimationCoroutine(t => {
					var x = Mathf.LerpUnclamped(startPosition.x, targetPosition.x, MailOutXCurve.Evaluate(t));
					var y = Mathf.LerpUnclamped(startPosition.y, targetPosition.y, MailOutYCurve.Evaluate(t));
					currentMail.anchoredPosition = new Vector2(x, y);
					currentMail.transform.localScale = Vector3.LerpUnclamped(startScale, targetScale, MailOutScaleCurve.Evaluate(t));
				}, MailOutDuration, onFinished: () => {
					// Once the flight ends, the next mail slides in, and after NumberOfMail items
					// have been sent the game moves on to scrolling.
					animating = false;
					currentMailIndex++;
					if (currentMailIndex < this.NumberOfMail)
					{
						ShowCurrentMail();
					}
					else
					{
						StartScrolling();
					}
				}));
			});
		}


		//////////////////////////////////
		/// Scrolling

		void StartScrolling()
		{
			currentState = State.Scrolling;
			this.AmbienceSoundManager.PlayAmbience(this.OutsideAmbienceSoundConfig);
			
			// Scrollables and TargetAnchoredPositions are paired by index, so the target array
			// needs at least as many entries.
			for (int i = 0; i < Scrollables.Length; ++i)
			{
				var scrollable = Scrollables[i];
				var targetAnchoredPosition = TargetAnchoredPositions[i];
				StartCoroutine(scrollable.AnimateAnchoredPosition(targetAnchoredPosition, ScrollCurveAndDuration));
			}
			
			// Sorting starts after a delay equal to the scroll duration rather than when the
			// coroutines report finishing.
			this.CallAfterDelay(ScrollCurveAndDuration.Duration, () => {
				StartSorting();
				this.PopinCharacter.DoThoughtful();
			});
		}
		
		
		//////////////////////////////////
		/// Sorting

		void StartSorting()
		{
			currentState = State.Sorting;
			MailboxContainer.SetActive(true);
			// Shuffling means the sorting order differs from the stamping order.
			mails = mails.RandomizedArray();
			currentMailIndex = 0;
			ShowCurrentMailForSorting();
		}

		/// <summary>
		/// Moves the current mail up to MailSortingTarget. Only after it arrives does the mail
		/// become draggable, with the matching mailbox as its target.
		/// </summary>
		void ShowCurrentMailForSorting()
		{
			var currentMail = mails[currentMailIndex];

			animating = true;
			if (currentMail.Type == TypeOfPackage)
			{
				this.PackageUpSound.PlaySoundGroup();
			}
			else
			{
				this.MailUpSound.PlaySoundGroup();
			}
			StartCoroutine(currentMail.rectTransform.AnimateAnchoredPosition(MailSortingTarget.anchoredPosition, MailUpCurveAndDuration , () => {
				animating = false;
				var dragAndDrop = currentMail.gameObject.AddComponent<DragAndDropRectTransform>();

				// Uses the first mailbox whose Type equals the mail's Type, and falls back to
				// Mailboxes[0] if none match.
				var mailbox = Mailboxes[0];
				var mailboxes = Mailboxes.Where(m => m.Type == currentMail.Type).ToArray();
				if (mailboxes.Length > 0)
				{
					mailbox = mailboxes[0];
				}

				dragAndDrop.Target = mailbox.Target;
				dragAndDrop.BounceWhenPressed = false;
				dragAndDrop.PressedSound = MailPickupSound;
				dragAndDrop.BackSound = MailBackSound;
				dragAndDrop.PlacedSound = MailPlacedSound;
				dragAndDrop.OnPlaced.AddListener(_ => {
					this.SortedParticles.ParticleOrigin.SetParent(mailbox.Target, false);
					this.SortedParticles.ParticleOrigin.localPosition = Vector3.zero;
					this.SortedParticles.Play();
					this.SortedParticleSound.PlaySoundGroup();
					// The shrink runs in the background; the next mail is shown straight away
					// without waiting for it.
					StartCoroutine(currentMail.transform.AnimateScale(Vector3.zero, MailScaleDownCurveAndDuration));

					currentMailIndex++;
					if (currentMailIndex < mails.Length)
					{
						ShowCurrentMailForSorting();
					}
					else
					{
						// The last sorted mail marks success, and Finish is called after
						// WaitBeforeFinish; Minigame's finished flag stops Finish from running
						// twice.
						this.success = true;
						this.PopinCharacter.DoSuccess(false);
						this.CallAfterDelay(WaitBeforeFinish, () => {
							Finish();
						});
					}
				});
			}));
		}
	}
}
