/*
 * Runs a painting minigame in three phases: Splashing, Painting and Finishing. A paint bottle
 * drops in from above and waits over the first line. Each press splashes the current line, and the
 * bottle then glides to the next line. After the last splash the bottle leaves and a drag-and-drop
 * brush comes in. A per-frame coroutine adds progress to whichever line the moving brush is over.
 * Once every line reaches ProgressNeeded, the minigame marks success and calls Finish after a
 * delay.
 */
using System.Collections;
using UnityEngine;

namespace Elnetec
{
	public class CrossingPaintingManager : Minigame
	{
		private enum State
		{
			Splashing,
			Painting,
			Finishing
		}

		public PopinCharacter PopinCharacter;

		[Header("Splashing")]
		public float PaintBottleOffscreenYOffset = 500;
		public CurveAndDuration PaintBottleMoveInCurveAndDuration;
		public CurveAndDuration PaintBottleMoveOutCurveAndDuration;
		public CrossingPaintingLine[] Lines;
		public Vector2 PaintBottleOffset;
		public RectTransform PaintBottle;
		public RectTransformParticles PaintBottleParticles;
		public CurveAndDuration SplashScaleUpCurveAndDuration;
		public CurveAndDuration PaintBottleMoveCurveAndDuration;

		[Header("Painting")]
		public float PaintBrushOffscreenYOffset = 500;
		public CurveAndDuration PaintBrushMoveInCurveAndDuration;
		public CurveAndDuration PaintBrushMoveOutCurveAndDuration;
		public DragAndDropRectTransform PaintBrush;
		public float MaskProgressPerSecond;
		public RectTransformParticles PaintBrushParticles;
		public float ProgressNeeded = 0.8f;

		[Header("Finishing")]
		public RectTransformParticles FinishedParticles;
		public float WaitBeforeFinishing = 2;

		[Header("Sounds")]
		public string PaintSplashSound;
		public string BrushSound;
		public RandomFloat BrushSoundInterval;
		public string FinishedSound;
		public string PaintBottleMoveInSound;
		public string PaintBottleMoveOutSound;
		public string PaintBrushMoveInSound;
		public string PaintBrushMoveOutSound;

		private State? currentState;
		private int currentLineIndex;
		private float fullPaintBottleMaskHeight;
		private bool animating;
		private float nextBrushSound;
		private Vector3 previousScreenPoint;

		protected override void PrepareMinigame()
		{
			foreach (var line in Lines)
			{
				line.Splash.SetActive(false);
			}
			// Parks the bottle over the first line. StartSplashing later treats this position as
			// the bottle's resting target, so PrepareMinigame must run first. Lines must not be
			// empty, or indexing 0 throws.
			PaintBottle.anchoredPosition = Lines[0].anchoredPosition + PaintBottleOffset;
		}

		public override void StartMinigame()
		{
			StartSplashing();
			PopinCharacter.DoHello();
		}

		private void StartSplashing()
		{
			currentState = State.Splashing;

			PaintBottleMoveInSound.PlaySoundGroup();

			currentLineIndex = 0;

			PaintBottle.gameObject.SetActive(true);
			// Keeps the resting position, then shifts the bottle up by the off-screen offset so
			// the animation slides it back down into place.
			var bottleAnchoredPosition = PaintBottle.anchoredPosition;
			PaintBottle.anchoredPosition = bottleAnchoredPosition + new Vector2(
				0,
				PaintBottleOffscreenYOffset
			);

			StartCoroutine(PaintBottle.AnimateAnchoredPosition(
				bottleAnchoredPosition, PaintBottleMoveInCurveAndDuration
			));
		}

		public void PaintBottlePressed()
		{
			if (currentState != State.Splashing) return;
			// Blocks presses while a splash or bottle move is running. The flag is cleared only in
			// the animation completion callbacks.
			if (animating) return;

			animating = true;

			PaintSplashSound.PlaySoundGroup();

			PaintBottleParticles.Play();

			var line = Lines[currentLineIndex];
			line.Splash.SetActive(true);
			// Stores the authored splash scale and zeroes it, so AnimateScale grows the splash
			// from nothing back to its designed size.
			var splashScale = line.Splash.transform.localScale;
			line.Splash.transform.localScale = Vector3.zero;

			// The index is advanced before the callback runs, so the callback sees the next line's
			// index. With 3 lines, the third press leaves it at 3, which equals Lines.Length and
			// takes the exit branch.
			currentLineIndex++;

			StartCoroutine(line.Splash.transform.AnimateScale(splashScale, SplashScaleUpCurveAndDuration, () =>
			{
				if (currentLineIndex == Lines.Length)
				{
					PaintBottleMoveOutSound.PlaySoundGroup();

					StartCoroutine(PaintBottle.AnimateAnchoredPosition(
						PaintBottle.anchoredPosition + new Vector2(0, PaintBottleOffscreenYOffset),
						PaintBottleMoveOutCurveAndDuration,
						() =>
						{
							animating = false;
							StartPainting();
						}
					));
				}
				else
				{
					var paintBottleAnchoredPosition =
						Lines[currentLineIndex].anchoredPosition + PaintBottleOffset;
					StartCoroutine(PaintBottle.AnimateAnchoredPosition(paintBottleAnchoredPosition, PaintBottleMoveCurveAndDuration, () =>
					{
						animating = false;
					}));
				}
			}));
		}

