// Stand-in for UnityEngine.AudioSource (Unity audio module): keeps its settings and play state; plays no sound.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        float sourceVolume = 1f;
        float sourcePitch = 1f;
        AudioClip sourceClip;
        bool sourceLoop;
        bool sourceMute;
        bool sourcePlayOnAwake = true;
        float sourceSpatialBlend;
        bool playing;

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

        public AudioClip clip
        {
            get { return sourceClip; }
            set { sourceClip = value; }
        }

        public bool loop
        {
            get { return sourceLoop; }
            set { sourceLoop = value; }
        }

        public bool mute
        {
            get { return sourceMute; }
            set { sourceMute = value; }
        }

        public bool playOnAwake
        {
            get { return sourcePlayOnAwake; }
            set { sourcePlayOnAwake = value; }
        }

        public float spatialBlend
        {
            get { return sourceSpatialBlend; }
            set { sourceSpatialBlend = value; }
        }

        // Nothing is heard, so a started clip plays until stopped.
        public bool isPlaying
        {
            get { return playing; }
        }

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }

        public void Pause()
        {
            playing = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }

        private void OnEnable()
        {
            if (sourcePlayOnAwake && sourceClip != null)
            {
                playing = true;
            }
        }

        private void OnDisable()
        {
            playing = false;
        }

        internal override void CopyStandInStateFrom(Component source)
        {
            base.CopyStandInStateFrom(source);
            AudioSource other = source as AudioSource;
            if (other != null)
            {
                sourceVolume = other.sourceVolume;
                sourcePitch = other.sourcePitch;
                sourceClip = other.sourceClip;
                sourceLoop = other.sourceLoop;
                sourceMute = other.sourceMute;
                sourcePlayOnAwake = other.sourcePlayOnAwake;
                sourceSpatialBlend = other.sourceSpatialBlend;
            }
        }
    }
}
