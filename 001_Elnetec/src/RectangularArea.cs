/*
 * Defines an axis-aligned rectangle on the XZ plane, centred on this object, with Width along X
 * and Height along Z. Start computes the bounds once, so later moves or size changes don't affect
 * the containment tests. The gizmo, however, is drawn from the live position and size.
 */
using UnityEngine;

namespace Elnetec {
	public class RectangularArea : MonoBehaviour {

		public bool AlwaysShowGizmo;

		[Header("Debug")]
		public float MinX;
		public float MaxX;
		public float MinZ;
		public float MaxZ;

		public float Width = 10;
		public float Height = 10;

		public Color GizmoColor = Color.red;
		
		private void CalculateMinMax () {

			MinX = transform.position.x - Width / 2;
			MaxX = MinX + Width;

			MinZ = transform.position.z - Height / 2;
			MaxZ = MinZ + Height;
		}
		
		void Start () {
			CalculateMinMax ();
		}
		
		public bool IsPositionInside (Vector3 position) {
			// Bounds are exclusive, so a point exactly on an edge counts as outside. For example,
			// centre x 0 and width 10 give MinX -5 and MaxX 5, so x = 5 is outside.
			return MinX < position.x && position.x < MaxX && MinZ < position.z && position.z < MaxZ;
		}

		public bool IsPositionInsideWithPadding (Vector3 position, float widthPadding, float heightPadding) {
			// Each padding widens both sides of its axis by that amount, and a negative value
			// shrinks the area.
			return MinX - widthPadding < position.x && position.x < MaxX + widthPadding && MinZ - heightPadding < position.z && position.z < MaxZ + heightPadding;
		}

		private void OnDrawGizmosSelected() {

			Gizmos.color = GizmoColor;

			Vector3 center = transform.position;
			// The outline is drawn at a fixed height of 10, whatever the object's own y.
			center.y = 10;
			
			Vector3 p1 = center + new Vector3(-Width/2, 0f, -Height/2);
	    	Vector3 p2 = center + new Vector3(-Width/2, 0f, Height/2);
	    	Vector3 p3 = center + new Vector3(Width/2, 0f, Height/2);
	    	Vector3 p4 = center + new Vector3(Width/2, 0f, -Height/2);
	    	
	    	Gizmos.DrawLine(p1, p2);
	    	Gizmos.DrawLine(p2, p3);
	    	Gizmos.DrawLine(p3, p4);
	    	Gizmos.DrawLine(p4, p1);
		}

		private void OnDrawGizmos () {
			
			if (AlwaysShowGizmo) {
				OnDrawGizmosSelected ();
			}
		}
	}
}
