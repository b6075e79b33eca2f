/*
 * Builds the crossing painting minigame under a root that carries CrossingPaintingManager. It adds
 * the road art, four stripes (each with a splash and a left-pivoted mask), the paint bottle and
 * brush (both inactive at first), the finishing particles, a popin character and the close button.
 * It then sets the move curves, the paint rate and the sound names. A press on the bottle goes to
 * PaintBottlePressed.
 */
using UnityEngine;

namespace Elnetec.Example
{
    /// <summary>The crossing painting minigame: four stripes across the road, the paint bottle, the brush, a popin character.</summary>
    public static class CrossingPaintingScene
    {
        public static void Build()
        {
            var manager = SceneKit.MinigameRoot<CrossingPaintingManager>("CrossingPainting");
            SceneKit.Art("Road", manager, 0, 0, 1024, 420);
            manager.Lines = new CrossingPaintingLine[4];
            for (var i = 0; i < manager.Lines.Length; i++)
            {
                // Screen y 504, 424, 344, 264; each stripe spans screen x 292..732.
                var line = SceneKit.Ui<CrossingPaintingLine>("Line", manager, 0, 120 - 80 * i, 440, 50);
                // The splash is centred on its stripe and is 160 by 70.
                line.Splash = SceneKit.Art("Splash", line, 0, 0, 160, 70).gameObject;
                // The mask grows from the stripe's left end as the paint spreads.
                line.Mask = SceneKit.Art("Mask", line, -220, 0, 440, 50);
                // With the pivot on the left, the mask's x of -220 (half of the stripe's 440) puts
                // its left edge at the stripe's left end.
                line.Mask.pivot = new Vector2(0, 0.5f);
                manager.Lines[i] = line;
            }

            // The bottle is created at (0, 0) and hidden. PaintBottleOffset (290, 60) is stored
            // for the manager to use.
            manager.PaintBottle = SceneKit.Button("PaintBottle", manager, 0, 0, manager.PaintBottlePressed, 100, 140).GetComponent<RectTransform>();
            manager.PaintBottle.gameObject.SetActive(false);
            manager.PaintBottleOffset = new Vector2(290, 60);
            // The particles start 40 left of and 70 below the bottle's centre. 70 is half of its
            // 140 height, so this is its bottom edge.
            manager.PaintBottleParticles = SceneKit.Particles("PaintBottleParticles", manager.PaintBottle, -40, -70);
            manager.PaintBottleMoveInCurveAndDuration = SceneKit.Curve(0.5f);
            manager.PaintBottleMoveOutCurveAndDuration = SceneKit.Curve(0.5f);
            manager.PaintBottleMoveCurveAndDuration = SceneKit.Curve(0.4f);
            manager.SplashScaleUpCurveAndDuration = SceneKit.Curve(0.3f);

            manager.PaintBrush = SceneKit.Ui<DragAndDropRectTransform>("PaintBrush", manager, 400, -250, 60, 120);
            manager.PaintBrush.gameObject.SetActive(false);
            manager.PaintBrushOffscreenYOffset = -400;
            // The origin at -60 is the bottom end of the 120-tall brush, and only two particles
            // are emitted.
            manager.PaintBrushParticles = SceneKit.Particles("PaintBrushParticles", manager.PaintBrush, 0, -60);
            manager.PaintBrushParticles.Count = 2;
            manager.PaintBrushMoveInCurveAndDuration = SceneKit.Curve(0.5f);
            manager.PaintBrushMoveOutCurveAndDuration = SceneKit.Curve(0.5f);
            manager.MaskProgressPerSecond = 0.8f;

            manager.FinishedParticles = SceneKit.Particles("FinishedParticles", manager);
            manager.PopinCharacter = SceneKit.PopinCharacter(manager, -400, -250);
            SceneKit.Button("CloseButton", manager, 470, 340, manager.CloseButtonPressed, 60, 60);

            manager.PaintSplashSound = "crossing_paint_splash";
            manager.BrushSound = "crossing_brush";
            // Each wait between brush sounds is a random value between 0.3 and 0.6.
            manager.BrushSoundInterval = new RandomFloat(0.3f, 0.6f);
            manager.FinishedSound = "crossing_finished";
            manager.PaintBottleMoveInSound = "crossing_bottle_in";
            manager.PaintBottleMoveOutSound = "crossing_bottle_out";
            manager.PaintBrushMoveInSound = "crossing_brush_in";
            manager.PaintBrushMoveOutSound = "crossing_brush_out";
        }
    }
}
