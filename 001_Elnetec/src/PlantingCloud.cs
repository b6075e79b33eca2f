/*
 * Rain plays every child particle system and fires the animator's "Rain" trigger; the Animator is
 * looked up once in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Elnetec
{
	public class PlantingCloud : RectTransformMonoBehaviour
	{
		//////////////////////////////////
		/// State
		
		private Animator animator;

		private void Awake()
		{
			this.animator = GetComponentInChildren<Animator>();
		}

		//////////////////////////////////
		/// Logic
		
		public void Rain()
		{
			foreach (var rectTransformParticles in GetComponentsInChildren<RectTransformParticles>())
			{
				rectTransformParticles.Play();
			}
			this.animator.SetTrigger("Rain");
		}
	}
}
