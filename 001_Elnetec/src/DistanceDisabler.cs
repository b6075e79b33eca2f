/*
 * Turns the children of each container on or off by their horizontal distance from
 * ReferenceTransform. One endless coroutine runs per container, visiting one child per step and
 * yielding every CheckPerFrame steps. A child stays active when it is the nearest seen so far,
 * lies within the square root of SquareDistance, wins a random roll, or is forced on in debug.
 * Setting Active to false pauses every loop.
 */
using UnityEngine;
using System.Collections;

namespace Elnetec
{

    public class DistanceDisabler : MonoBehaviour
    {
        public bool DebugEnableEverything;

        public Transform ReferenceTransform;
        public Transform[] Containers;
        public float SquareDistance = 1000f;
        public int CheckPerFrame = 1;
        public float ChanceToStayActive = 0.2f;
        public bool Active = true;

        IEnumerator DistanceDisablerCoroutine(Transform container)
        {
            int childIndex = 0;
            int perFrameIndex = 0;
            int closestIndex = 0;
            float closestSquareDistance = float.MaxValue;
            while (true)
            {
                while (!Active)
                {
                    yield return null;
                }
                // The counter is raised before the comparison. With CheckPerFrame 1 the loop
                // yields before every check, and with 3 it checks three children per frame.
                perFrameIndex++;

                if (perFrameIndex == CheckPerFrame)
                {
                    perFrameIndex = 0;
                    yield return null;
                }

                if (container.childCount == 0)
                {
                    continue;
                }

                if (childIndex >= container.childCount)
                {
                    childIndex = 0;
                }

                Transform child = container.GetChild(childIndex);

                Vector3 delta = (child.position - ReferenceTransform.position);
                // Only x and z count, so height differences are ignored. A SquareDistance of 1000
                // means about 31.6 units on the ground plane.
                float squareDistance = delta.x * delta.x + delta.z * delta.z;

                // closestSquareDistance is refreshed only when the closest child itself is
                // revisited, so the record follows that child as it moves. Another child takes
                // over only by being strictly nearer than the last recorded value.
                if (squareDistance < closestSquareDistance)
                {
                    closestIndex = childIndex;
                }
                if (childIndex == closestIndex)
                {
                    closestSquareDistance = squareDistance;
                }

                // Random.value is rolled on each visit, so a far child turns on with
                // ChanceToStayActive probability per check; 0.2 means about one visit in five.
                bool enable = DebugEnableEverything || (childIndex == closestIndex) || Random.value < ChanceToStayActive || squareDistance < SquareDistance;
                child.gameObject.SetActive(enable);

                childIndex++;
            }
        }

        void Start()
        {
            foreach (Transform container in Containers)
            {
                StartCoroutine(DistanceDisablerCoroutine(container));
            }
        }
    }
}
