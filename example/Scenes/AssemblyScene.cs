namespace Elnetec.Example
{
    /// <summary>The assembly minigame: the house of the painting scene is built from parts waiting at the bottom.</summary>
    public static class AssemblyScene
    {
        public static void Build()
        {
            var manager = SceneKit.MinigameRoot<AssemblyManager>("Assembly");
            manager.AssembledObjectContainer = SceneKit.Ui("AssembledObjectContainer", manager, 0, 80, 500, 400, false);
            manager.AssembledObjectPrefab = PaintingScene.House();
            manager.PartArea = SceneKit.Ui("PartArea", manager, 0, -280, 600, 120, false);
            manager.LevelFinishedSound = "assembly_level_finished";
            SceneKit.Button("CloseButton", manager, 470, 340, manager.CloseButtonPressed, 60, 60);
        }
    }
}
