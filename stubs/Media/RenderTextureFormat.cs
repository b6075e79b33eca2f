// Stand-in for UnityEngine.RenderTextureFormat (Unity engine): pixel formats of a RenderTexture, Unity's values.
namespace UnityEngine
{
    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Default = 7,
    }
}
