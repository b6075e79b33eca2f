/*
 * Holds references to two nail objects: a full nail and its head.
 */
using UnityEngine;

namespace Elnetec
{
	public class RoomFixingNail : RectTransformMonoBehaviour
	{
		public GameObject NailFull;
		public GameObject NailHead;
	}
}
