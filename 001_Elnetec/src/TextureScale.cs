/*
 * Resizes a texture in place. Each new pixel maps to a fractional position in the old grid and
 * blends its four nearest old pixels, first along x and then along y, before the texture is
 * resized and refilled.
 */
using UnityEngine;

namespace Elnetec
{
    public static class TextureScale
    {
        /// <summary>
        /// Resizes the texture in place, sampling the old pixels bilinearly.
        /// </summary>
        public static void Bilinear(Texture2D texture, int newWidth, int newHeight)
        {
            // The pixels are read before Resize so the old contents are still available.
            var oldPixels = texture.GetPixels();
            int oldWidth = texture.width, oldHeight = texture.height;
            var newPixels = new Color[newWidth * newHeight];
            for (var y = 0; y < newHeight; y++)
            {
                // Corners map to corners: the first new row samples the first old row and the last
                // samples the last. For example, 3 new rows over 5 old rows give v = 0, 2, 4.
                var v = newHeight > 1 ? (float)y / (newHeight - 1) * (oldHeight - 1) : 0;
                // y1 is clamped, so the last row blends with itself instead of reading past the
                // array.
                int y0 = (int)v, y1 = Mathf.Min(y0 + 1, oldHeight - 1);
                for (var x = 0; x < newWidth; x++)
                {
                    var u = newWidth > 1 ? (float)x / (newWidth - 1) * (oldWidth - 1) : 0;
                    int x0 = (int)u, x1 = Mathf.Min(x0 + 1, oldWidth - 1);
                    var bottom = Color.Lerp(oldPixels[y0 * oldWidth + x0], oldPixels[y0 * oldWidth + x1], u - x0);
                    var top = Color.Lerp(oldPixels[y1 * oldWidth + x0], oldPixels[y1 * oldWidth + x1], u - x0);
                    newPixels[y * newWidth + x] = Color.Lerp(bottom, top, v - y0);
                }
            }
            texture.Resize(newWidth, newHeight);
            texture.SetPixels(newPixels);
            texture.Apply();
        }
    }
}
