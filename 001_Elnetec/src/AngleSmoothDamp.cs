/*
 * Eases an angle toward a target on each Update call through Mathf.SmoothDampAngle, which carries
 * Velocity between calls and turns the shorter way around the circle.
 */
using UnityEngine;

namespace Elnetec {
	
	public class AngleSmoothDamp {
		
		public float Value;
		public float SmoothTime;
		public float Velocity;
		
		public AngleSmoothDamp (float startingValue, float smoothTime) {
			Value = startingValue;
			SmoothTime = smoothTime;
			Velocity = 0f;
		}
		
		public float Update (float targetValue) {
			Value = Mathf.SmoothDampAngle (Value, targetValue, ref Velocity, SmoothTime);
			return Value;
		}
		
		public override string ToString () {
			return "AngleSmoothDamp - SmoothTime = " + SmoothTime + " - Velocity = " + Velocity + " - Value = " + Value;
		}
	}
}
