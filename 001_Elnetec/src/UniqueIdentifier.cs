/*
 * Component holding a random GUID string generated when the field initializes.
 */
using UnityEngine;

namespace Elnetec {
	public class UniqueIdentifier : MonoBehaviour {

		public string Identifier = System.Guid.NewGuid().ToString ();
		
	}
}
