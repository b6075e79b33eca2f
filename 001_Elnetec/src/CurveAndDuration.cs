/*
 * Serializable pairing of an animation curve with a duration, editable in the inspector.
 */
using UnityEngine;

namespace Elnetec {
	
	[System.Serializable]
	public class CurveAndDuration {
		
		public AnimationCurve Curve;
		public float Duration;
	}
}
