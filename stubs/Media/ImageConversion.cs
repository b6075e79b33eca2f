// Stand-in for UnityEngine.ImageConversion (Unity engine): PNG encode/decode of Texture2D, done with BigGustave.
using System;
using System.IO;
using BigGustave;

namespace UnityEngine
{
    public static class ImageConversion
    {
        // PNG rows run top-down, texture rows bottom-up: row 0 of the texture is the PNG's last row.
        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            if (tex == null)
            {
                throw new ArgumentNullException("tex");
            }
            int w = tex.width;
            int h = tex.height;
            Color32[] colors = tex.GetPixels32();
            PngBuilder builder = PngBuilder.Create(w, h, true);
            for (int y = 0; y < h; y++)
            {
                int pngRow = h - 1 - y;
                for (int x = 0; x < w; x++)
                {
                    Color32 c = colors[y * w + x];
                    builder.SetPixel(new Pixel(c.r, c.g, c.b, c.a, false), x, pngRow);
                }
            }
            using (MemoryStream stream = new MemoryStream())
            {
                builder.Save(stream);
                return stream.ToArray();
            }
        }

        // Only PNG data decodes (JPG is not supported by the stand-in); on failure the texture is left as it was.
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            if (tex == null)
            {
                throw new ArgumentNullException("tex");
            }
            if (data == null || data.Length == 0)
            {
                return false;
            }
            Png png;
            try
            {
                png = Png.Open(data);
            }
            catch (Exception)
            {
                return false;
            }
            int w = png.Width;
            int h = png.Height;
            if (w <= 0 || h <= 0)
            {
                return false;
            }
            Color[] colors = new Color[w * h];
            try
            {
                for (int y = 0; y < h; y++)
                {
                    int pngRow = h - 1 - y;
                    for (int x = 0; x < w; x++)
                    {
                        Pixel p = png.GetPixel(x, pngRow);
                        colors[y * w + x] = new Color32(p.R, p.G, p.B, p.A);
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            tex.ReplaceContents(w, h, colors);
            return true;
        }
    }
}
