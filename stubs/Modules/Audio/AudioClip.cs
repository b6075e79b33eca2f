// Stand-in for UnityEngine.AudioClip (Unity audio module): a named clip asset without samples.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        int clipSamples;
        int clipChannels = 1;
        int clipFrequency = 44100;

        private AudioClip()
        {
        }

        public int samples
        {
            get { return clipSamples; }
        }

        public int channels
        {
            get { return clipChannels; }
        }

        public int frequency
        {
            get { return clipFrequency; }
        }

        public float length
        {
            get { return clipFrequency > 0 ? (float)clipSamples / clipFrequency : 0f; }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.clipSamples = lengthSamples;
            clip.clipChannels = channels;
            clip.clipFrequency = frequency;
            return clip;
        }
    }
}
