/*
 * Holds references to a whole fruit and its piece RectTransforms.
 */
using UnityEngine;
using DG.Tweening;

namespace Elnetec
{
	public class BakingFruit : RectTransformMonoBehaviour
	{
		public RectTransform WholeFruit;
		public RectTransform[] FruitPieces;
	}
}
