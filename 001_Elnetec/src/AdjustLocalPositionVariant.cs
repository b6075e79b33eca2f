/*
 * On Start, adds the LocalPosition offset of the first variant entry whose Variant matches the
 * Manager's Variant under RoughlyEquals to this transform's local position. With no match, nothing
 * moves.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Elnetec
{
    [System.Serializable]
    public class LocalPositionVariant
    {
        public string Variant;
        public Vector3 LocalPosition;
    }

    public class AdjustLocalPositionVariant : MonoBehaviour
    {
        public LocalPositionVariant[] Variants;

        public Minigame Manager;

        void Start()
        {
            foreach (var variant in this.Variants)
            {
                if (variant.Variant.RoughlyEquals(Manager.Variant))
                {
                    this.transform.localPosition += variant.LocalPosition;
                    // Stopping here keeps a second matching entry from adding its offset on top.
                    break;
                }
            }
        }
    }
}
