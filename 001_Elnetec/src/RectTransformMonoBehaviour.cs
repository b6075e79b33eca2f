/*
 * Component base that caches its own RectTransform on first use and exposes the anchored position,
 * the parent's RectTransform, and width and height setters that resize relative to the current
 * anchors.
 */
using UnityEngine;

namespace Elnetec {
	
	public class RectTransformMonoBehaviour : MonoBehaviour {
		
		private RectTransform _rectTransform;
		public RectTransform rectTransform {
			get {
				if (!_rectTransform) {
					_rectTransform = GetComponent<RectTransform> ();
				}
				return _rectTransform;
			}
		}

		public RectTransform parent {
			get {
				// Looked up again on every access rather than cached.
				return transform.parent.GetComponent<RectTransform> ();
			}
		}
		
		public Vector2 anchoredPosition {
			get {
				return rectTransform.anchoredPosition;
			} set {
				rectTransform.anchoredPosition = value;
			}
		}

		public void SetRectTransformWidth (float width) {
			rectTransform.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, width);
		}
		
		public void SetRectTransformHeight (float height) {
			rectTransform.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, height);
		}
	}
}
