using UnityEngine;

namespace Elnetec.Example
{
    /// <summary>
    /// The first scene: the logo fades in, then Intro loads. It also starts what lives through every
    /// later scene (the analytics tracker, the reset monitor) and the review-build switch (off).
    /// </summary>
    public static class SplashScene
    {
        public static void Build()
        {
            SceneKit.MainCamera();
            var canvas = SceneKit.ScreenCanvas("Splash");
            canvas.gameObject.AddComponent<CanvasOnMainCamera>();
            var splash = canvas.gameObject.AddComponent<SplashManager>();
            splash.ImageToFade = SceneKit.Ui("Logo", canvas, 0, 0, 600, 300).GetComponent<UnityEngine.UI.Image>();
            splash.ImageToFade.color = new Color(1, 1, 1, 0);
            splash.FadeCurveAndDuration = SceneKit.Curve(1.5f);

            new GameObject("AnalyticsTracker").AddComponent<AnalyticsTracker>().SceneAutoLogDiscard = new string[0];
            new GameObject("ResetMonitor", typeof(DontDestroyOnLoad)).AddComponent<ResetMonitor>();
            new GameObject("ReviewVersion").AddComponent<ReviewVersion>();
        }
    }
}
