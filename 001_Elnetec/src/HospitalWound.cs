/*
 * Holds per-wound data: clean and dirty images, plaster angle and scale, and particle effects.
 */
using UnityEngine.UI;

namespace Elnetec {
    public class HospitalWound : RectTransformMonoBehaviour {
        public Image Clean;
        public Image Dirty;
        public float PlasterAngle = 0f;
        public float PlasterScale;
        public RectTransformParticles DirtyParticles;
        public RectTransformParticles CleanParticles;
    }
}
