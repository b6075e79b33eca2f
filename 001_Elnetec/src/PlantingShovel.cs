/*
 * Shovel prop that fires dig or cover triggers on its child Animator and plays child particles 0.2
 * seconds later; Animating reports whether either clip is mid-play on layer 0.
 */
using UnityEngine;

namespace Elnetec
{
	public class PlantingShovel : RectTransformMonoBehaviour
	{
		private Animator animator;

		public bool Animating
		{
			get
			{
				var state = animator.GetCurrentAnimatorStateInfo(0);
				return (state.IsName("ShovelDig") || state.IsName("ShovelCover")) && state.normalizedTime < 1; 
			}
		}

		void Awake()
		{
			animator = GetComponentInChildren<Animator>();
		}

		public void Dig()
		{
            // The particles component is looked up at each call, not cached.
            this.CallAfterDelay(0.2f, () => GetComponentInChildren<RectTransformParticles>().Play());
		    animator.SetTrigger("Dig");
		}

        public void Cover()
        {
            this.CallAfterDelay(0.2f, () => GetComponentInChildren<RectTransformParticles>().Play());
            animator.SetTrigger("Cover");
        }
    }
}
