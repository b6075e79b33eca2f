using UnityEngine;

namespace Elnetec
{
    /// <summary>
    /// One fire. Each water particle that hits its rect takes DecreasePerParticle off Percentage,
    /// and Visual shrinks with it; at 0 the fire is out.
    /// </summary>
    public class FireFightingFire : RectTransformMonoBehaviour
    {
        public float DecreasePerParticle = 0.01f;
        [Tooltip("Scaled by Percentage; this transform when not set")]
        public Transform Visual;

        float percentage = 1f;
        Vector3 visualScale;

        public float Percentage
        {
            get
            {
                return percentage;
            }
        }

        public bool IsDone
        {
            get
            {
                return percentage <= 0f;
            }
        }

        void Awake()
        {
            if (Visual == null)
            {
                Visual = transform;
            }
            visualScale = Visual.localScale;
        }

        public bool IsWorldPositionInside(Vector3 worldPosition)
        {
            return rectTransform.rect.Contains(rectTransform.InverseTransformPoint(worldPosition));
        }

        public void Decrease()
        {
            percentage = Mathf.Max(0f, percentage - DecreasePerParticle);
            Visual.localScale = visualScale * percentage;
        }
    }
}
