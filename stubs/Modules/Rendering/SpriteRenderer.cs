// Stand-in for UnityEngine.SpriteRenderer (Unity engine): keeps sprite, color and flips; draws nothing.
using System;

namespace UnityEngine
{
    public sealed class SpriteRenderer : Renderer
    {
        Sprite rendererSprite;
        Color rendererColor = Color.white;
        bool flippedX;
        bool flippedY;

        public Sprite sprite
        {
            get { return rendererSprite; }
            set { rendererSprite = value; }
        }

        public Color color
        {
            get { return rendererColor; }
            set { rendererColor = value; }
        }

        public bool flipX
        {
            get { return flippedX; }
            set { flippedX = value; }
        }

        public bool flipY
        {
            get { return flippedY; }
            set { flippedY = value; }
        }

        // The sprite's local bounds through the transform, enclosed axis-aligned.
        internal override Bounds WorldBounds()
        {
            if (rendererSprite == null)
            {
                return base.WorldBounds();
            }
            Bounds local = rendererSprite.bounds;
            Vector3 c = local.center;
            Vector3 s = local.size;
            float[] lo = { float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity };
            float[] hi = { float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity };
            for (int i = 0; i < 8; i++)
            {
                Vector3 p = transform.TransformPoint(new Vector3(
                    c.x + ((i & 1) == 0 ? -0.5f : 0.5f) * s.x,
                    c.y + ((i & 2) == 0 ? -0.5f : 0.5f) * s.y,
                    c.z + ((i & 4) == 0 ? -0.5f : 0.5f) * s.z));
                float[] v = { p.x, p.y, p.z };
                for (int k = 0; k < 3; k++)
                {
                    lo[k] = Math.Min(lo[k], v[k]);
                    hi[k] = Math.Max(hi[k], v[k]);
                }
            }
            return new Bounds(
                new Vector3((lo[0] + hi[0]) / 2f, (lo[1] + hi[1]) / 2f, (lo[2] + hi[2]) / 2f),
                new Vector3(hi[0] - lo[0], hi[1] - lo[1], hi[2] - lo[2]));
        }

        internal override void CopyStandInStateFrom(Component source)
        {
            base.CopyStandInStateFrom(source);
            SpriteRenderer other = source as SpriteRenderer;
            if (other != null)
            {
                rendererSprite = other.rendererSprite;
                rendererColor = other.rendererColor;
                flippedX = other.flippedX;
                flippedY = other.flippedY;
            }
        }
    }
}
