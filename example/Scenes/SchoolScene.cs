/*
 * Builds the school minigame: a notebook whose drags reach SchoolManager, three drawing prefabs
 * generated from shape tests, and the render textures, materials, colours and sound names the
 * manager draws with. The drag listeners are added with UnityEditor.Events as persistent
 * listeners, so they are stored with the scene, and this code compiles only inside the editor.
 * Each drawing is saved as a prefab before its segments are created.
 */
using System;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Elnetec.Example
{
    /// <summary>
    /// The school minigame: a notebook taking drags, three drawings (sun, kite, frame) whose segments are
    /// made from their alpha textures by SchoolDrawing.CreateSegments, a popin character.
    /// </summary>
    public static class SchoolScene
    {
        /// <summary>
        /// This one size sets the drawing container, every drawing root and every full-size drawing
        /// image.
        /// </summary>
        const int DrawingSize = 320;

        public static void Build()
        {
            var manager = SceneKit.MinigameRoot<SchoolManager>("School");
            manager.Notebook = SceneKit.Ui("Notebook", manager, 0, 0, 700, 500);
            var drag = manager.Notebook.gameObject.AddComponent<DragTrigger>();
            UnityEventTools.AddPersistentListener(drag.onDrag, manager.OnDrag);
            UnityEventTools.AddPersistentListener(drag.onEndDrag, manager.OnEndDrag);
            manager.DrawingContainer = SceneKit.Ui("DrawingContainer", manager.Notebook, 0, 0, DrawingSize, DrawingSize, false).gameObject;
            // The notebook slides in from x -1200, rests at 0, then slides out to 1200, taking 0.8
            // each way.
            manager.SlideInStartPosition = new Vector2(-1200, 0);
            manager.OnscreenPosition = Vector2.zero;
            manager.SlideOutTargetPosition = new Vector2(1200, 0);
            manager.SlideInCurveAndDuration = SceneKit.Curve(0.8f);
            manager.SlideOutCurveAndDuration = SceneKit.Curve(0.8f);

            // The segment prefab gets a bottom-left pivot, matching the bottom-left pivot of
            // SegmentContainer that holds its copies.
            var segment = SceneKit.Ui("Segment", null, 0, 0);
            segment.pivot = Vector2.zero;
            SceneKit.Prefab(segment.gameObject);
            manager.DrawingPrefabs = new[]
            {
                Drawing("Sun", segment.gameObject, (x, y) => x * x + y * y < 0.2f),
                Drawing("Kite", segment.gameObject, (x, y) => Math.Abs(x) + Math.Abs(y) < 0.48f),
                Drawing("Frame", segment.gameObject, (x, y) => Math.Max(Math.Abs(x), Math.Abs(y)) is > 0.25f and < 0.48f),
            };

            manager.ParticlesOrigin = SceneKit.Ui("ParticlesOrigin", manager, 0, 0, 10, 10, false);
            manager.DrawingParticles = SceneKit.Particles("DrawingParticles", manager);
            manager.DrawingParticles.ParticleOrigin = manager.ParticlesOrigin;
            manager.FinishedParticles = SceneKit.Particles("FinishedParticles", manager.Notebook);
            manager.RewardParticles = SceneKit.Particles("RewardParticles", manager);
            manager.SchoolDrawingAlphaRenderTexture = new RenderTexture(512, 512, 0) { name = "SchoolDrawingAlpha" };
            manager.SchoolDrawingMaskRenderTexture = new RenderTexture(512, 512, 0) { name = "SchoolDrawingMask" };
            manager.BrushTexture = new Texture2D(32, 32);
            manager.BrushMaterial = new Material(Shader.Find("Sprites/Default")) { name = "SchoolBrush" };
            manager.MaskMaterial = new Material(Shader.Find("Sprites/Default")) { name = "SchoolMask" };
            manager.Colors = new[] { Color.yellow, Color.red, Color.green };
            manager.PopinCharacter = SceneKit.PopinCharacter(manager, -400, -250);
            SceneKit.Button("CloseButton", manager, 470, 340, manager.CloseButtonPressed, 60, 60);

            manager.DrawingSound = "school_drawing";
            manager.FinishedSound = "school_finished";
            manager.SlideInSound = "school_slide_in";
            manager.SlideOutSound = "school_slide_out";
            manager.RewardSound = "school_reward";
        }

        /// <summary>
        /// A drawing prefab (bottom-left pivot, centred in the container) whose alpha texture is opaque where
        /// inside(x, y) holds, x and y from -0.5 to 0.5; its segments are made as the editor's context menu does.
        /// </summary>
        static GameObject Drawing(string name, GameObject segmentPrefab, Func<float, float, bool> inside)
        {
            // Placing the 320-square root at (-160, -160) with a bottom-left pivot centres it on
            // the container's origin.
            var root = SceneKit.Ui(name, null, -DrawingSize / 2f, -DrawingSize / 2f, DrawingSize, DrawingSize, false);
            root.pivot = Vector2.zero;
            var drawing = root.gameObject.AddComponent<SchoolDrawing>();
            const float c = DrawingSize / 2f;
            drawing.GuideImage = SceneKit.Ui("Guide", root, c, c, DrawingSize, DrawingSize).GetComponent<Image>();
            drawing.AlphaRawImage = SceneKit.Ui("Alpha", root, c, c, DrawingSize, DrawingSize, false).gameObject.AddComponent<RawImage>();
            drawing.FinishImage = SceneKit.Ui("Finish", root, c, c, DrawingSize, DrawingSize).GetComponent<Image>();
            drawing.FinishOverlayImage = SceneKit.Ui("FinishOverlay", root, c, c, DrawingSize, DrawingSize).GetComponent<Image>();
            drawing.SegmentContainer = SceneKit.Ui("Segments", root, 0, 0, DrawingSize, DrawingSize, false);
            drawing.SegmentContainer.pivot = Vector2.zero;
            drawing.SegmentPrefab = segmentPrefab;
            drawing.SegmentDivision = 8;

            var alpha = new Texture2D(128, 128) { name = name + "Alpha" };
            var pixels = new Color[128 * 128];
            for (var i = 0; i < pixels.Length; i++)
            {
                // i % 128 is the column and i / 128 the row. Adding 0.5 and dividing by 128 gives
                // the pixel centre, then subtracting 0.5 centres the range, so column 0 maps to
                // about -0.496 and column 127 to about 0.496.
                pixels[i] = new Color(1, 1, 1, inside((i % 128 + 0.5f) / 128 - 0.5f, (i / 128 + 0.5f) / 128 - 0.5f) ? 1 : 0);
            }
            // SetPixels expects rows from the bottom up, so y grows upwards, though all three
            // shapes are symmetric anyway. Apply then uploads the pixels.
            alpha.SetPixels(pixels);
            alpha.Apply();
            drawing.AlphaRawImage.texture = alpha;

            SceneKit.Prefab(root.gameObject);
            drawing.CreateSegments();
            return root.gameObject;
        }
    }
}
