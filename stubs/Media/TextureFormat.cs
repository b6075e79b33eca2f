// Stand-in for UnityEngine.TextureFormat (Unity engine): pixel formats of a Texture2D, Unity's values.
namespace UnityEngine
{
    public enum TextureFormat
    {
        RGBA32 = 4
    }
}
