// Stand-in for UnityEngine.AudioSource (Unity audio module): keeps its volume and pitch; plays no sound.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        float sourceVolume = 1f;
        float sourcePitch = 1f;

        public float volume
        {
            get { return sourceVolume; }
            set { sourceVolume = value < 0f ? 0f : (value > 1f ? 1f : value); }
        }

        public float pitch
        {
            get { return sourcePitch; }
            set { sourcePitch = value; }
        }

        /// <summary>
        /// Does nothing here, while Unity starts playing the clip.
        /// </summary>
        public void Play()
        {
        }

        public void Stop()
        {
        }

        internal override void CopyStandInStateFrom(Component source)
        {
            base.CopyStandInStateFrom(source);
            AudioSource other = source as AudioSource;
            if (other != null)
            {
                sourceVolume = other.sourceVolume;
                sourcePitch = other.sourcePitch;
            }
        }
    }
}
