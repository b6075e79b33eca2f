/*
 * In the editor, while this object is selected, draws a half-transparent unit wire cube at every
 * child of each road tile whose name equals this object's name. The road tiles are found through
 * the nearest Map above this object.
 */
using UnityEngine;

namespace Elnetec
{
    public class DrawGizmoOnSegment : MonoBehaviour
    {

        void OnDrawGizmosSelected()
        {
            // Without a Map in the parents, nothing is drawn.
            var map = GetComponentInParent<Map>();
            if (!map)
            {
                return;
            }

            Gizmos.color = new Color(1, 1, 1, 0.5f);

            foreach (var roadTile in map.RoadTileContainer.GetChildren())
            {
                if (roadTile.name != name)
                {
                    continue;
                }

                foreach (var child in roadTile.GetChildren())
                {
                    Gizmos.DrawWireCube(child.transform.position, Vector3.one);
                }
            }
        }
    }
}
