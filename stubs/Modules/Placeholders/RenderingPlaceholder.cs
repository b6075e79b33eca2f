// Placeholder for the UnityEngine.Rendering namespace (Unity rendering module): nothing of it is used; this type only lets `using UnityEngine.Rendering;` compile.
namespace UnityEngine.Rendering
{
    public static class RenderingPlaceholder
    {
    }
}
