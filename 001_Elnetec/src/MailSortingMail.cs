/*
 * Holds a mail item's type number and references to its image and stamp container.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

 namespace Elnetec
{
	public class MailSortingMail : RectTransformMonoBehaviour
	{
		public int Type;

		public RectTransform ImageRectTransform;
		public RectTransform StampContainer;
	}
}
