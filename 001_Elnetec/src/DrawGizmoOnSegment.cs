using UnityEngine;

namespace Elnetec
{
    public class DrawGizmoOnSegment : MonoBehaviour
    {

        /// <summary>
        /// When this object is selected, draws a unit cube around every child of each road tile
        /// whose name matches this object's name. Nothing is drawn outside a Map.
        /// </summary>
        void OnDrawGizmosSelected()
        {
            var map = GetComponentInParent<Map>();
            if (!map)
            {
                return;
            }

            Gizmos.color = new Color(1, 1, 1, 0.5f);

            foreach (var c in map.RoadTileContainer.GetChildren())
            {
                if (c.name != name)
                {
                    continue;
                }

                foreach (var t in c.GetChildren())
                {
                    Gizmos.DrawWireCube(t.transform.position, new Vector3(1, 1, 1));
                }
            }
        }
    }
}
