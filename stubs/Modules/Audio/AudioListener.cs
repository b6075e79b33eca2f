// Stand-in for UnityEngine.AudioListener (Unity audio module): the listener.
namespace UnityEngine
{
    public sealed class AudioListener : Behaviour
    {
    }
}
