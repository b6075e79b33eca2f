/*
 * Builds the painting minigame in the editor. Build creates a PaintingManager root and fills its
 * fields with UI objects, house and colour-cell prefabs, three materials, the palette text and
 * tween curves. The toolbar buttons and the colour-cell touch trigger call the manager's methods
 * through persistent listeners, so this wiring is saved with the objects. DataFile reads the
 * palette from disk by searching upward from the running program's directory, and throws if no
 * ancestor folder holds it. House runs AdjustPartSizes only after all three parts exist and the
 * prefab call has been made.
 */
using System;
using System.IO;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Elnetec.Example
{
    /// <summary>
    /// The painting minigame: a house with primary, secondary and unpainted parts, a toolbar of colour cells
    /// from the palette that ships as 001_Elnetec/Data/palette.txt, a clear button and the finish button.
    /// </summary>
    public static class PaintingScene
    {
        public static void Build()
        {
            // MinigameRoot returns the manager component itself, so the manager can be passed as
            // the parent of the UI built below.
            var manager = SceneKit.MinigameRoot<PaintingManager>("Painting");
            manager.AssembledObjectContainer = SceneKit.Ui("AssembledObjectContainer", manager, 0, 80, 500, 400, false).gameObject;
            manager.AssembledObjectPrefab = House();
            manager.PaintSplashPrefab = SceneKit.Prefab(SceneKit.Particles("PaintSplash", null).gameObject);
            manager.SplashColorVariationRandomSize = 0.2f;
            manager.SplashTargetColorAlpha = 0;

            manager.Toolbar = SceneKit.Ui("Toolbar", manager, 0, -300, 800, 120);
            var cells = SceneKit.Ui("ColorCells", manager.Toolbar, -60, 0, 640, 100, false);
            cells.gameObject.AddComponent<HorizontalLayoutGroup>().spacing = 20;
            // One PointerDown entry sits on the whole cell container rather than on each cell, so
            // a single OnTouch listener serves every cell placed inside it.
            var touch = new EventTrigger.Entry { eventID = EventTriggerType.PointerDown };
            // AddPersistentListener comes from UnityEditor.Events and stores the call in the
            // event's serialized data, so the binding survives saving. This also means the builder
            // can only run inside the editor.
            UnityEventTools.AddPersistentListener(touch.callback, manager.OnTouch);
            cells.gameObject.AddComponent<EventTrigger>().triggers.Add(touch);
            manager.ColorCellContainer = cells.gameObject;
            manager.ColorCellPrefab = ColorCell();
            // The palette is read once at build time and stored as a TextAsset, so the manager
            // gets the text and not a file path.
            manager.ColorsFile = DataFile("Data/palette.txt");
            SceneKit.Button("ClearButton", manager.Toolbar, 330, 0, manager.ClearPainting, 80, 80);
            // PlaceHouseButton is typed RectTransform, so the button's transform is cast; the cast
            // throws InvalidCastException if that transform is a plain Transform.
            manager.PlaceHouseButton = (RectTransform)SceneKit.Button("PlaceHouseButton", manager, 420, -150, manager.FinishPaintingButtonPressed, 120, 120).transform;
            SceneKit.Button("CloseButton", manager, 470, 340, manager.CloseButtonPressed, 60, 60);

            // The screenshot canvas is built with a null parent instead of the manager and gets
            // its own Canvas component. Its 512 by 512 size matches the render texture below.
            var screenshot = SceneKit.Ui("ScreenshotCanvas", null, 0, 0, 512, 512, false);
            screenshot.gameObject.AddComponent<Canvas>();
            manager.ScreenshotCanvas = screenshot.gameObject;
            // The 24 is the depth buffer's bit count.
            manager.ScreenshotRenderTexture = new RenderTexture(512, 512, 24) { name = "HouseScreenshot" };
            manager.CanvasMaterial = Material("PaintingCanvas");
            manager.OverlayMaterial = Material("PaintingOverlay");
            manager.MaskMaterial = Material("PaintingMask");

            manager.ToolbarMoveInCurveAndDuration = SceneKit.Curve(0.5f);
            manager.ToolbarMoveOutCurveAndDuration = SceneKit.Curve(0.5f);
            manager.PlaceHouseButtonMoveInCurveAndDuration = SceneKit.Curve(0.5f);
            manager.PlaceHouseButtonMoveOutCurveAndDuration = SceneKit.Curve(0.5f);
        }

        /// <summary>
        /// The assembled house (walls first, then window and roof); its part sizes come from their
        /// sprites, as the editor's tool sets them.
        /// </summary>
        public static GameObject House()
        {
            var house = SceneKit.Ui("House", null, 0, 0, 500, 400, false);
            var assembled = house.gameObject.AddComponent<AssembledObject>();
            // The wall is level 1, and the roof and window are level 2. The window's
            // PaintingType.None leaves it as one of the unpainted parts.
            Part(house, "Wall", PaintingType.PrimaryColor, 0, -60, 400, 280, 1);
            Part(house, "Roof", PaintingType.SecondaryColor, 0, 110, 460, 160, 2);
            Part(house, "Window", PaintingType.None, -80, -40, 100, 100, 2);
            SceneKit.Prefab(house.gameObject);
            assembled.AdjustPartSizes();
            return house.gameObject;
        }

        static void Part(Component house, string name, PaintingType type, float x, float y, int w, int h, int level)
        {
            var part = SceneKit.Ui<AssembledPart>(name, house, x, y, w, h);
            part.PaintingType = type;
            part.Level = level;
            // Both sprites are blank at the part's own size, so sizing the parts from their
            // sprites keeps the sizes given here; for example, the wall stays 400 by 280.
            part.CanvasSprite = SceneKit.Blank(w, h);
            part.OverlaySprite = SceneKit.Blank(w, h);
        }

        /// <summary>A cell: its frame takes the secondary colour, its centre the primary, with a burst of particles.</summary>
        static GameObject ColorCell()
        {
            var cell = SceneKit.Ui("ColorCell", null, 0, 0, 100, 100);
            var colorCell = cell.gameObject.AddComponent<ColorCell>();
            // The cell's own 100 by 100 image takes the secondary colour. The 70 by 70 centred
            // child takes the primary colour, which leaves a (100 − 70) / 2 = 15 unit frame on
            // each side.
            colorCell.SecondaryColoredImages = new[] { cell.GetComponent<Image>() };
            colorCell.PrimaryColoredImages = new[] { SceneKit.Ui("Primary", cell, 0, 0, 70, 70).GetComponent<Image>() };
            SceneKit.Particles("CellParticles", cell);
            return SceneKit.Prefab(cell.gameObject);
        }

        static Material Material(string name)
        {
            // All three materials share the built-in Sprites/Default shader and differ only by
            // name. Shader.Find returns null if that shader is not available.
            return new Material(Shader.Find("Sprites/Default")) { name = name };
        }

        /// <summary>A data file shipped under 001_Elnetec/, found above the running program.</summary>
        static TextAsset DataFile(string path)
        {
            // The loop checks each directory from AppContext.BaseDirectory up to the root, where
            // Parent is null and the loop ends. For a base of /a/b it checks
            // /a/b/001_Elnetec/Data/palette.txt, then /a/001_Elnetec/…, then the root.
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                var file = Path.Combine(dir.FullName, "001_Elnetec", path);
                if (File.Exists(file))
                {
                    // The asset's name drops the folder and extension, so Data/palette.txt becomes
                    // "palette".
                    return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(path) };
                }
            }
            // This is reached only when no directory on the path up to the root holds the file.
            throw new FileNotFoundException("001_Elnetec/" + path);
        }
    }
}
