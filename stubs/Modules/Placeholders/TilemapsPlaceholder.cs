// Placeholder for the UnityEngine.Tilemaps namespace (Unity Tilemap module): nothing of it is used; this type only lets `using UnityEngine.Tilemaps;` compile.
namespace UnityEngine.Tilemaps
{
    public static class TilemapsPlaceholder
    {
    }
}
