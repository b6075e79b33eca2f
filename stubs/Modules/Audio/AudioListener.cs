// Stand-in for UnityEngine.AudioListener (Unity audio module): the listener and its global volume.
namespace UnityEngine
{
    public sealed class AudioListener : Behaviour
    {
        static float listenerVolume = 1f;

        public static float volume
        {
            get { return listenerVolume; }
            set { listenerVolume = value; }
        }

        public static bool pause { get; set; }
    }
}
