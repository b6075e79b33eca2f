/*
 * Runs a window cleaning minigame as a sequence of states: spraying, ragging, raking, then
 * finishing. The window is split into a square grid of WindowSegmentDivision cells per side. Each
 * step tracks which cells it has touched and advances once all are done, sliding the current tool
 * out and the next one in. Spraying is polled every frame by a coroutine that turns some spray
 * particles into sticky bubbles. Ragging and raking react to drag callbacks that stamp brush
 * textures into the dirty and wet render textures, then fade those layers as the last cells
 * finish. PrepareMinigame resets those textures and picks the other-side character whose sounds
 * the later steps use.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;

namespace Elnetec
{
	public class WindowCleaningManager : Minigame
	{
		/// <summary>
		/// This is the number of cells per side of the cleaning grid; 5 gives 25 cells, and every
		/// step must touch all of them.
		/// </summary>
		public int WindowSegmentDivision = 5;

		public PopinCharacter PopinCharacter;
		public CharacterVariations OthersideCharacterVariations;
		public CharacterAnimator OthersideCharacter;
		public Renderer OthersideRenderer;

		[Header("Window")]
		public RectTransform WindowInside;
		public GameObject WindowSegmentPrefab;

		[Header("Tools")]
		public DragAndDropRectTransform Spray;
		public DragAndDropRectTransform Rag;
		public DragAndDropRectTransform Rake;
		public CurveAndDuration ToolMoveInCurveAndDuration;
		public CurveAndDuration ToolMoveOutCurveAndDuration;
		public float OffscreenYOffset = 500f;
		public float MoveToolInDelay = 0.3f;

		[Header("Spraying")]
		public RectTransform SprayContainer;
		public GameObject SprayPressed;
		public GameObject SprayUnpressed;
		public RectTransformParticles SprayParticles;
		[Range(0, 1)]
		public float BubbleStickiness = 0.1f;
		public AnimationCurve StickyBubbleSlideDownCurve;
		public float StickyBubbleSlideDownLength = 10f;
		public float StickyBubbleSlideDownDuration = 1f;
		/// <summary>
		/// Once the count is exceeded, one random bubble is destroyed per frame, so the count can
		/// stay above this cap for several frames.
		/// </summary>
		public int MaxBubbles = 1000;

		[Header("Ragging")]
		public RectTransform RagContainer;
		public RawImage WindowDirtyRawImage;
		public Sprite WindowDirtySprite;
		public RenderTexture WindowDirtyRenderTexture;
		public Texture2D RaggingTexture;
		public Material RaggingMaterial;

		[Header("Raking")]
		public RectTransform RakeContainer;
		public RawImage WindowWetRawImage;
		public Sprite WindowWetSprite;
		public RenderTexture WindowWetRenderTexture;
		public Texture2D RakingTexture;
		public Vector2 RakingTextureScale = Vector2.one;
		public Material RakingMaterial;

		[Header("Finishing")]
		public RectTransformParticles FinishedParticles;
		public float FinishingDuration = 3f;

		[Header("Sounds")]
		public string SpraySound;
		public RandomFloat SpraySoundInterval;

		public string RagSound;
		public RandomFloat RagSoundInterval;
	
		public string RakeSound;
		public RandomFloat RakeSoundInterval;

		public string FinishedSound;

		public string ToolMoveInSound;
		public string ToolMoveOutSound;

		CharacterSoundConfig othersideSoundConfig;
		/// <summary>
		/// Cells are indexed [x, y], with x across and y up, matching the index math in each step.
		/// </summary>
		RectTransform[,] WindowSegments;
		float segmentWidth, segmentHeight;

		Coroutine spraySoundCoroutine;
		float nextSpraySound;
		List<RectTransform> stickyBubbles;

		bool[,] raggingSegmentsDone;
		int raggingSegmentsLeft;
		float nextRagSound;

		bool[,] rakingSegmentsDone;
		int rakingSegmentsLeft;
		float nextRakeSound;

		enum State
		{
			Spraying,
			Ragging,
			Raking,
			Finishing
		}
		/// <summary>
		/// This is null until StartSpraying runs. Each drag callback returns early unless its own
		/// step is current.
		/// </summary>
		State? currentState;

		/// <summary>
		/// Redraws the dirty and wet layers from their sprites, then hides and disables all three
		/// tools so they can be slid in later.
		/// </summary>
		protected override void PrepareMinigame()
		{
			Utils.ClearRenderTexture(WindowDirtyRenderTexture);
			Utils.CenterSpriteInRenderTexture(WindowDirtySprite, WindowDirtyRenderTexture);
			Utils.ClearRenderTexture(WindowWetRenderTexture);
			Utils.CenterSpriteInRenderTexture(WindowWetSprite, WindowWetRenderTexture);

			foreach (var tool in new DragAndDropRectTransform[] { Spray, Rag, Rake })
			{
				tool.enabled = false;
				tool.gameObject.SetActive(false);
			}

			// A random variation sets the other-side material. Its sound prefab is instantiated
			// under this object, and its Hello sound is played when raking and finishing start.
			var othersideCharacterConfig = OthersideCharacterVariations.Variations.RandomElement();
			OthersideRenderer.material = othersideCharacterConfig.Material;

			othersideSoundConfig = othersideCharacterConfig.CharacterSoundConfigPrefab.InstantiateAsChild(transform).GetComponent<CharacterSoundConfig>();
		}

		/// <summary>
		/// After MoveToolInDelay seconds, shows the tool with dragging disabled and slides it in
		/// from above.
		/// </summary>
		void MoveToolIn(DragAndDropRectTransform tool)
		{
			this.CallAfterDelay(MoveToolInDelay, () =>
			{
				ToolMoveInSound.PlaySoundGroup();

				tool.gameObject.SetActive(true);
				tool.enabled = false;

				// The tool's current position is taken as its onscreen spot, so it must already
				// sit there when this runs. The tool starts OffscreenYOffset higher and animates
				// back down.
				var onscreenPosition = tool.anchoredPosition;
				tool.anchoredPosition = onscreenPosition + new Vector2(0, OffscreenYOffset);
				// Dragging is re-enabled only when the slide ends, so the tool cannot be grabbed
				// mid-animation.
				StartCoroutine(tool.rectTransform.AnimateAnchoredPosition(onscreenPosition, ToolMoveInCurveAndDuration, () => tool.enabled = true));
			});
		}

		/// <summary>
		/// Disables dragging and slides the tool up by OffscreenYOffset from wherever it currently
		/// is. The object stays active.
		/// </summary>
		void MoveToolOut(DragAndDropRectTransform tool)
		{
			ToolMoveOutSound.PlaySoundGroup();

			tool.enabled = false;
			StartCoroutine(tool.rectTransform.AnimateAnchoredPosition(tool.anchoredPosition + new Vector2(0, OffscreenYOffset), ToolMoveOutCurveAndDuration));
		}

		public override void StartMinigame()
		{
			StartSpraying();

			PopinCharacter.DoHello();
		}

		public void StartSpraying()
		{
			currentState = State.Spraying;

			MoveToolIn(Spray);

			// The grid is rebuilt here from the current WindowInside size, and all three steps
			// share it for their index math.
			WindowSegments = new RectTransform[WindowSegmentDivision, WindowSegmentDivision];
			segmentWidth = WindowInside.rect.size.x / WindowSegmentDivision;
			segmentHeight = WindowInside.rect.size.y / WindowSegmentDivision;

			for (int y = 0; y < WindowSegmentDivision; y++)
			{
				for (int x = 0; x < WindowSegmentDivision; x++)
				{
					var segment = WindowSegmentPrefab.InstantiateAsChild(WindowInside.gameObject);
					var rectTransform = segment.GetComponent<RectTransform>();

					// For example, a 500 by 500 window with 5 divisions gives 100-unit cells, and
					// cell (2, 3) is placed at (200, 300).
					rectTransform.anchoredPosition = new Vector2(x * segmentWidth, y * segmentHeight);
					rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, segmentWidth);
					rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, segmentHeight);

					WindowSegments[x, y] = rectTransform;
				}
			}
			StartCoroutine(SprayingCoroutine());
		}

		/// <summary>
		/// Plays the spray sound at random intervals until the state leaves Spraying or
		/// OnSprayEndDrag stops the loop.
		/// </summary>
		IEnumerator SpraySoundCoroutine()
		{
			while (currentState == State.Spraying)
			{
				SpraySound.PlaySoundGroup();
				yield return new WaitForSeconds(SpraySoundInterval.Random());
			}
		}

		public void OnSprayBeginDrag()
		{
			if (currentState != State.Spraying)
				return;

			SprayParticles.Play();
			SprayPressed.SetActive(true);
			SprayUnpressed.SetActive(false);

			// Any earlier sound loop is stopped first, so only one runs at a time.
			this.StopCoroutineIfNotNull(spraySoundCoroutine);
			spraySoundCoroutine = StartCoroutine(SpraySoundCoroutine());
		}

		public void OnSprayDrag()
		{
			if (currentState != State.Spraying)
				return;
		}

		public void OnSprayEndDrag()
		{
			if (currentState != State.Spraying)
				return;

			SprayParticles.Stop();
			SprayPressed.SetActive(false);
			SprayUnpressed.SetActive(true);

			this.StopCoroutineIfNotNull(spraySoundCoroutine);
		}

		/// <summary>
		/// Watches the spray particles each frame, copies a random share of those over the window
		/// as bubbles, and marks the cell under each one. The grid of done cells is local to this
		/// coroutine.
		/// </summary>
		IEnumerator SprayingCoroutine()
		{
			var segmentDone = new bool[WindowSegmentDivision, WindowSegmentDivision];
			int segmentsLeft = WindowSegmentDivision * WindowSegmentDivision;

			stickyBubbles = new List<RectTransform>();

			var worldCamera = SprayParticles.GetComponentInParent<Canvas>().worldCamera;

			while (currentState == State.Spraying)
			{
				// Yielding first means particles are checked once per frame, starting the frame
				// after StartSpraying runs.
				yield return null;

				if (stickyBubbles.Count > MaxBubbles)
				{
					var randomBubble = stickyBubbles.RandomElement();
					stickyBubbles.Remove(randomBubble);
					Destroy(randomBubble.gameObject);
				}

				// The spray particles are the children of SprayParticles' transform.
				foreach (Transform particle in SprayParticles.transform)
				{
					if (Random.value > BubbleStickiness)
						continue;

					Vector3 screenPosition = worldCamera.WorldToScreenPoint(particle.position);

					if (WindowInside.RectangleContainsScreenPoint(screenPosition, worldCamera))
					{
						var localPosition = WindowInside.ScreenPointToLocalPointInRectangle(screenPosition, worldCamera);
						if (localPosition.HasValue)
						{
							// The copy is reparented with its local values kept, so setting
							// anchoredPosition afterwards places it at the hit point. It is then
							// half-transparent and slides down by StickyBubbleSlideDownLength.
							var particleCopy = Instantiate(particle);
							particleCopy.SetParent(WindowInside, false);
							particleCopy.GetComponentInChildren<Image>().color = new Color(1, 1, 1, 0.5f);
							var rectTransform = particleCopy.GetComponent<RectTransform>();
							rectTransform.anchoredPosition = localPosition.Value;

							StartCoroutine(rectTransform.AnimateAnchoredPosition(
								rectTransform.anchoredPosition - new Vector2(0, StickyBubbleSlideDownLength),
								StickyBubbleSlideDownDuration,
								StickyBubbleSlideDownCurve));

							stickyBubbles.Add(rectTransform);

							// For example, with rect.x at -250 and 100-unit cells, a local x of
							// -130 gives (120 / 100) = 1.2, which floors to cell 1.
							int x = Mathf.FloorToInt((localPosition.Value.x - WindowInside.rect.x) / segmentWidth);
							int y = Mathf.FloorToInt((localPosition.Value.y - WindowInside.rect.y) / segmentHeight);
							// A point exactly on the right or top edge would give an index equal
							// to WindowSegmentDivision; clamping keeps it inside the array.
							x = Mathf.Clamp(x, 0, WindowSegmentDivision - 1);
							y = Mathf.Clamp(y, 0, WindowSegmentDivision - 1);
							if (!segmentDone[x, y])
							{
								segmentDone[x, y] = true;
								segmentsLeft--;
								WindowSegments[x, y].GetComponent<Image>().color = Color.yellow;

								if (segmentsLeft == 0)
								{
									// OnSprayEndDrag must run while the state is still Spraying,
									// otherwise its state check would skip stopping the particles
									// and the sound.
									OnSprayEndDrag();
									MoveToolOut(Spray);
									StartRagging();

									yield break;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Resets the ragging grid so all cells must be rubbed again, independently of the spraying
		/// results.
		/// </summary>
		void StartRagging()
		{
			currentState = State.Ragging;

			MoveToolIn(Rag);

			raggingSegmentsDone = new bool[WindowSegmentDivision, WindowSegmentDivision];
			raggingSegmentsLeft = WindowSegmentDivision * WindowSegmentDivision;
		}

		/// <summary>
		/// Stamps RaggingTexture into the dirty render texture at the rag's position. Then, for
		/// each child contact point of the rag, it fades bubbles under it and marks the grid cell.
		/// </summary>
		public void OnRagDrag()
		{
			if (currentState != State.Ragging)
				return;

			var worldCamera = SprayParticles.GetComponentInParent<Canvas>().worldCamera;

			var ragScreenPosition = worldCamera.WorldToScreenPoint(Rag.transform.position);

			var rawImageRectTransform = WindowDirtyRawImage.GetComponent<RectTransform>();
			var ragLocalPosition = rawImageRectTransform.ScreenPointToLocalPointInRectangle(ragScreenPosition, worldCamera);
			if (ragLocalPosition.HasValue)
			{
				// The local point is mapped to texture pixels. For example, a 1024-pixel texture
				// on a 512-wide image with rect.x at -256 maps local x 0 to 1024 * 256 / 512 =
				// 512.
				int ragTextureX = Mathf.FloorToInt(WindowDirtyRenderTexture.width * (ragLocalPosition.Value.x - rawImageRectTransform.rect.x) / rawImageRectTransform.rect.size.x);
				int ragTextureY = Mathf.FloorToInt(WindowDirtyRenderTexture.height * (ragLocalPosition.Value.y - rawImageRectTransform.rect.y) / rawImageRectTransform.rect.size.y);

				DebugLogPairs(new object[] { "x", ragTextureX, "y", ragTextureY });

				int ragTextureWidth = RaggingTexture.width;
				int ragTextureHeight = RaggingTexture.height;

				// Rendering targets the dirty texture in pixel coordinates and keeps its existing
				// contents. The matrix and the active target are restored afterwards.
				RenderTexture.active = WindowDirtyRenderTexture;
				WindowDirtyRenderTexture.MarkRestoreExpected();
				GL.PushMatrix();
				GL.LoadPixelMatrix(0, WindowDirtyRenderTexture.width, 0, WindowDirtyRenderTexture.height);
				// The stamp is centered on the rag; the halves use integer division for odd sizes.
				var destTexRect = new Rect(
					ragTextureX - ragTextureWidth / 2,
					ragTextureY - ragTextureHeight / 2,
					ragTextureWidth, 
					ragTextureHeight);
				Graphics.DrawTexture(destTexRect, RaggingTexture, RaggingMaterial);
				GL.PopMatrix();
				RenderTexture.active = null;
			}

			foreach (Transform contactPoint in Rag.transform)
			{
				Vector3 raggingScreenPosition = worldCamera.WorldToScreenPoint(contactPoint.transform.position);
		
				// Bubbles are gathered first and removed afterwards, because removing from
				// stickyBubbles inside its own foreach would throw. Removed bubbles only fade out
				// and are no longer hit-tested or capped.
				var eraseBubbles = new List<RectTransform>();

				foreach (var stickyBubble in stickyBubbles)
				{
					if (stickyBubble.RectangleContainsScreenPoint(raggingScreenPosition, worldCamera))
					{
						eraseBubbles.Add(stickyBubble);
					}
				}

				foreach(var eraseBubble in eraseBubbles)
				{
					stickyBubbles.Remove(eraseBubble);
					StartCoroutine(eraseBubble.GetComponent<Image>().AnimateColor(new Color(1, 1, 1, 0), 0.3f));
				}
	
				var raggingLocalPosition = WindowInside.ScreenPointToLocalPointInRectangle(raggingScreenPosition, worldCamera);

				if (raggingLocalPosition.HasValue)
				{
					// Rect.Contains excludes the right and top edges, so x and y stay below
					// WindowSegmentDivision without clamping.
					if (WindowInside.rect.Contains(raggingLocalPosition.Value))
					{
						// The sound is throttled to one play per random interval, measured in real
						// time.
						if (Time.realtimeSinceStartup > nextRagSound)
						{
							nextRagSound = Time.realtimeSinceStartup + RagSoundInterval.Random();
							RagSound.PlaySoundGroup();
						}

						int x = Mathf.FloorToInt((raggingLocalPosition.Value.x - WindowInside.rect.x) / segmentWidth);
						int y = Mathf.FloorToInt((raggingLocalPosition.Value.y - WindowInside.rect.y) / segmentHeight);
						if (!raggingSegmentsDone[x, y])
						{
							raggingSegmentsDone[x, y] = true;
							WindowSegments[x, y].GetComponent<Image>().color = Color.blue;
							raggingSegmentsLeft--;
							// Only the last three cells fade the dirty layer: 3 cells left gives
							// alpha 0.75, 2 gives 0.5, 1 gives 0.25, and 0 makes it fully clear.
							if (raggingSegmentsLeft < 4)
							{
								WindowDirtyRawImage.color = new Color(1, 1, 1, 1f * raggingSegmentsLeft / 4);
							}							
							// On completion, any bubbles still listed fade out before raking
							// starts.
							if (raggingSegmentsLeft == 0)
							{
								MoveToolOut(Rag);
								foreach (var stickyBubble in stickyBubbles)
								{
									StartCoroutine(stickyBubble.GetComponent<Image>().AnimateColor(new Color(1, 1, 1, 0), 0.3f));
								}
								StartRaking();

								// Returning here skips the remaining contact points once the step
								// has changed.
								return;
							}
						}
					}
				}
			}
		}


		/// <summary>
		/// Starts a fresh grid for raking, and the other-side character waves and greets.
		/// </summary>
		void StartRaking()
		{
			currentState = State.Raking;

			MoveToolIn(Rake);

			rakingSegmentsDone = new bool[WindowSegmentDivision, WindowSegmentDivision];
			rakingSegmentsLeft = WindowSegmentDivision * WindowSegmentDivision;

			OthersideCharacter.Wave();
			othersideSoundConfig.Hello.PlaySoundGroup();
		}

		/// <summary>
		/// Works like OnRagDrag on the wet layer, but the stamp is scaled by RakingTextureScale and
		/// bubbles are not touched.
		/// </summary>
		public void OnRakeDrag()
		{
			if (currentState != State.Raking)
				return;

			var worldCamera = SprayParticles.GetComponentInParent<Canvas>().worldCamera;

			var rakeScreenPosition = worldCamera.WorldToScreenPoint(Rake.transform.position);

			var rawImageRectTransform = WindowWetRawImage.GetComponent<RectTransform>();
			var rakeLocalPosition = rawImageRectTransform.ScreenPointToLocalPointInRectangle(rakeScreenPosition, worldCamera);
			if (rakeLocalPosition.HasValue)
			{
				int rakeTextureX = Mathf.FloorToInt(WindowWetRenderTexture.width * (rakeLocalPosition.Value.x - rawImageRectTransform.rect.x) / rawImageRectTransform.rect.size.x);
				int rakeTextureY = Mathf.FloorToInt(WindowWetRenderTexture.height * (rakeLocalPosition.Value.y - rawImageRectTransform.rect.y) / rawImageRectTransform.rect.size.y);

				// A scale of (2, 1) on a 64 by 64 texture draws a 128 by 64 stamp centered on the
				// rake.
				float rakeTextureWidth = RakingTexture.width * RakingTextureScale.x;
				float rakeTextureHeight = RakingTexture.height * RakingTextureScale.y;

				RenderTexture.active = WindowWetRenderTexture;
				WindowWetRenderTexture.MarkRestoreExpected();
				GL.PushMatrix();
				GL.LoadPixelMatrix(0, WindowWetRenderTexture.width, 0, WindowWetRenderTexture.height);
				var destTexRect = new Rect(
					rakeTextureX - rakeTextureWidth / 2, 
					rakeTextureY - rakeTextureHeight / 2, 
					rakeTextureWidth, 
					rakeTextureHeight);
				Graphics.DrawTexture(destTexRect, RakingTexture, RakingMaterial);
				GL.PopMatrix();
				RenderTexture.active = null;
			}
		
			foreach (Transform contactPoint in Rake.transform)
			{
				Vector3 rakingScreenPosition = worldCamera.WorldToScreenPoint(contactPoint.transform.position);
				var rakingLocalPosition = WindowInside.ScreenPointToLocalPointInRectangle(rakingScreenPosition, worldCamera);

				if (rakingLocalPosition.HasValue)
				{
					if (WindowInside.rect.Contains(rakingLocalPosition.Value))
					{
						if (Time.realtimeSinceStartup > nextRakeSound)
						{
							nextRakeSound = Time.realtimeSinceStartup + RakeSoundInterval.Random();
							RakeSound.PlaySoundGroup();
						}

						int x = Mathf.FloorToInt((rakingLocalPosition.Value.x - WindowInside.rect.x) / segmentWidth);
						int y = Mathf.FloorToInt((rakingLocalPosition.Value.y - WindowInside.rect.y) / segmentHeight);
						if (!rakingSegmentsDone[x, y])
						{
							rakingSegmentsDone[x, y] = true;
							WindowSegments[x, y].GetComponent<Image>().color = Color.red;
							rakingSegmentsLeft--;
							// This fades the wet layer over the last three cells, the same way as
							// in ragging.
							if (rakingSegmentsLeft < 4)
							{
								WindowWetRawImage.color = new Color(1, 1, 1, 1f * rakingSegmentsLeft / 4);
							}
							if (rakingSegmentsLeft == 0)
							{
								MoveToolOut(Rake);
								StartFinishing();

								return;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Marks the minigame as won, plays the success and wave reactions, and calls Finish after
		/// FinishingDuration seconds.
		/// </summary>
		void StartFinishing()
		{
			currentState = State.Finishing;
			success = true;

			PopinCharacter.DoSuccess(false);
			OthersideCharacter.Wave();
			othersideSoundConfig.Hello.PlaySoundGroup();

			this.CallAfterDelay(FinishingDuration, () =>
			{				
				Finish();
			});		
		}
	}
}
