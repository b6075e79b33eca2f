namespace Elnetec.Example
{
    /// <summary>Intro in its plainest form: the scene Splash and ResetMonitor load, holding only the main camera.</summary>
    public static class IntroScene
    {
        public static void Build()
        {
            SceneKit.MainCamera();
        }
    }
}
