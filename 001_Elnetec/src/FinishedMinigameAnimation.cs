/*
 * Builds NoOfObjToCreate instances of a prefab under this object, tinting them by cycling through
 * colors. Each time the object is enabled, it starts their animations one after another, pausing
 * WaitInSecBetweenObjects between them.
 */
using System.Collections;
using UnityEngine;

namespace Elnetec
{
	public class FinishedMinigameAnimation : MonoBehaviour
	{

		public GameObject ObjPrefab;
		public int NoOfObjToCreate = 10;
		public float WaitInSecBetweenObjects = 1;
		public Color[]  colors;
		public int sorting = 1;

		private SpriteRenderer spriteRenderer;
		private GameObject[] stars;
		private ParticleSystem particles;


		private void Awake()
		{

			// An empty colors array would make the modulo below divide by zero, so Awake stops
			// before creating anything.
			if (colors.Length == 0)
			{
				Debug.LogError("Missing colors for particle effect, aborting");
				return;

			}

			particles = gameObject.GetComponent<ParticleSystem>();
			stars = new GameObject[NoOfObjToCreate];
			
			for(int i = 0; i < NoOfObjToCreate; i++)
			{
				stars[i] = Instantiate(ObjPrefab);
				stars[i].transform.SetParent(gameObject.transform, false);
				// Colors repeat in order. With 10 objects and 3 colors, indices run 0,1,2,0,1,2,…
				// and the tenth object gets color 0.
				stars[i].GetComponent<SpriteRenderer>().color = colors[i % colors.Length];
			}
		}

		private void OnEnable()
		{

			StartCoroutine(CreateObjects());
		}

		private void OnDisable()
		{
			particles.Stop();
		}

		private IEnumerator CreateObjects()
		{
			for(int i = 0; i < NoOfObjToCreate; i++)
			{
				// Post-increment gives each star a higher sorting order than the one before. The
				// counter is never reset, so it keeps climbing across enables.
				stars[i].GetComponent<SpriteRenderer>().sortingOrder = sorting++;
				stars[i].SetActive(true);
				stars[i].GetComponent<Animator>().enabled=true;
				// Layer -1 and normalized time 0 restart the animation from its beginning each
				// time.
				stars[i].GetComponent<Animator>().Play("FinishedMinigameAnim", -1, 0f); 
				yield return new WaitForSeconds(WaitInSecBetweenObjects);
			}
		}
	}
}
