/*
 * Builds the fire fighting minigame under a root that carries FireFightingManager. It adds the
 * alarm and its sprites, the house with three fires, the holding and walking figures, the hook
 * container with the helmet, the hose rope and head, the water particle system, the smoke and
 * success particles, and the close button. The helmet and the hose head are created with dragging
 * disabled, and several parts get offscreen positions for the manager to move them from. The last
 * block sets the curves, the wait and the fire volume ramps.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Elnetec.Example
{
    /// <summary>The fire fighting minigame: the alarm, Alfons and his helmet on the hook, the hose head on
    /// its rope with the water stream it carries, three fires on the house.</summary>
    public static class FireFightingScene
    {
        public static void Build()
        {
            var manager = SceneKit.MinigameRoot<FireFightingManager>("FireFighting");
            manager.Alarm = SceneKit.Ui<FireFightingAlarm>("Alarm", manager, -430, 300, 80, 80);
            // The alarm's own Image is stored, along with two blank sprites.
            manager.Alarm.Image = manager.Alarm.GetComponent<Image>();
            manager.Alarm.Sprites = new[] { SceneKit.Blank(), SceneKit.Blank() };

            SceneKit.Ui("House", manager, 250, 100, 400, 420);
            manager.Fires = new FireFightingFire[3];
            // The house at (250, 100), 400 by 420, spans x 50 to 450 and y -110 to 310. All three
            // fire positions fall inside it, even though the fires are children of the manager.
            var firePositions = new[] { new Vector2(150, 200), new Vector2(350, 150), new Vector2(250, -20) };
            for (var i = 0; i < manager.Fires.Length; i++)
            {
                var fire = SceneKit.Ui("Fire", manager, firePositions[i].x, firePositions[i].y, 100, 100, false);
                manager.Fires[i] = fire.gameObject.AddComponent<FireFightingFire>();
                // 0.05 per particle means 20 particles add up to 1.
                manager.Fires[i].DecreasePerParticle = 0.05f;
                // The flame shrinks, the rect the water must hit stays.
                manager.Fires[i].Visual = SceneKit.Ui("Flame", fire, 0, 0, 100, 100);
            }

            manager.HoldingCharacter = SceneKit.Character("AlfonsHolding", manager, -300, -220);
            // The walking Alfons starts inactive at x -700, left of the holding figure at -300.
            manager.AlfonsCharacter = SceneKit.Character("Alfons", manager, -700, -220);
            manager.AlfonsCharacter.gameObject.SetActive(false);
            manager.CharacterVariations = SceneKit.Variations(manager.gameObject, "alfons", "alfonsina");
            // The holding figure's renderer is first in the array, and walking Alfons is second.
            manager.CharacterRenderers = new Renderer[] { manager.HoldingCharacter.GetComponent<SpriteRenderer>(), manager.AlfonsCharacter.GetComponent<SpriteRenderer>() };
            // The helmet's drop area around Alfons' head holds the whole way from the hook.
            var headArea = SceneKit.Ui("HeadArea", manager.AlfonsCharacter, 0, 110, 700, 700, false);

            manager.HookContainer = SceneKit.Ui("HookContainer", manager, -430, 120, 120, 160);
            // The container moves between (-430, 120) on screen and (-430, 600) above it.
            manager.HookContainerOffscreenAnchoredPosition = new Vector2(-430, 600);
            manager.Hat = SceneKit.Ui<DragAndDropRectTransform>("Helmet", manager.HookContainer, 0, -20, 80, 60);
            // The helmet and, further down, the hose head start with dragging disabled until
            // something enables them.
            manager.Hat.enabled = false;
            manager.Hat.Target = headArea;
            manager.Hat.MinimumDistance = 100;

            // The rope's first point (-150, -210) is the head's (-150, -180) plus HeadLinkOffset
            // (0, -30).
            manager.Rope = SceneKit.Rope(manager, 20, new Vector2(-150, -210), new Vector2(-390, -260));
            // The rope is moved 500 down to go offscreen, and the head's offscreen position is
            // likewise at y -500.
            manager.RopeOffscreenLocalPosition = new Vector3(0, -500, 0);
            manager.Head = SceneKit.Ui("HoseHead", manager, -150, -180, 60, 60, false).gameObject.AddComponent<DragAndDropRectTransform>();
            SceneKit.Ui("Nozzle", manager.Head, 0, 0, 60, 60);
            manager.Head.enabled = false;
            manager.HeadOffscreenAnchoredPosition = new Vector2(-150, -500);
            manager.HeadLinkOffset = new Vector2(0, -30);

            // The stream leaves the nozzle straight up; the head carries it.
            manager.Water = SceneKit.Ui("Water", manager, -150, -140, 10, 10, false);
            // A new ParticleSystem emits along its local forward axis. A -90 degree turn about x
            // points that axis up the screen.
            manager.Water.localRotation = Quaternion.Euler(-90, 0, 0);
            // The head's y of -180 plus 40 gives -140, where the stream is created.
            manager.WaterOffset = new Vector2(0, 40);
            manager.WaterParticleSystem = manager.Water.gameObject.AddComponent<ParticleSystem>();
            var water = manager.WaterParticleSystem.main;
            // At speed 600 over a lifetime of 1, a particle can travel about 600, well past the
            // highest fire, which is 340 above the stream.
            water.startSpeed = 600;
            water.startLifetime = 1;
            water.maxParticles = 100;

            var smoke = SceneKit.Ui("Smoke", manager, 0, 0, SceneKit.Width, SceneKit.Height, false);
            // The smoke origin sits at the centre of a full-screen rect, and two smoke particles
            // are emitted per burst.
            manager.SmokeParticleOrigin = SceneKit.Ui("SmokeOrigin", smoke, 0, 0, 10, 10, false);
            manager.SmokeParticles = smoke.gameObject.AddComponent<RectTransformParticles>();
            manager.SmokeParticles.ParticleSprite = SceneKit.Blank();
            manager.SmokeParticles.ParticleOrigin = manager.SmokeParticleOrigin;
            manager.SmokeParticles.Count = 2;
            manager.SuccessParticles = SceneKit.Ui("SuccessParticles", manager, 0, 0, 10, 10, false).gameObject.AddComponent<ParticleSystem>();
            SceneKit.Button("CloseButton", manager, 470, 340, manager.CloseButtonPressed, 60, 60);

            manager.AlfonsMoveInCurveAndDuration = SceneKit.Curve(1.5f);
            manager.HookContainerMoveInCurveAndDuration = SceneKit.Curve(0.8f);
            manager.HookContainerMoveOutCurveAndDuration = SceneKit.Curve(0.8f);
            manager.RopeMoveInCurveAndDuration = SceneKit.Curve(1);
            manager.HeadMoveInCurveAndDuration = SceneKit.Curve(1);
            manager.WaitBeforeFinishing = 2;
            // The three ramps overlap. At an input of 0.5, the soft curve is already at 1, the
            // medium curve is at 0.5 and the hard curve is still 0.
            manager.FireSoftVolumeCurve = AnimationCurve.Linear(0, 0, 0.4f, 1);
            manager.FireMediumVolumeCurve = AnimationCurve.Linear(0.3f, 0, 0.7f, 1);
            manager.FireHardVolumeCurve = AnimationCurve.Linear(0.6f, 0, 1, 1);
            manager.FireHitWaterSoundCurve = AnimationCurve.Linear(0, 0, 1, 1);
        }
    }
}