		private void StartPainting()
		{
			currentState = State.Painting;

			PaintBrush.gameObject.SetActive(true);
			// The brush stays undraggable while it flies in. The move-in callback turns dragging
			// back on.
			PaintBrush.enabled = false;

			PaintBrushMoveInSound.PlaySoundGroup();

			// Same trick as the bottle: capture the rest position, offset it upward, then animate
			// back to it.
			var paintBrushAnchoredPosition = PaintBrush.anchoredPosition;
			PaintBrush.anchoredPosition = paintBrushAnchoredPosition + new Vector2(
				0,
				PaintBrushOffscreenYOffset
			);

			StartCoroutine(PaintBrush.rectTransform.AnimateAnchoredPosition(
				paintBrushAnchoredPosition,
				PaintBrushMoveInCurveAndDuration,
				() =>
				{
					PaintBrush.enabled = true;
				}
			));

			StartCoroutine(PaintingCoroutine());
		}

		private IEnumerator PaintingCoroutine()
		{
			// Sets a baseline so that only movement after the first frame counts as painting.
			previousScreenPoint = PaintBrush.rectTransform.PositionAsScreenPoint();

			while (currentState == State.Painting)
			{
				yield return null;
				var screenPoint = PaintBrush.rectTransform.PositionAsScreenPoint();
				// Progress accrues only on frames where the brush actually moved. Holding it still
				// over a line paints nothing.
				if (screenPoint == previousScreenPoint) continue;
				previousScreenPoint = screenPoint;
				foreach (var line in Lines)
				{
					var lineContainsBrush = line.rectTransform.RectangleContainsScreenPoint(screenPoint);
					if (lineContainsBrush)
					{
						PaintBrushParticles.Play();

						// Throttles the brush sound. nextBrushSound starts at 0, so the first
						// stroke plays at once, and later plays wait a random interval.
						if (nextBrushSound < Time.realtimeSinceStartup)
						{
							BrushSound.PlaySoundGroup();
							nextBrushSound = Time.realtimeSinceStartup +
							                 BrushSoundInterval.Random();
						}

						// Progress grows by rate times frame time. With MaskProgressPerSecond 0.5,
						// a line starting at 0 reaches 0.8 after 1.6 seconds of moving the brush
						// over it.
						line.Progress += MaskProgressPerSecond * Time.deltaTime;

						// Completion needs every line at or above ProgressNeeded, not just the
						// line being painted.
						var isDone = true;
						foreach (var coloredLine in Lines)
						{
							if (coloredLine.Progress < ProgressNeeded)
							{
								isDone = false;
								break;
							}
						}

						if (isDone)
						{
							// StartFinishing switches the state away from Painting, so the while
							// loop ends on its next check.
							StartFinishing();
							PaintBrushMoveOutSound.PlaySoundGroup();
							PaintBrush.enabled = false;
							StartCoroutine(PaintBrush.rectTransform.AnimateAnchoredPosition(
								PaintBrush.rectTransform.anchoredPosition + new Vector2(
									0,
									PaintBrushOffscreenYOffset
								),
								PaintBrushMoveOutCurveAndDuration
							));
						}

						// Only the first line containing the brush is painted each frame, even if
						// lines overlap.
						break;
					}
				}
			}
		}

		private void StartFinishing()
		{
			success = true;

			currentState = State.Finishing;

			foreach (var line in Lines)
			{
				// Forces every line to full progress, so lines that stopped between ProgressNeeded
				// and 1 appear fully painted.
				line.Progress = 1;
			}

			PopinCharacter.DoSuccess(false);

			this.CallAfterDelay(WaitBeforeFinishing,() =>
			{
				Finish();
			});
		}
	}
}
