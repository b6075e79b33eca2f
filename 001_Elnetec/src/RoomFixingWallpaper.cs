/*
 * Draws a wallpaper strip unrolling from a single Progress value, refreshed every frame and also
 * in the editor because of ExecuteInEditMode. Update clamps Progress, sizes the wallpaper image to
 * that fraction of this rect's height, and moves the roll down by the same height. It also sets
 * the shadow alpha and the roll's vertical scale from their curves, and picks a roll sprite from
 * Progress. Each reference is optional and is skipped when unassigned.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Elnetec
{
    [ExecuteInEditMode]
    public class RoomFixingWallpaper : RectTransformMonoBehaviour
    {
        [Range(0.0f, 1.0f)]
        public float Progress;

        [Header("Curves")]
        public AnimationCurve ShadowAlphaCurve;
        public AnimationCurve RollScaleCurve;

        [Header("Sprite Animation")]
        public Sprite[] RollSprites;
        public float RollSpriteProgressDuration;

        [Header("References")]
        public Image WallpaperImage;
        public RectTransform WallpaperImageRectTransform;
        public RectTransform Roll;
        public Image RollImage;
        public Image ShadowImage;
        public RectTransform ToolContainer;

        void Update()
        {
            this.Progress = Mathf.Clamp01(this.Progress);
            float height = this.rectTransform.rect.size.y * this.Progress;

            if (this.WallpaperImageRectTransform)
            {
                this.WallpaperImageRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
            }

            if (this.ShadowImage)
            {
                Color color = this.ShadowImage.color;
                color.a = this.ShadowAlphaCurve.Evaluate(this.Progress);
                this.ShadowImage.color = color;
            }

            if (this.Roll)
            {
                Vector3 scale = this.Roll.localScale;
                scale.y = this.RollScaleCurve.Evaluate(this.Progress);
                this.Roll.localScale = scale;

                var position = this.Roll.anchoredPosition;
                // A negative y moves the roll down by the unrolled height, so it follows the
                // wallpaper's growing edge.
                position.y = -height;
                this.Roll.anchoredPosition = position;
            }

            if (this.RollImage && this.RollSprites != null && this.RollSprites.Length > 0 && this.RollSpriteProgressDuration > 0)
            {
                // Changes sprite every RollSpriteProgressDuration of progress and wraps around.
                // For example, duration 0.1 and Progress 0.37 give round(3.7)=4, and with 3
                // sprites that is index 1.
                int spriteIndex = Mathf.RoundToInt(this.Progress / this.RollSpriteProgressDuration) % this.RollSprites.Length;
                this.RollImage.sprite = this.RollSprites[spriteIndex];
            }
        }
    }
}
