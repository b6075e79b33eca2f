/*
 * Holds a road-building bottle's lid, liquid mask, particles, truck color and on/offscreen
 * positions; IsEmpty and OnscreenPosition are hidden from the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Elnetec
{
    public class RoadBuildingBottle : RectTransformMonoBehaviour
    {
        public RectTransform Lid;
        public RectTransform LiquidMask;
        public RectTransformParticles Particles;
        public Color ColorInTruck;
        [HideInInspector]
        public bool IsEmpty;
        [HideInInspector]
        public Vector2 OnscreenPosition;
        public Vector2 OffscreenPosition;
    }
}
