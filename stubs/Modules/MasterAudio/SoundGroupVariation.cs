// Stand-in for DarkTonic.MasterAudio.SoundGroupVariation (Master Audio asset): the playing variation of a group and its AudioSource.
using UnityEngine;
using UnityEngine.StandIn;

namespace DarkTonic.MasterAudio
{
    public class SoundGroupVariation : MonoBehaviour
    {
        AudioSource audioSource;

        internal string GroupName { get; set; }

        public AudioSource VarAudio
        {
            get
            {
                if (audioSource == null)
                {
                    audioSource = GetComponent<AudioSource>();
                }
                return audioSource;
            }
        }

        public void AdjustVolume(float volumePercentage)
        {
            if (VarAudio != null)
            {
                VarAudio.volume = volumePercentage;
            }
        }

        public void Stop(bool stopEndDetection = false, bool skipLinked = false)
        {
            Engine.Print("sound: stop " + (GroupName ?? name));
            if (VarAudio != null)
            {
                VarAudio.Stop();
            }
        }
    }
}
