// Stand-in for DarkTonic.MasterAudio.GroupBus (Master Audio asset): a named bus with its volume.
namespace DarkTonic.MasterAudio
{
    public class GroupBus
    {
        public string busName;
        public float volume = 1f;
    }
}
