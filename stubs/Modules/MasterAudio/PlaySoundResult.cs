// Stand-in for DarkTonic.MasterAudio.PlaySoundResult (Master Audio asset): what a play call started.
namespace DarkTonic.MasterAudio
{
    public class PlaySoundResult
    {
        public SoundGroupVariation ActingVariation { get; set; }
    }
}
