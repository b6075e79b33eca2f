/*
 * Eases a 3D vector toward a target on each Update through Vector3.SmoothDamp, carrying Velocity
 * between calls.
 */
using UnityEngine;

namespace Elnetec {
	
	public class Vector3SmoothDamp {
		
		public Vector3 Value;
		public float SmoothTime;
		public Vector3 Velocity;
		
		public Vector3SmoothDamp (Vector3 startingValue, float smoothTime) {
			Value = startingValue;
			SmoothTime = smoothTime;
			Velocity = Vector3.zero;
		}

		public Vector3 Update (Vector3 targetValue) {
			Value = Vector3.SmoothDamp (Value, targetValue, ref Velocity, SmoothTime);
			return Value;
		}

		public Vector3 Update (Vector2 targetValue) {
			// The current z is used as the target's z, so only x and y are given a new goal.
			return Update (new Vector3 (targetValue.x, targetValue.y, Value.z));
		}

		public override string ToString () {
			return "Vector3SmoothDamp - SmoothTime = " + SmoothTime + " - Velocity = " + Velocity + " - Value = " + Value;
		}
	}
}
