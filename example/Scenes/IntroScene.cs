using UnityEngine;

namespace Elnetec.Example
{
    /// <summary>The town as the game opens it (Splash and ResetMonitor load it): Main with the intro offer of the full version.</summary>
    public static class IntroScene
    {
        public static void Build()
        {
            MainScene.Build();
            var limited = Object.FindObjectOfType<LimitedVersionManager>();
            limited.IntroManager = new GameObject("IntroManager").AddComponent<IntroManager>();
            limited.IntroManager.LimitedVersionManager = limited;
        }
    }
}
