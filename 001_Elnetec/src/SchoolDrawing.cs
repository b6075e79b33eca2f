/*
 * Describes one drawable picture and builds a grid of hit cells over the parts of its alpha
 * texture that are opaque enough, through a context-menu command. CreateSegments samples the
 * texture block by block and instantiates SegmentPrefab only where the share of pixels above
 * AlphaCutoff reaches OpaquePercentageNeeded. SchoolManager later clears these cells as the player
 * draws and compares the cleared fraction with SegmentPercentageNeeded.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Elnetec
{
    public class SchoolDrawing : RectTransformMonoBehaviour
    {
		public Image GuideImage;
		public RawImage AlphaRawImage;
        public Image FinishImage;
		public Image FinishOverlayImage;
        public RectTransform SegmentContainer;
        public GameObject SegmentPrefab;

        public int SegmentDivision = 16;
        public float AlphaCutoff = 0.5f;
        public float OpaquePercentageNeeded = 0.25f;
        /// <summary>
        /// This is the fraction of cells that must be cleared before the drawing counts as
        /// finished. SchoolManager checks it with a strict greater-than.
        /// </summary>
        public float SegmentPercentageNeeded = 0.9f;

        [ContextMenu("Create Segments")]
        public void CreateSegments()
        {
            this.SegmentContainer.DestroyChildren();

            var stepWidth = this.SegmentContainer.rect.size.x / this.SegmentDivision;
            var stepHeight = this.SegmentContainer.rect.size.y / this.SegmentDivision;
            var texture = (Texture2D)this.AlphaRawImage.texture;

            for (int y = 0; y < this.SegmentDivision; y++)
            {
                for (int x = 0; x < this.SegmentDivision; x++)
                {
                    // Integer division drops leftover pixels. For example, a 250-pixel-wide
                    // texture with 16 divisions gives 15-pixel blocks and leaves the last 10
                    // columns unsampled. GetPixels needs a readable texture.
                    var textureStepWidth = texture.width / this.SegmentDivision;
                    var textureStepHeight = texture.height / this.SegmentDivision;
                    var colors = texture.GetPixels(x * textureStepWidth, y * textureStepHeight, textureStepWidth, textureStepHeight);
                    var colorCount = colors.Count(c => c.a > this.AlphaCutoff);
                    var percentage = 1.0f * colorCount / colors.Length;

                    if (percentage < this.OpaquePercentageNeeded)
                    {
                        continue;
                    }

                    var segmentGameObject = this.SegmentPrefab.InstantiateAsChild(this.SegmentContainer);
                    var segmentTransform = segmentGameObject.GetComponent<RectTransform>();
                    // Cells are offset from the anchor by whole steps. Row y=0 pairs with texture
                    // row 0, which GetPixels counts from the bottom.
                    segmentTransform.anchoredPosition = new Vector2(x * stepWidth, y * stepHeight);
                    segmentTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, stepWidth);
                    segmentTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, stepHeight);
                }
            }
        }
    }
}
