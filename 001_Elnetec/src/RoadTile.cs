using UnityEngine;

namespace Elnetec
{
    /// <summary>
    /// A piece of road. It shows the visual of its state; a tile with crossings gets
    /// UnlockedWithCrossing once its segment unlocks.
    /// </summary>
    public class RoadTile : MonoBehaviour
    {
        public enum State
        {
            Locked,
            Unlocked,
            UnlockedWithCrossing,
        }

        public GameObject LockedVisual;
        public GameObject UnlockedVisual;
        public GameObject CrossingVisual;

        public State CurrentState;

        public Crossing[] Crossings
        {
            get { return GetComponentsInChildren<Crossing>(true); }
        }

        public void SetUnlocked(bool unlocked)
        {
            CurrentState = !unlocked ? State.Locked : Crossings.Length > 0 ? State.UnlockedWithCrossing : State.Unlocked;
            SetActive(LockedVisual, CurrentState == State.Locked);
            SetActive(UnlockedVisual, CurrentState != State.Locked);
            SetActive(CrossingVisual, CurrentState == State.UnlockedWithCrossing);
        }

        static void SetActive(GameObject visual, bool active)
        {
            if (visual)
            {
                visual.SetActive(active);
            }
        }
    }
}
