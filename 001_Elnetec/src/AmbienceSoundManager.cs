/*
 * Keeps the last ambience passed in, so each PlayAmbience call first stops the previous loop's
 * Master Audio group and then starts the new one's.
 */
using UnityEngine;

namespace Elnetec
{
    /// <summary>
    /// Plays one ambience loop at a time.
    /// </summary>
    public class AmbienceSoundManager : MonoBehaviour
    {
        AmbienceSoundConfig currentAmbience;

        public void PlayAmbience(AmbienceSoundConfig ambience)
        {
            if (currentAmbience != null)
            {
                currentAmbience.Loop.StopPlayingSoundGroup();
            }
            currentAmbience = ambience;
            ambience.Loop.PlaySoundGroup();
        }
    }
}
