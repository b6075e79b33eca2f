/*
 * Eases a float toward a target on each Update call through Mathf.SmoothDamp, keeping Velocity
 * between calls so the motion continues smoothly across frames.
 */
using UnityEngine;

namespace Elnetec {
	
	public class FloatSmoothDamp {
		
		public float Value;
		public float SmoothTime;
		public float Velocity;
		
		public FloatSmoothDamp (float startingValue, float smoothTime) {
			Value = startingValue;
			SmoothTime = smoothTime;
			Velocity = 0f;
		}
		
		public float Update (float targetValue) {
			Value = Mathf.SmoothDamp (Value, targetValue, ref Velocity, SmoothTime);
			return Value;
		}
		
		public override string ToString () {
			return "FloatSmoothDamp - SmoothTime = " + SmoothTime + " - Velocity = " + Velocity + " - Value = " + Value;
		}
	}
}
