/*
 * Wraps a coroutine hosted on a given MonoBehaviour. Start asks the factory for a fresh enumerator
 * on each call and keeps the returned handle, and Stop uses that handle to end the most recently
 * started run.
 */
using System.Collections;
using UnityEngine;

namespace Elnetec {
	
	public class ManagedCoroutine {

		private MonoBehaviour runningBehaviour;
		private System.Func <IEnumerator> enumeratorFactory;
		private Coroutine coroutine;

		public ManagedCoroutine (MonoBehaviour runningBehaviour, System.Func <IEnumerator> enumeratorFactory) {
			this.runningBehaviour = runningBehaviour;
			this.enumeratorFactory = enumeratorFactory;
		}
		
		public void Start () {
			coroutine = runningBehaviour.StartCoroutine (enumeratorFactory());
		}
		
		public void Stop () {
			if (coroutine != null) {
				runningBehaviour.StopCoroutine (coroutine);
			}
		}
	}
}
