/*
 * Flips an Image through Sprites, holding each for TimePerSprite and looping forever, until
 * StopAnimation halts the coroutine.
 */
using System.Collections;
using DarkTonic.MasterAudio;
using UnityEngine.UI;
using UnityEngine;

namespace Elnetec
{
	public class FireFightingAlarm : MonoBehaviour
	{
		public Sprite[] Sprites;
		public float TimePerSprite = 0.1f;
		public Image Image;

		private Coroutine animationCoroutine;

		private IEnumerator AnimationCoroutine()
		{
			while (true)
			{
				for (var spriteIndex = 0; spriteIndex < Sprites.Length; spriteIndex++)
				{
					Image.sprite = Sprites[spriteIndex];
					yield return new WaitForSeconds(TimePerSprite);
				}
			}
		}

		public void StartAnimation() => animationCoroutine = StartCoroutine(AnimationCoroutine());

		public void StopAnimation()
		{
			// Stopping before any start has no handle to stop, so it does nothing.
			if (animationCoroutine != null)
			{
				StopCoroutine(animationCoroutine);
			}
		}
	}
}
