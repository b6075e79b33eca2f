// Placeholder for the UnityEngine.Analytics namespace (Unity Analytics): nothing of it is used; this type only lets `using UnityEngine.Analytics;` compile.
namespace UnityEngine.Analytics
{
    public static class AnalyticsPlaceholder
    {
    }
}
