/*
 * Seed-bag prop; Shake fires the "Shake" trigger on the child Animator cached in Awake.
 */
using UnityEngine;

namespace Elnetec
{
	public class PlantingSeedBag : RectTransformMonoBehaviour
	{
		private Animator animator;

		void Awake()
		{
			animator = GetComponentInChildren<Animator>();
		}

	    public void Shake()
	    {
	        animator.SetTrigger("Shake");
	    }
	}
}
