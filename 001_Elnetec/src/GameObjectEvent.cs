/*
 * Serializable UnityEvent with a GameObject argument, so it can be wired in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Elnetec {
	
	[System.Serializable]
	public class GameObjectEvent : UnityEvent<GameObject> {
		
	}
}
