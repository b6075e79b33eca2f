/*
 * Pairs a mailbox with a type number and a target RectTransform.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

namespace Elnetec
{
	public class MailSortingMailbox : MonoBehaviour
	{
		public int Type;
		public RectTransform Target;
	}
}
