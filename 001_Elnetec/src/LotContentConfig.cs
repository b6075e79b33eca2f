/*
 * Describes one kind of lot content. Both the identifier and the saved-state key are the
 * GameObject's name. The content type is the nearest LotContentType found on this object or its
 * parents.
 */
using UnityEngine;

namespace Elnetec
{
    public class LotContentConfig : MonoBehaviour
    {
        public string Identifier { get { return name; } }
        public Sprite PreviewImage;

        public float ExtraWidth;
        public bool UnlockedByDefault;

        /// <summary>
        /// Looked up again on each read, not cached.
        /// </summary>
        public LotContentType Type { get { return GetComponentInParent<LotContentType>(); } }

        /// <summary>
        /// For example, a preview sprite 2.5 units wide with ExtraWidth 0.5 gives a width of 3.0.
        /// </summary>
        public float Width
        {
            get
            {
                return PreviewImage.bounds.size.x + ExtraWidth;
            }
        }

        public string GameStateKey
        {
            get { return name; }
        }
    }
}
