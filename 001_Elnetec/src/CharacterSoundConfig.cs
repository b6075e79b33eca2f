/*
 * Holds one sound group name per character mood or gesture, each picked in the inspector from
 * MasterAudio's sound groups through the SoundGroup attribute. The component only stores these
 * strings and plays nothing itself.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

namespace Elnetec
{
    public class CharacterSoundConfig : MonoBehaviour
    {
        [SoundGroup]
        public string Denying;

        [SoundGroup]
        public string Disappointed;

        [SoundGroup]
        public string Giggle;

        [SoundGroup]
        public string Hello;

        [SoundGroup]
        public string Idle;

        [SoundGroup]
        public string Laughter;

        [SoundGroup]
        public string Peekaboo;

        [SoundGroup]
        public string Satisfied;

        [SoundGroup]
        public string Thoughtful;

        [SoundGroup]
        public string Wohoo;
    }
}
