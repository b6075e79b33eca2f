/*
 * Sun prop: Shine fires the "Shine" trigger and plays the assigned particles at once; Animating is
 * true while PlantingSunShine is under one full play.
 */
using UnityEngine;

namespace Elnetec
{
	public class PlantingSun : RectTransformMonoBehaviour
    {
        public RectTransformParticles Particles;

		private Animator animator;

		public bool Animating
		{
			get
			{
				var state = animator.GetCurrentAnimatorStateInfo(0);
				return state.IsName("PlantingSunShine") && state.normalizedTime < 1; 
			}
		}

		void Awake()
		{
			animator = GetComponentInChildren<Animator>();
		}

		public void Shine()
		{
		    animator.SetTrigger("Shine");
            Particles.Play();
		}
	}
}
