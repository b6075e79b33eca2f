/*
 * Draws a UI part into its own square render texture and shows it through a RawImage, adding one
 * if needed. StartPainting must run first: it stores the three materials, creates the textures,
 * draws once and sizes the rect. After that, Update redraws only when CurrentColor changes. With a
 * color set, the texture is cleared to that color, the mask texture is blitted through the mask
 * material, and the overlay sprite is drawn on top. With no color, the original sprite is drawn
 * through the canvas material.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Elnetec
{
	public class PaintablePart : RectTransformMonoBehaviour
	{
		public PaintingType PaintingType;
		public Color? CurrentColor;
		public Sprite OriginalSprite;
		public Sprite CanvasSprite;
		public Sprite OverlaySprite;
		Color? previousColor;

		RenderTexture renderTexture;
		RenderTexture maskTexture;
		Material canvasMaterial;
		Material overlayMaterial;
		Material maskMaterial;
		Texture2D reusableOneByOneTexture;

		int textureSize;
		float textureScale;

		bool paintingStarted;

		static int ReferencePixelsPerUnit = 100;

		public void UpdateRenderTexture()
		{
			if (CurrentColor.HasValue)
			{
				Utils.ClearRenderTexture(renderTexture, CurrentColor, reusableOneByOneTexture);

				Graphics.Blit(maskTexture, renderTexture, maskMaterial);
				Utils.CenterSpriteInRenderTexture(OverlaySprite, renderTexture, 1f, overlayMaterial);
			}
			else
			{
				Utils.ClearRenderTexture(renderTexture, null, reusableOneByOneTexture);
				Utils.CenterSpriteInRenderTexture(OriginalSprite, renderTexture, 1f, canvasMaterial);
			}

			previousColor = CurrentColor;
		}

		void Update()
		{
			if (!paintingStarted)
				return;

			// This is a nullable comparison, so switching between a color and null also redraws.
			// UpdateRenderTexture sets previousColor at its end.
			if (CurrentColor != previousColor)
				UpdateRenderTexture();
		}

		public void StartPainting(float partScale, Material canvasMaterial, Material overlayMaterial, Material maskMaterial)
		{
			// Repeat calls are ignored, so the textures and materials are set up only once.
			if (paintingStarted)
				return;

			paintingStarted = true;

			var rawImage = GetComponent<RawImage>();
			if (!rawImage)
				rawImage = gameObject.AddComponent<RawImage>();

			this.canvasMaterial = canvasMaterial;
			this.overlayMaterial = overlayMaterial;
			this.maskMaterial = maskMaterial;

			float maximumSize = Mathf.Max(CanvasSprite.rect.width, CanvasSprite.rect.height);
			textureSize = 1;
			// This gives the smallest power of two strictly above the larger side of the canvas
			// sprite. A side of 300 gives 512, and a side of exactly 256 also gives 512.
			while (maximumSize >= textureSize)
				textureSize *= 2;

			renderTexture = Utils.CreateTransparentRenderTexture(textureSize, textureSize, true);
			maskTexture = Utils.CreateTransparentRenderTexture(textureSize, textureSize, true);
			Utils.CenterSpriteInRenderTexture(CanvasSprite, maskTexture);

			reusableOneByOneTexture = new Texture2D(1, 1);
			UpdateRenderTexture();

			rawImage.texture = renderTexture;

			// The size is scaled by 100 over the sprite's pixels per unit, using float division.
			// For example, textureSize 512, partScale 1 and 200 pixels per unit give a side of
			// 256.
			SetRectTransformWidth(textureSize * partScale * (ReferencePixelsPerUnit / OriginalSprite.pixelsPerUnit));
			SetRectTransformHeight(textureSize * partScale * (ReferencePixelsPerUnit / OriginalSprite.pixelsPerUnit));
		}		
	}
}
