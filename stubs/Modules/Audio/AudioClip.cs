// Stand-in for UnityEngine.AudioClip (Unity audio module): a named clip asset without samples.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private AudioClip()
        {
        }
    }
}
