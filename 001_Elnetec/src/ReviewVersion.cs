/*
 * When the inspector switch is set, marks the full version as unlocked in GameState at Start.
 */
using UnityEngine;

namespace Elnetec
{
    public class ReviewVersion : MonoBehaviour
    {
        public bool UnlockFullVersionAtStart;

        // Use this for initialization
        void Start()
        {
            if (UnlockFullVersionAtStart)
            {
                GameState.FullVersionWasUnlocked = true;
            }
        }
    }
}
