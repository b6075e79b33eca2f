// Stand-in for UnityEngine.MeshRenderer (Unity engine): a renderer for meshes; draws nothing.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
