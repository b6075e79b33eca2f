/*
 * Value struct holding a transform's local position, rotation and scale, with wasSet marking a
 * real snapshot apart from a default-constructed one.
 */
using UnityEngine;

namespace Elnetec {
	
	public struct RememberedTransform {
		
		public bool wasSet;
		
		public Vector3 localPosition;
		public Vector3 localScale;
		public Quaternion localRotation;

		public override string ToString () {
			if (wasSet) {
				return "RememberedTransform - localPosition: " + localPosition + " - localRotation: " + localRotation + " - localScale: " + localScale;
			} else {
				return "RememberedTransform - uninitialized"; 
			}
		}
	}
}
