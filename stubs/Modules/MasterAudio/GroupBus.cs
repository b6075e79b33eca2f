// Stand-in for DarkTonic.MasterAudio.GroupBus (Master Audio asset): a bus and its volume.
namespace DarkTonic.MasterAudio
{
    public class GroupBus
    {
        public float volume = 1f;
    }
}
