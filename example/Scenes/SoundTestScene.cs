/*
 * Builds the sound test screen: four buttons call the manager's play and stop methods for two
 * named sound groups, and a top-left text label is handed to a FrameTimeMeter on that same object.
 */
using UnityEngine.UI;

namespace Elnetec.Example
{
    /// <summary>The sound test screen: play and stop buttons for two sound groups, and the frame time meter.</summary>
    public static class SoundTestScene
    {
        public static void Build()
        {
            var manager = SceneKit.MinigameRoot<SoundTestManager>("SoundTest");
            manager.SoundGroup1 = "soundtest_music";
            manager.SoundGroup2 = "soundtest_voice";
            manager.SoundPosition = SceneKit.Ui("SoundPosition", manager, 0, 0, 10, 10, false);
            SceneKit.Button("Play1", manager, -150, 100, manager.PlaySoundGroup1, 200, 90);
            SceneKit.Button("Stop1", manager, 150, 100, manager.StopSoundGroup1, 200, 90);
            SceneKit.Button("Play2", manager, -150, -100, manager.PlaySoundGroup2, 200, 90);
            SceneKit.Button("Stop2", manager, 150, -100, manager.StopSoundGroup2, 200, 90);
            var label = SceneKit.Ui("FrameTime", manager, -420, 350, 160, 50, false).gameObject.AddComponent<Text>();
            // With raycasting off, the label takes no pointer events.
            label.raycastTarget = false;
            label.gameObject.AddComponent<FrameTimeMeter>().Label = label;
        }
    }
}
