// Stand-in for DarkTonic.MasterAudio.MasterAudio (Master Audio asset): plays nothing and prints "sound: <group>" for each play and "sound: stop <group>" for each stop.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio : MonoBehaviour
    {
        static readonly Dictionary<string, SoundGroupVariation> variations = new Dictionary<string, SoundGroupVariation>();
        static readonly Dictionary<string, GroupBus> buses = new Dictionary<string, GroupBus>();

        public static bool PlaySoundAndForget(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null)
        {
            // Here delaySoundTime and variationName are ignored and the sound starts at once,
            // while Master Audio waits out the delay and can pick the named variation.
            return Play(sType, volumePercentage, pitch, null, null) != null;
        }

        public static PlaySoundResult PlaySound(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null)
        {
            return Play(sType, volumePercentage, pitch, null, null);
        }

        public static PlaySoundResult PlaySound3DAtTransform(string sType, Transform sourceTrans, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null)
        {
            return Play(sType, volumePercentage, pitch, sourceTrans, null);
        }

        public static bool PlaySound3DAtVector3AndForget(string sType, Vector3 sourcePosition, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null)
        {
            return Play(sType, volumePercentage, pitch, null, sourcePosition) != null;
        }

        public static void StopAllOfSound(string sType)
        {
            Stop(sType);
        }

        public static void FadeOutAllOfSound(string sType, float fadeTime)
        {
            // Stops at once and ignores fadeTime, while Master Audio fades the volume down over
            // that time.
            Stop(sType);
        }

        // Buses are made on first request, each at full volume.
        public static GroupBus GrabBusByName(string busName)
        {
            if (string.IsNullOrEmpty(busName))
            {
                return null;
            }
            GroupBus bus;
            if (!buses.TryGetValue(busName, out bus))
            {
                bus = new GroupBus();
                buses[busName] = bus;
            }
            return bus;
        }

        internal static void ResetStandIn()
        {
            variations.Clear();
            buses.Clear();
        }

        // A group has one variation: a GameObject named after the group, with an AudioSource, made on first play.
        static PlaySoundResult Play(string group, float volumePercentage, float? pitch, Transform at, Vector3? position)
        {
            if (string.IsNullOrEmpty(group))
            {
                return null;
            }
            Engine.Print("sound: " + group);
            SoundGroupVariation variation;
            // Any group name gets a variation made on demand, so a group not set up in the scene
            // still plays here, unlike Master Audio.
            if (!variations.TryGetValue(group, out variation) || variation == null)
            {
                GameObject go = new GameObject(group);
                go.AddComponent<AudioSource>();
                variation = go.AddComponent<SoundGroupVariation>();
                variation.GroupName = group;
                variations[group] = variation;
            }
            if (at != null)
            {
                variation.transform.position = at.position;
            }
            else if (position.HasValue)
            {
                variation.transform.position = position.Value;
            }
            AudioSource source = variation.VarAudio;
            source.volume = volumePercentage;
            if (pitch.HasValue)
            {
                source.pitch = pitch.Value;
            }
            source.Play();
            PlaySoundResult result = new PlaySoundResult();
            result.ActingVariation = variation;
            return result;
        }

        static void Stop(string group)
        {
            if (string.IsNullOrEmpty(group))
            {
                return;
            }
            Engine.Print("sound: stop " + group);
            SoundGroupVariation variation;
            if (variations.TryGetValue(group, out variation) && variation != null)
            {
                variation.VarAudio.Stop();
            }
        }
    }
}
