using UnityEngine;
using DarkTonic.MasterAudio;

namespace Elnetec
{
    /// <summary>
    /// One ambience: the Master Audio group of its loop.
    /// </summary>
    public class AmbienceSoundConfig : MonoBehaviour
    {
        [SoundGroup]
        public string Loop;
    }
}
