/*
 * On Start, picks one sprite at random from the variant entries whose Variant matches the
 * Manager's Variant under RoughlyEquals and puts it on this object's Image. A null chosen sprite
 * hides the Image.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Linq;

namespace Elnetec
{
    [System.Serializable]
    public class SpriteVariant
    {
        public string Variant;
        public Sprite Sprite;
    }

    public class AdjustImageVariant : MonoBehaviour
    {
        public bool SetNativeSize;
        public SpriteVariant[] Variants;

        public Minigame Manager;

        void Start()
        {
            var image = GetComponent<Image>();
            var variants = this.Variants.Where(v => v.Variant.RoughlyEquals(Manager.Variant)).ToArray();
            // With no matching entry, the Image keeps its existing sprite and enabled state.
            if (variants.Length > 0)
            {
                var variant = variants.RandomElement();
                image.sprite = variant.Sprite;
                if (image.sprite != null)
                {
                    image.enabled = true;
                    // Native sizing is applied only when the chosen sprite is non-null.
                    if (SetNativeSize)
                    {
                        image.SetNativeSize();
                    }
                }
                else
                {
                    image.enabled = false;
                }
            }
        }
    }
}
