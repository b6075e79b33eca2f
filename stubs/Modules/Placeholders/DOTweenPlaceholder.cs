// Placeholder for the DG.Tweening namespace (DOTween): nothing of it is used; this type only lets `using DG.Tweening;` compile.
namespace DG.Tweening
{
    public static class DOTweenPlaceholder
    {
    }
}
