// Stand-in for DarkTonic.MasterAudio.PlaySoundResult (Master Audio asset): what a play call started.
namespace DarkTonic.MasterAudio
{
    public class PlaySoundResult
    {
        public bool SoundPlayed { get; set; }
        public SoundGroupVariation ActingVariation { get; set; }
    }
}
