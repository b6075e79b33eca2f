// Stand-in for UnityEngine.Sprite (Unity engine): a rectangle of a texture with a pivot and pixels-per-unit.
namespace UnityEngine
{
    /// <summary>
    /// Create ignores extrude and border, which Unity uses for the sprite mesh and keeps for the
    /// sprite's border property, and packed is always false, where Unity reports true for a sprite
    /// packed into an atlas.
    /// </summary>
    public sealed class Sprite : Object
    {
        Texture2D spriteTexture;
        Rect spriteRect;
        Vector2 normalizedPivot;
        float spritePixelsPerUnit;

        Sprite()
        {
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return Create(texture, rect, pivot, pixelsPerUnit, 0u, Vector4.zero);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, Vector4 border)
        {
            if (texture == null)
            {
                Debug.LogError("Sprite.Create: texture is null");
                return null;
            }
            if (rect.x < 0f || rect.y < 0f || rect.xMax > texture.width || rect.yMax > texture.height || rect.width <= 0f || rect.height <= 0f)
            {
                Debug.LogError("Could not create sprite (" + rect.x + ", " + rect.y + ", " + rect.width + ", " + rect.height + ") from a " + texture.width + "x" + texture.height + " texture.");
                return null;
            }
            if (pixelsPerUnit <= 0f)
            {
                Debug.LogError("Sprite.Create: pixelsPerUnit must be positive");
                return null;
            }
            Sprite sprite = new Sprite();
            sprite.spriteTexture = texture;
            sprite.spriteRect = rect;
            sprite.normalizedPivot = pivot;
            sprite.spritePixelsPerUnit = pixelsPerUnit;
            return sprite;
        }

        public Texture2D texture { get { return spriteTexture; } }
        public Rect rect { get { return spriteRect; } }
        public float pixelsPerUnit { get { return spritePixelsPerUnit; } }
        public bool packed { get { return false; } }

        // Local bounds in world units: rect size over pixelsPerUnit, placed so the pivot is at the origin.
        public Bounds bounds
        {
            get
            {
                float w = spriteRect.width / spritePixelsPerUnit;
                float h = spriteRect.height / spritePixelsPerUnit;
                Vector3 center = new Vector3((0.5f - normalizedPivot.x) * w, (0.5f - normalizedPivot.y) * h, 0f);
                return new Bounds(center, new Vector3(w, h, 0.2f));
            }
        }
    }
}
