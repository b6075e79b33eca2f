// Stand-in for UnityEngine.Input (Unity engine): only the multi-touch switch; pointer input comes through StandIn.Pointer.
namespace UnityEngine
{
    public class Input
    {
        public static bool multiTouchEnabled { get; set; } = true;

        internal static void ResetStandIn()
        {
            multiTouchEnabled = true;
        }
    }
}
