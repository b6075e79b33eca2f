/*
 * Holds a rubber stamp's print prefab and its idle and dragged visuals.
 */
using UnityEngine;

namespace Elnetec
{
	public class MailSortingRubberStamp : MonoBehaviour
	{
		public GameObject PrintPrefab;
		public GameObject Idle;
		public GameObject Drag;
	}
}
