/*
 * Runs the school minigame: a random subset of drawing prefabs is shown one at a time in a
 * notebook that slides in, and the player drags to colour each one. Each drag event becomes evenly
 * spaced brush stamps drawn into a shared alpha render texture, which is then re-masked by the
 * drawing's shape. Each stamp also destroys the hidden segment cells under its point. When enough
 * cells are gone, the finished picture is revealed and the notebook slides out. Then the next
 * drawing starts, or, after the last one, the reward delay runs and the minigame finishes.
 */
using DarkTonic.MasterAudio;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Elnetec
{
    public class SchoolManager : Minigame
    {
		/// <summary>
		/// When set, segment cells stay visible instead of having their Image disabled.
		/// </summary>
		public bool DebugShowSegments;

        public GameObject[] DrawingPrefabs;
        public PopinCharacter PopinCharacter;
       
        [Header("Slide")]
        public RectTransform Notebook;
        public Vector2 SlideInStartPosition;
        public CurveAndDuration SlideInCurveAndDuration;
        public Vector2 OnscreenPosition;
        public Vector2 SlideOutTargetPosition;
        public CurveAndDuration SlideOutCurveAndDuration;

        [Header("Particles")]
        public RectTransform ParticlesOrigin;
        public RectTransformParticles DrawingParticles;
        public RectTransformParticles FinishedParticles;

        [Header("Drawing")]
        public GameObject DrawingContainer;
        public RenderTexture SchoolDrawingAlphaRenderTexture;
		public RenderTexture SchoolDrawingMaskRenderTexture;
        public Texture2D BrushTexture;
        public Material BrushMaterial;
		public Material MaskMaterial;
        /// <summary>
        /// Screen-space distance between brush stamps along a drag.
        /// </summary>
        public float StepSize = 10;
        public int NumberOfDrawingsPerGame = 3;
        public float WaitBeforeNewDrawing = 2;
        public Color[] Colors = new Color[] { Color.yellow };

        [Header("Reward")]
        public float WaitBeforeShowingFinalImage = 1;
        public float WaitBeforeFinishing = 3;
        public RectTransformParticles RewardParticles;

        [Header("Sounds")]
        [SoundGroup]
        public string DrawingSound;
        [SoundGroup]
        public string FinishedSound;
        [SoundGroup]
        public string SlideInSound;
        [SoundGroup]
        public string SlideOutSound;
        [SoundGroup]
        public string RewardSound;

        /// <summary>
        /// True only while the notebook is on screen and the current drawing is unfinished; OnDrag
        /// ignores input otherwise.
        /// </summary>
        private bool drawing;
        /// <summary>
        /// Cell count at the start of the current drawing, used as the denominator of the drawn
        /// fraction.
        /// </summary>
        private int numberOfSegments;
        private List<RectTransform> segmentsLeft;

        private GameObject[] selectedDrawingPrefabs;

        private SchoolDrawing currentDrawing;
        private int currentDrawingIndex;
        private Texture2D currentAlphaTexture;

         /// <summary>
         /// Last drag position. It is null at drag start, so the first event stamps once at its own
         /// point.
         /// </summary>
         private Vector2? previousScreenPoint;
        private int previousNumberOfSegmentsLeft;
        private Vector2 previousPencilAnchoredPosition;

        /// <summary>
        /// frameCount and frameCountStart average the time between drag events over 60 events for a
        /// log line.
        /// </summary>
        private int frameCount;
        private float frameCountStart;
		
        protected override void PrepareMinigame()
        {
            this.Notebook.anchoredPosition = SlideInStartPosition;
        }

        public override void StartMinigame()
        {
            this.currentDrawingIndex = 0;
            // Takes up to NumberOfDrawingsPerGame prefabs from the RandomizedArray result, so
            // fewer prefabs just mean fewer drawings.
            this.selectedDrawingPrefabs = this.DrawingPrefabs.RandomizedArray().Take(this.NumberOfDrawingsPerGame).ToArray();
            this.StartDrawing();

            this.PopinCharacter.DoHello();
        }

		public void ApplyMask()
		{
			// Blits the mask texture into the alpha texture through MaskMaterial, so the result
			// depends on that material's shader. MarkRestoreExpected tells Unity that updating the
			// texture without clearing it first is intended.
			SchoolDrawingAlphaRenderTexture.MarkRestoreExpected();
			Graphics.Blit(SchoolDrawingMaskRenderTexture, SchoolDrawingAlphaRenderTexture, MaskMaterial);
		}

        void StartDrawing()
        {
            // Resets to the start position so every drawing, including ones after a slide-out,
            // slides in from the same place.
            this.Notebook.anchoredPosition = SlideInStartPosition;

            this.SlideInSound.PlaySoundGroup(0);
            this.StartCoroutine(this.Notebook.AnimateAnchoredPosition(this.OnscreenPosition, this.SlideInCurveAndDuration,
            () =>
            {
                // Input is accepted only once the slide-in has completed.
                this.drawing = true;
            }));

            // One random colour tints the brush, the drawing particles and the finished image, so
            // they match.
            var randomColor = Colors.RandomElement();
            BrushMaterial.color = randomColor;
            DrawingParticles.StartColor = randomColor;

            this.DrawingContainer.DestroyChildren();
            var drawingPrefab = this.selectedDrawingPrefabs[this.currentDrawingIndex];
            var drawingGameObject = drawingPrefab.InstantiateAsChild(this.DrawingContainer);
            this.currentDrawing = drawingGameObject.GetComponent<SchoolDrawing>();

            this.currentDrawing.FinishImage.gameObject.SetActive(false);
			if(currentDrawing.FinishOverlayImage)
			{
				this.currentDrawing.FinishOverlayImage.gameObject.SetActive(false);
			}
            this.currentDrawing.FinishImage.color = randomColor;
            this.currentAlphaTexture = (Texture2D)this.currentDrawing.AlphaRawImage.texture;

			// The drawing's own alpha texture is copied, centred, into the cleared mask texture.
			// The shared alpha texture is then cleared to transparent white and masked, giving a
			// blank canvas for this drawing.
			Utils.ClearRenderTexture(SchoolDrawingMaskRenderTexture);
            Utils.CenterTextureInRenderTexture(currentAlphaTexture, SchoolDrawingMaskRenderTexture);

            Utils.ClearRenderTexture(SchoolDrawingAlphaRenderTexture, new Color(1.0f, 1.0f, 1.0f, 0.0f));
			ApplyMask();

			// The RawImage now shows the shared render texture, and the prefab's original texture
			// is kept in currentAlphaTexture.
			this.currentDrawing.AlphaRawImage.texture = this.SchoolDrawingAlphaRenderTexture;

			// These are the cells CreateSegments built for this prefab. Each child must be a
			// RectTransform, or the cast throws.
			this.segmentsLeft = this.currentDrawing.SegmentContainer.GetChildren().Select(t => (RectTransform)t).ToList();
            this.numberOfSegments = this.segmentsLeft.Count;

			if (!DebugShowSegments)
			{
				foreach(var rt in segmentsLeft)
				{
					(rt.GetComponent<Image>()).enabled = false;
				}
			}
		}

        /// <summary>
        /// Stamps the brush at a screen point into the alpha render texture, clears any cells under
        /// that point, and starts the finish sequence once the drawn fraction passes the drawing's
        /// threshold.
        /// </summary>
        public void StampBrush(Vector2 screenPoint)
        {
            // Points that cannot be mapped, or that fall outside the drawing's rect, produce no
            // stamp.
            var localPoint = this.currentDrawing.rectTransform.ScreenPointToLocalPointInRectangle(screenPoint);

            if (!localPoint.HasValue)
            {
                return;
            }

            if (!this.currentDrawing.rectTransform.rect.Contains(localPoint.Value))
            {
                return;
            }

            // Scales local coordinates to texture pixels. For example, a 512-pixel texture, rect
            // width 400 and local x 100 give pixel 128. Local coordinates are measured from the
            // rect's pivot.
            var xPixel = Mathf.FloorToInt(this.SchoolDrawingAlphaRenderTexture.width * (localPoint.Value.x / this.currentDrawing.rectTransform.rect.size.x));
            var yPixel = Mathf.FloorToInt(this.SchoolDrawingAlphaRenderTexture.height * (localPoint.Value.y / this.currentDrawing.rectTransform.rect.size.y));
            var brushWidth = this.BrushTexture.width;
            var brushHeight = this.BrushTexture.height;

			// GL drawing targets the active render texture. The pixel matrix makes brushRect use
			// texture pixels from the bottom-left corner, and the active texture and matrix are
			// restored afterwards.
			RenderTexture.active = this.SchoolDrawingAlphaRenderTexture;

			GL.PushMatrix();
			GL.LoadPixelMatrix(0, this.SchoolDrawingAlphaRenderTexture.width, 0, this.SchoolDrawingAlphaRenderTexture.height);

			// Centres the brush on the pixel. For example, a 64x64 brush at (128,200) covers x 96
			// to 160 and y 168 to 232.
			var brushRect = new Rect(xPixel - brushWidth / 2, yPixel - brushHeight / 2, brushWidth, brushHeight);
			SchoolDrawingAlphaRenderTexture.MarkRestoreExpected();
			Graphics.DrawTexture(brushRect, this.BrushTexture, BrushMaterial);
			GL.PopMatrix();
			RenderTexture.active = null;

            // Hits are collected first and removed afterwards, because the list cannot change
            // while it is enumerated.
            var segmentsToRemove = new List<RectTransform>();
            foreach (var segment in this.segmentsLeft)
            {
                // Only cells containing the stamp's centre point are cleared, not every cell the
                // brush image overlaps.
                if (segment.RectangleContainsScreenPoint(screenPoint))
                {
                    segmentsToRemove.Add(segment);
                }
            }

            foreach (var segment in segmentsToRemove)
            {
                this.segmentsLeft.Remove(segment);
                Destroy(segment.gameObject);
            }

            if (segmentsToRemove.Count > 0)
            {
                // Moves the particle origin to the stamp point, in its parent's space, before
                // playing the particles.
                var particlesOriginLocalPoint = this.ParticlesOrigin.parent.GetComponent<RectTransform>().ScreenPointToLocalPointInRectangle(screenPoint);

                if (particlesOriginLocalPoint.HasValue)
                {
                    this.ParticlesOrigin.anchoredPosition = particlesOriginLocalPoint.Value;
                }

                this.DrawingParticles.Play();
                this.DrawingSound.PlaySoundGroup(0);
            }

            var numberOfSegmentsLeft = this.segmentsLeft.Count;
            // For example, 40 cells with 3 left give 1 - 3/40 = 0.925, which passes a 0.9
            // threshold.
            float percentageDrawn = 1 - 1.0f * numberOfSegmentsLeft / this.numberOfSegments;

            if (this.previousNumberOfSegmentsLeft != numberOfSegmentsLeft)
            {
                this.previousNumberOfSegmentsLeft = numberOfSegmentsLeft;
            }

            // drawing is set false at once, so later stamps in the same OnDrag loop and further
            // drags are skipped, and this sequence runs once per drawing.
            if (percentageDrawn > this.currentDrawing.SegmentPercentageNeeded)
            {
                this.DebugLog("SegmentPercentageNeeded reached!");
                this.drawing = false;

                this.FinishedSound.PlaySoundGroup(0);
                this.PopinCharacter.DoSuccess(true);

                // Nested delays reveal the finished picture, wait, slide the notebook out, and
                // then start the next drawing or the reward.
                this.CallAfterDelay(this.WaitBeforeShowingFinalImage, () =>
                {
                    this.currentDrawing.GuideImage.gameObject.SetActive(false);
                    this.currentDrawing.AlphaRawImage.gameObject.SetActive(false);
                    this.currentDrawing.FinishImage.gameObject.SetActive(true);
					if(currentDrawing.FinishOverlayImage)
					{
						this.currentDrawing.FinishOverlayImage.gameObject.SetActive(true);
					}

                    this.CallAfterDelay(this.WaitBeforeNewDrawing, () =>
                    {
                        this.SlideOutSound.PlaySoundGroup(0);
                        this.StartCoroutine(this.Notebook.AnimateAnchoredPosition(this.SlideOutTargetPosition, this.SlideOutCurveAndDuration, () =>
                        {
                            this.currentDrawingIndex++;

                            if (this.currentDrawingIndex < this.selectedDrawingPrefabs.Length)
                            {
                                this.StartDrawing();
                            }
                            else
                            {
                                // success is the flag inherited from Minigame, set only after the
                                // last drawing.
                                this.success = true;
                                this.StartReward();
                            }
                        }));
                    });
                });
            }
        }

        /// <summary>
        /// Clearing the point stops the next drag from connecting to the end of the previous
        /// stroke.
        /// </summary>
        public void OnEndDrag(PointerEventData data)
        {
            this.previousScreenPoint = null;
        }

        public void OnDrag(PointerEventData data)
        {
            if (!this.drawing)
            {
                return;
            }

            if (this.frameCount == 0)
            {
                this.frameCountStart = Time.realtimeSinceStartup;
            }

            this.frameCount++;

            if (this.frameCount == 60)
            {
                UnityEngine.Debug.Log("frame time: " + (Time.realtimeSinceStartup - this.frameCountStart) / this.frameCount);
                this.frameCount = 0;
            }

            var newPosition = data.position;

            if (this.previousScreenPoint != null)
            {
                var delta = newPosition - this.previousScreenPoint.Value;
                var direction = delta.normalized;
                var distance = delta.magnitude;
                // Each event gets at least one stamp. For example, a 35-pixel move with StepSize
                // 10 gives 3 stamps at offsets 0, 10 and 20 from the previous point. The rest is
                // covered by the next event, which starts from newPosition.
                var stamps = System.Math.Max(1, (int)(distance / this.StepSize));
                var step = direction * this.StepSize;

                for (var stampIndex = 0; stampIndex < stamps; stampIndex++)
                {
                    // Rechecked because a stamp in this loop may have finished the drawing.
                    if (this.drawing)
                    {
                        this.StampBrush(this.previousScreenPoint.Value + (step * stampIndex));
                    }
                }
            }
            else
            {
                this.StampBrush(newPosition);
            }

			// The mask is re-applied once per drag event, after all of that event's stamps.
			this.ApplyMask();

            this.previousScreenPoint = newPosition;
        }

        /// <summary>
        /// Waits WaitBeforeFinishing seconds and then ends the minigame through Finish.
        /// </summary>
        public void StartReward()
        {
            this.CallAfterDelay(this.WaitBeforeFinishing, () =>
            {
                this.Finish();
            });
        }
    }
}
