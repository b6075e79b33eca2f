/*
 * Holds two arrays of UI images, sorted into a primary group and a secondary group.
 */
using UnityEngine.UI;

namespace Elnetec
{
	public class ColorCell : RectTransformMonoBehaviour
	{
		public Image[] PrimaryColoredImages;
		public Image[] SecondaryColoredImages;
	}
}
