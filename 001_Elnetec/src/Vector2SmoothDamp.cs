/*
 * Eases a 2D vector toward a target on each Update through Vector2.SmoothDamp, carrying Velocity
 * between calls, with no speed limit and the current frame's deltaTime.
 */
using UnityEngine;

namespace Elnetec {
	
	public class Vector2SmoothDamp {
		
		public Vector2 Value;
		public float SmoothTime;
		public Vector2 Velocity;
		
		public Vector2SmoothDamp (Vector2 startingValue, float smoothTime) {
			Value = startingValue;
			SmoothTime = smoothTime;
			Velocity = Vector2.zero;
		}

		public Vector2 Update (Vector2 targetValue) {
			Value = Vector2.SmoothDamp (Value, targetValue, ref Velocity, SmoothTime, Mathf.Infinity, Time.deltaTime);
			return Value;
		}

		public override string ToString () {
			return "Vector2SmoothDamp - SmoothTime = " + SmoothTime + " - Velocity = " + Velocity + " - Value = " + Value;
		}
	}
}
