/*
 * Integrates a value over time: each step adds Acceleration times the time step to Speed and
 * clamps it, then adds Speed times the step to Value and clamps that. Callers can step it by hand,
 * or run one of the endless coroutine forms, which step it once per frame.
 */
using System.Collections;
using UnityEngine;

namespace Elnetec {
	
	public class AcceleratingValue {
		
		public float Value;
		public float Speed;
		public float Acceleration;

		public float MinSpeed = float.MinValue;
		public float MinValue = float.MinValue;
		
		public float MaxSpeed = float.MaxValue;
		public float MaxValue = float.MaxValue;
		
		public AcceleratingValue (float startValue = 0f, float startSpeed = 0f, float startAcceleration = 0f) {
			
			Value = startValue;
			Speed = startSpeed;
			Acceleration = startAcceleration;
		}
		
		public void Update () {
			Update (Time.deltaTime);
		}
		
		public void Update (float deltaTime) {
			
			// Speed changes before Value, so a new acceleration already moves Value this step. For
			// example, speed 0, acceleration 10 and a step of 0.1 give speed 1, and Value then
			// grows by 0.1.
			Speed = Mathf.Clamp (Speed + Acceleration * deltaTime, MinSpeed, MaxSpeed);
			Value = Mathf.Clamp (Value + Speed * deltaTime, MinValue, MaxValue);
		}
		
		public override string ToString () {
			return "AcceratingValue[Value: " + Value + ", Speed: " + Speed + ", Acceleration: " + Acceleration + "]";
		}
		
		public IEnumerator Coroutine () {
			
			while (true) {
				yield return null;
				
				Update ();
			}
		}
		
		public IEnumerator Coroutine (System.Action callback) {
			
			while (true) {
				yield return null;
			
				Update ();
				
				if (callback != null) {
					callback ();
				}
			}
		}
	}
}
