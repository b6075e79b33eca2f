// Stand-in for DarkTonic.MasterAudio.SoundGroupAttribute (Master Audio asset): marks a string field as a sound group name.
using System;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SoundGroupAttribute : PropertyAttribute
    {
    }
}
