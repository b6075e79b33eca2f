/*
 * Each begin, drag and end event casts the pointer's ray onto the flat plane at height zero and
 * makes the hit point the NavMeshAgent's destination. Cancelling clears the path.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Elnetec
{
    /// <summary>
    /// Lets the player drive the vehicle: it drives towards the road point under the finger.
    /// </summary>
    public class PlayerVehicleControl : MonoBehaviour
    {
        public bool Controllable;

        VehicleAgent vehicleAgent;

        void Awake()
        {
            vehicleAgent = GetComponent<VehicleAgent>();
        }

        void DriveTowards(PointerEventData eventData)
        {
            // When not controllable, pointer events do nothing, but cancel still clears the path.
            if (!Controllable)
            {
                return;
            }
            var ray = Camera.main.ScreenPointToRay(eventData.position);
            float enter;
            // A ray parallel to the plane or pointing away from it misses, and the destination
            // stays as it was.
            if (new Plane(Vector3.up, Vector3.zero).Raycast(ray, out enter))
            {
                vehicleAgent.navMeshAgent.SetDestination(ray.GetPoint(enter));
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            DriveTowards(eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            DriveTowards(eventData);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            DriveTowards(eventData);
        }

        public void OnCancelDrag()
        {
            vehicleAgent.ResetPath();
        }
    }
}
