/*
 * Builds the window-cleaning minigame and fills WindowCleaningManager's fields: two render-texture
 * layers for the wet and dirty glass, a 500-square inside area with its segment prefab, and three
 * drag tools, each in its own screen-sized container. DragTrigger components carry persistent
 * listeners, added with UnityEditor.Events, that call the manager's drag methods. Contacts gives
 * the rag and the rake their child contact points, and those two tools each also get a texture and
 * a material. Every tool gets its own sound and a random interval between sounds.
 */
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Elnetec.Example
{
    /// <summary>
    /// The window-cleaning minigame: a 500x500 window (5x5 cells) with a character behind it, and
    /// the spray, rag and squeegee dropping in on the right one after the other.
    /// </summary>
    public static class WindowCleaningScene
    {
        public static void Build()
        {
            var manager = SceneKit.MinigameRoot<WindowCleaningManager>("WindowCleaning");
            // With 5 divisions, the 500-wide window splits into cells of 100.
            manager.WindowSegmentDivision = 5;
            manager.OthersideCharacter = SceneKit.Character("OthersideCharacter", manager, 0, -100);
            manager.OthersideRenderer = manager.OthersideCharacter.GetComponent<SpriteRenderer>();
            manager.OthersideCharacterVariations = SceneKit.Variations(manager.OthersideCharacter.gameObject, "grandma", "grandpa");

            // The 512 render textures are shown through 500x500 raw images.
            manager.WindowWetRenderTexture = new RenderTexture(512, 512, 0);
            manager.WindowWetSprite = SceneKit.Blank(500, 500);
            manager.WindowWetRawImage = Layer("WindowWet", manager, manager.WindowWetRenderTexture);
            manager.WindowDirtyRenderTexture = new RenderTexture(512, 512, 0);
            manager.WindowDirtySprite = SceneKit.Blank(500, 500);
            manager.WindowDirtyRawImage = Layer("WindowDirty", manager, manager.WindowDirtyRenderTexture);
            // The bottom-left pivot at (-250, -250) makes the inside area cover -250 to 250 on
            // both axes, centred on the origin.
            manager.WindowInside = SceneKit.Ui("WindowInside", manager, -250, -250, 500, 500, false);
            manager.WindowInside.pivot = Vector2.zero;
            // The segment prefab is transparent and takes no raycasts, so its copies neither show
            // nor block drags.
            var segment = new GameObject("WindowSegment", typeof(RectTransform)).AddComponent<Image>();
            segment.rectTransform.pivot = Vector2.zero;
            segment.color = Color.clear;
            segment.raycastTarget = false;
            manager.WindowSegmentPrefab = SceneKit.Prefab(segment.gameObject);

            manager.SprayParticles = SceneKit.Particles("SprayParticles", manager);
            manager.SprayParticles.Looping = true;
            manager.SprayParticles.EmissionRate = 40;
            // BubbleStickiness belongs to the manager, not to the particle system, though it is
            // set among the spray settings.
            manager.BubbleStickiness = 0.05f;
            manager.SprayParticles.Size = 12;
            manager.SprayParticles.Speed = new RandomFloat(100, 250);
            manager.SprayContainer = Container("SprayContainer", manager);
            manager.Spray = Tool("Spray", manager.SprayContainer, 100, 160, manager.OnSprayDrag);
            // Tool has already added a DragTrigger, and this fetches that same component to add
            // the begin and end listeners.
            var trigger = manager.Spray.GetComponent<DragTrigger>();
            UnityEventTools.AddVoidPersistentListener(trigger.onBeginDrag, manager.OnSprayBeginDrag);
            UnityEventTools.AddVoidPersistentListener(trigger.onEndDrag, manager.OnSprayEndDrag);
            manager.SprayUnpressed = SceneKit.Ui("SprayUnpressed", manager.Spray, 0, 0, 100, 160).gameObject;
            manager.SprayPressed = SceneKit.Ui("SprayPressed", manager.Spray, 0, 0, 100, 160).gameObject;
            manager.SprayPressed.SetActive(false);
            // The nozzle sits 70 above the centre of the 160-tall spray, which is 10 below its top
            // edge.
            manager.SprayParticles.ParticleOrigin = SceneKit.Ui("Nozzle", manager.Spray, 0, 70, 10, 10, false);
            manager.StickyBubbleSlideDownCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

            // The rag and the squeegee wipe where their children (contact points) are.
            manager.RagContainer = Container("RagContainer", manager);
            manager.Rag = Tool("Rag", manager.RagContainer, 140, 90, manager.OnRagDrag);
            // The rag's three contacts fall at x -45, 0 and 45 along its centre line.
            Contacts(manager.Rag, 3, 45, 0);
            manager.RaggingTexture = new Texture2D(64, 64);
            manager.RaggingMaterial = new Material(Shader.Find("Sprites/Default"));
            manager.RakeContainer = Container("RakeContainer", manager);
            manager.Rake = Tool("Rake", manager.RakeContainer, 180, 120, manager.OnRakeDrag);
            // The rake's five contacts fall at x -80, -40, 0, 40 and 80, and 40 up in its 120-tall
            // body.
            Contacts(manager.Rake, 5, 40, 40);
            manager.RakingTexture = new Texture2D(128, 32);
            manager.RakingMaterial = new Material(Shader.Find("Sprites/Default"));

            manager.PopinCharacter = SceneKit.PopinCharacter(manager, -400, -250);
            manager.FinishedParticles = SceneKit.Particles("FinishedParticles", manager);
            SceneKit.Button("CloseButton", manager, 470, 340, manager.CloseButtonPressed, 60, 60);
            manager.ToolMoveInCurveAndDuration = SceneKit.Curve(0.5f);
            manager.ToolMoveOutCurveAndDuration = SceneKit.Curve(0.5f);
            manager.SpraySound = "windowcleaning_spray";
            manager.SpraySoundInterval = new RandomFloat(0.3f, 0.5f);
            manager.RagSound = "windowcleaning_rag";
            manager.RagSoundInterval = new RandomFloat(0.3f, 0.5f);
            manager.RakeSound = "windowcleaning_rake";
            manager.RakeSoundInterval = new RandomFloat(0.3f, 0.5f);
            manager.FinishedSound = "reward_big";
            manager.ToolMoveInSound = "windowcleaning_tool_in";
            manager.ToolMoveOutSound = "windowcleaning_tool_out";
        }

        /// <summary>A window layer showing its render texture.</summary>
        static RawImage Layer(string name, Component parent, RenderTexture texture)
        {
            var image = SceneKit.Ui(name, parent, 0, 0, 500, 500, false).gameObject.AddComponent<RawImage>();
            image.texture = texture;
            return image;
        }

        /// <summary>A screen-sized holder: the tool's drag positions are taken inside it.</summary>
        static RectTransform Container(string name, Component parent)
        {
            // Since the container covers the whole screen, the tool can be dragged anywhere on it.
            return SceneKit.Ui(name, parent, 0, 0, SceneKit.Width, SceneKit.Height, false);
        }

        /// <summary>A draggable tool right of the window whose drags are forwarded by a DragTrigger.</summary>
        static DragAndDropRectTransform Tool(string name, RectTransform container, float w, float h, UnityAction onDrag)
        {
            // Every tool starts at (380, -150) in its container, which is right of the window's
            // edge at 250.
            var tool = SceneKit.Ui<DragAndDropRectTransform>(name, container, 380, -150, w, h);
            UnityEventTools.AddVoidPersistentListener(tool.gameObject.AddComponent<DragTrigger>().onDrag, onDrag);
            return tool;
        }

        static void Contacts(Component tool, int count, float spacing, float y)
        {
            for (var i = 0; i < count; i++)
            {
                // Subtracting (count - 1) / 2 centres the row on 0. For count 3 the factors are
                // -1, 0 and 1, and each is multiplied by the spacing.
                SceneKit.Ui("Contact", tool, (i - (count - 1) / 2f) * spacing, y, 10, 10, false);
            }
        }
    }
}
