// Stand-in for UnityEngine.WrapMode (Unity engine): how a curve or animation continues past its ends.
namespace UnityEngine
{
    public enum WrapMode
    {
        Loop = 2,
        PingPong = 4,
        ClampForever = 8,
    }
}
