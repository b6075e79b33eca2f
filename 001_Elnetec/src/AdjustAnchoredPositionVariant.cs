/*
 * On Start, shifts this object's RectTransform anchored position by the offset of the first
 * variant entry whose Variant matches the Manager's Variant under RoughlyEquals. With no match the
 * position is left unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Elnetec
{
    [System.Serializable]
    public class AnchoredPositionVariant
    {
        public string Variant;
        public Vector2 AnchoredPosition;
    }

    public class AdjustAnchoredPositionVariant : MonoBehaviour
    {
        public AnchoredPositionVariant[] Variants;

        public Minigame Manager;

        void Start()
        {
            var rectTransform = GetComponent<RectTransform>();
            foreach (var variant in this.Variants)
            {
                if (variant.Variant.RoughlyEquals(Manager.Variant))
                {
                    // The offset is added, not assigned, so it moves the element relative to its
                    // position set in the editor.
                    rectTransform.anchoredPosition += variant.AnchoredPosition;
                    break;
                }
            }
        }
    }
}
