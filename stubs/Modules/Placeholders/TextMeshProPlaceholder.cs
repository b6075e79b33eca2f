// Placeholder for the TMPro namespace (TextMeshPro): nothing of it is used; this type only lets `using TMPro;` compile.
namespace TMPro
{
    public static class TextMeshProPlaceholder
    {
    }
}
