// Stand-in for UnityEngine.Texture2D (Unity engine): a texture holding real pixels (row 0 at the bottom).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Whatever format and mip flag are passed, the texture keeps one level of 8-bit RGBA colours,
    /// so values read back are clamped to 0..1 and rounded to steps of 1/255 (0.5 becomes 127.5,
    /// rounded to 128, so 128/255), while Unity keeps the precision of float formats and builds a
    /// mip chain when asked.
    /// </summary>
    public sealed class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height)
            : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            Allocate(width, height);
        }

        void Allocate(int w, int h)
        {
            if (w <= 0 || h <= 0)
            {
                throw new ArgumentException("Failed to create texture because of invalid parameters (" + w + "x" + h + ").");
            }
            texWidth = w;
            texHeight = h;
            pixels = new Color[w * h];
            Color empty = Store(Color.clear);
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = empty;
            }
        }

        // What the texture keeps of a colour: four 8-bit channels, clamped and quantized.
        Color Store(Color c)
        {
            return new Color(Quantize(c.r, 255f), Quantize(c.g, 255f), Quantize(c.b, 255f), Quantize(c.a, 255f));
        }

        static float Quantize(float v, float steps)
        {
            return (float)Math.Round(Mathf.Clamp01(v) * steps, MidpointRounding.AwayFromZero) / steps;
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= texWidth || y >= texHeight)
            {
                return;
            }
            pixels[y * texWidth + x] = Store(color);
        }

        public Color[] GetPixels()
        {
            return (Color[])pixels.Clone();
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            CheckBlock(x, y, blockWidth, blockHeight);
            Color[] block = new Color[blockWidth * blockHeight];
            for (int row = 0; row < blockHeight; row++)
            {
                System.Array.Copy(pixels, (y + row) * texWidth + x, block, row * blockWidth, blockWidth);
            }
            return block;
        }

        public void SetPixels(Color[] colors)
        {
            SetPixels(0, 0, texWidth, texHeight, colors);
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            CheckBlock(x, y, blockWidth, blockHeight);
            if (colors == null || colors.Length < blockWidth * blockHeight)
            {
                throw new ArgumentException("Array size must be at least width*height");
            }
            for (int row = 0; row < blockHeight; row++)
            {
                for (int col = 0; col < blockWidth; col++)
                {
                    pixels[(y + row) * texWidth + x + col] = Store(colors[row * blockWidth + col]);
                }
            }
        }

        public Color32[] GetPixels32()
        {
            Color32[] result = new Color32[pixels.Length];
            for (int i = 0; i < pixels.Length; i++)
            {
                result[i] = pixels[i];
            }
            return result;
        }

        void CheckBlock(int x, int y, int blockWidth, int blockHeight)
        {
            if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > texWidth || y + blockHeight > texHeight)
            {
                throw new ArgumentException("Texture rectangle is out of bounds (" + x + " + " + blockWidth + " > " + texWidth + " or " + y + " + " + blockHeight + " > " + texHeight + ")");
            }
        }

        // Pixels are held in memory already; uploading to a GPU has nothing to do here.
        public void Apply()
        {
        }

        // Unity re-allocates on resize and leaves the contents undefined; here they become transparent.
        public bool Resize(int width, int height)
        {
            Allocate(width, height);
            return true;
        }

        internal void ReplaceContents(int w, int h, Color[] colors)
        {
            Allocate(w, h);
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = Store(colors[i]);
            }
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            ReadPixels(source, destX, destY, true);
        }

        // The stand-in renderer draws nothing, so a render texture holds no pixels: the covered region
        // reads back as transparent.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            int sx = (int)Math.Floor(source.x);
            int sy = (int)Math.Floor(source.y);
            int sw = (int)Math.Round(source.width);
            int sh = (int)Math.Round(source.height);
            RenderTexture rt = RenderTexture.active;
            int x0 = sx, y0 = sy, x1 = sx + sw, y1 = sy + sh;
            // With no active render texture nothing clips the source rectangle, where Unity would
            // read from the screen; only this texture's own bounds limit which pixels are cleared.
            if (rt != null)
            {
                x0 = Math.Max(x0, 0);
                y0 = Math.Max(y0, 0);
                x1 = Math.Min(x1, rt.width);
                y1 = Math.Min(y1, rt.height);
            }
            Color empty = Store(Color.clear);
            for (int y = y0; y < y1; y++)
            {
                int ty = destY + (y - sy);
                if (ty < 0 || ty >= texHeight)
                {
                    continue;
                }
                for (int x = x0; x < x1; x++)
                {
                    int tx = destX + (x - sx);
                    if (tx >= 0 && tx < texWidth)
                    {
                        pixels[ty * texWidth + tx] = empty;
                    }
                }
            }
        }
    }
}
