/*
 * Builds the room-fixing minigame in one pass through SceneKit and stores each piece, position,
 * offset and timing in a field of a RoomFixingManager. The private helpers each make one kind of
 * piece (guide, draggable, nail, hammer, wallpaper strip) and return the component the manager
 * keeps. Creation order matters: each drop target exists before the guide drawn over it and before
 * the draggable that takes it as Target, and DoorOpen exists before the resident is parented to
 * it. Curves and durations shared by several moves are assigned in chains near the end of Build.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Elnetec.Example
{
    /// <summary>
    /// The room-fixing minigame: a wall with a door whose top frame falls to the floor, two frame
    /// nails, a handle with two screws, three wallpaper strips right of the door, a picture nail over
    /// the picture spot, and a resident behind the door. Hammers, screwdriver and wallpaper tool wait
    /// offscreen. Nails, screws, hammers and screwdriver share the root's space, as the manager adds
    /// their anchored positions.
    /// </summary>
    public static class RoomFixingScene
    {
        public static void Build()
        {
            var m = SceneKit.MinigameRoot<RoomFixingManager>("RoomFixing");
            // The closed door is kept only as a local, because its one later use is the
            // HideWhenDoorOpen list.
            var doorClosed = SceneKit.Art("DoorClosed", m, -300, -60, 220, 400).gameObject;
            m.DoorOpen = SceneKit.Hidden(SceneKit.Art("DoorOpen", m, -300, -60, 220, 400));
            // The resident is a child of DoorOpen, so it is active in the hierarchy only while
            // DoorOpen is, and it moves with it.
            var resident = SceneKit.Character("Resident", m.DoorOpen.transform, 0, -80);
            m.CharacterAnimator = resident;
            m.CharacterRenderer = resident.GetComponent<SpriteRenderer>();
            m.CharacterVariations = SceneKit.Variations(resident.gameObject, "girl", "boy");
            m.HandleDown = SceneKit.Hidden(SceneKit.Art("HandleDown", m, -225, -75, 90, 40));
            m.WaitBeforeHandleDown = 0.5f;
            m.WaitBeforeDoorOpen = 1;
            m.WaitBeforeFinishing = 2;

            // The frame's drop target has the same spot and size as the frame itself (-300, 170,
            // 260x60), so the frame must go back exactly where it started on the door's top.
            var frameTarget = SceneKit.Ui("FrameTarget", m, -300, 170, 260, 60, false);
            // Guide returns the ColorPulse, and the manager keeps both that component and its
            // GameObject, which are the same object.
            m.FrameGuidePulse = Guide("FrameGuide", frameTarget);
            m.FrameGuide = m.FrameGuidePulse.gameObject;
            // The handle target spans y from 0 to -120 around x = -225, the band where the two
            // screws are placed further down.
            var handleTarget = SceneKit.Ui("HandleTarget", m, -225, -60, 60, 120, false);
            m.HandleGuidePulse = Guide("HandleGuide", handleTarget);
            m.HandleGuide = m.HandleGuidePulse.gameObject;
            // The picture target sits 90 below the picture nail at (150, 150).
            var pictureTarget = SceneKit.Ui("PictureTarget", m, 150, 60, 160, 120, false);
            m.PictureGuidePulse = Guide("PictureGuide", pictureTarget);
            m.PictureGuide = m.PictureGuidePulse.gameObject;

            // Strips are 180 wide at x -50, 150 and 350, so they have 20 gaps between them; the
            // leftmost strip's left edge is at -140, right of the door's right edge at -190.
            m.PlacedWallpapers = new[] { Wallpaper(m, -50), Wallpaper(m, 150), Wallpaper(m, 350) };
            m.PlacedWallpaperOffscreenOffset = new Vector2(0, 700);
            m.PlacedWallpaperInitialProgress = 0.1f;
            m.PlacedWallpaperNeededProgress = 0.8f;
            m.WallpaperToolOffscreenPosition = new Vector2(0, 600);
            m.WallpaperToolStartingPosition = new Vector2(0, -60);
            m.WallpaperToolMinX = -60;
            m.WallpaperToolMaxX = 60;

            // The frame spans x -430 to -170 at y 170, so these nails sit 30 in from each of its
            // ends.
            m.FrameNails = new[] { Nail("FrameNail", m, -400, 170), Nail("FrameNail", m, -200, 170) };
            m.FrameNailOffscreenOffset = new Vector2(0, 400);
            // The container sits at the root's origin, so the screws' positions below count in
            // root space too.
            m.ScrewContainer = SceneKit.Ui("Screws", m, 0, 0, 10, 10, false);
            // With the handle target spanning y 0 to -120, the two screws land on its top and
            // bottom edges.
            SceneKit.Art("Screw", m.ScrewContainer, -225, 0, 24, 24);
            SceneKit.Art("Screw", m.ScrewContainer, -225, -120, 24, 24);
            m.ScrewOffscreenOffset = new Vector2(-700, 0);
            // Three blank sprites serve as animation frames. ScrewFrameDuration sets how long each
            // one shows.
            m.ScrewSpriteAnimation = Sprites(3);
            m.ScrewFrameDuration = 0.1f;
            m.PictureNail = Nail("PictureNail", m, 150, 150);
            m.PictureNailOffscreenOffset = new Vector2(0, 400);
            // The closed door, the pressed-down handle and the screws are grouped here so that all
            // three can be hidden together once the door is open.
            m.HideWhenDoorOpen = new[] { doorClosed, m.HandleDown, m.ScrewContainer.gameObject };

            // The frame lies on the door's top until it falls; its art wobbles as it falls.
            m.Frame = Draggable("Frame", m, -300, 170, 260, 60, frameTarget);
            m.FrameRotatingTransform = SceneKit.Art("Art", m.Frame, 0, 0, 260, 60);
            // From its start at (-300, 170) the frame travels 260 right and 480 down to reach the
            // floor.
            m.FrameFloorPosition = new Vector2(-40, -310);
            m.FrameFallingDuration = 1;
            m.FrameFallingPositionCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            m.FrameFallingRotation = 25;
            // Only the curve of Wobble is taken, rising 0 to 1 and back to 0. Its Duration of 0.3
            // is dropped, and the fall uses FrameFallingDuration instead.
            m.FrameFallingRotationCurve = Wobble().Curve;
            // The handle starts on the floor at (120, -310) and is placed once it is dropped
            // within 120 of the handle target's centre.
            m.Handle = Draggable("Handle", m, 120, -310, 40, 90, handleTarget);
            m.HideWhenHandleDown = new[] { m.Handle.gameObject };
            m.HandleOffscreenOffset = new Vector2(0, -400);

            var choosing = SceneKit.Ui("WallpaperChoosing", m, 0, 0, 10, 10, false);
            for (var i = 0; i < 3; i++)
            {
                // The three choices sit at x 100, 250 and 400, 150 apart, along y -300.
                SceneKit.Ui<PointerDownTrigger>("WallpaperChoice", choosing, 100 + 150 * i, -300, 120, 130);
            }
            // The container is deactivated only after its children exist, so they are built under
            // an inactive parent.
            choosing.gameObject.SetActive(false);
            m.WallpaperChoosingContainer = choosing;
            m.WallpaperChoosingOffscreenOffset = new Vector2(0, -400);
            m.WallpaperChoosingSelectedOffset = new Vector2(0, 30);
            // Four options are built, numbered 0 to 3. Their sprites are blank and are told apart
            // only by the names set in Named.
            m.WallpaperOptions = Enumerable.Range(0, 4).Select(i => new RoomFixingManager.RoomFixingWallpaperOption
            {
                Selection = Named("WallpaperSelection" + i),
                Placed = Named("WallpaperPlaced" + i),
            }).ToArray();

            var pictures = SceneKit.Ui("Pictures", m, 0, 0, 10, 10, false);
            for (var i = 0; i < 3; i++)
            {
                // The three pictures line up at x -420, -290 and -160 on the floor row, and each
                // is dropped on the same picture target.
                Draggable("Picture", pictures, -420 + 130 * i, -310, 110, 90, pictureTarget);
            }
            m.PictureContainer = pictures.gameObject;
            m.PictureOptions = Enumerable.Range(0, 4).Select(i => Named("Picture" + i)).ToArray();
            m.PictureOffscreenOffset = new Vector2(0, -300);
            m.PictureMoveOutOffset = new Vector2(0, -300);

            // The out arguments write the hammer's PointerDownTrigger and head straight into the
            // manager's fields.
            m.FrameHammer = Hammer("FrameHammer", m, out m.FrameHammerPointerDown, out m.FrameHammerRotationTransform);
            // The particles sit at (-40, -45) inside the hammer, and they move with it.
            m.FrameNailingParticles = SceneKit.Particles("FrameNailingParticles", m.FrameHammer, -40, -45);
            // The chained assignments give the frame and picture hammers equal offsets, rotations
            // and delays, so both nailings behave alike.
            m.FrameHammerNailOffset = m.PictureHammerNailOffset = new Vector2(45, 45);
            m.FrameHammerOffscreenOffset = m.PictureHammerOffscreenOffset = new Vector2(800, 0);
            m.FrameHammerHitRotation = m.PictureHammerHitRotation = 40;
            m.FrameNailHitDelay = m.PictureNailHitDelay = 0.15f;
            m.Screwdriver = SceneKit.Ui("Screwdriver", m, 700, -60, 130, 40);
            m.ScrewdriverPointerDown = m.Screwdriver.gameObject.AddComponent<PointerDownTrigger>();
            m.ScrewdriverRandomBounce = m.Screwdriver.gameObject.AddComponent<RandomBounce>();
            // The bounce component is added but left disabled, so the screwdriver does not bounce
            // until something enables it.
            m.ScrewdriverRandomBounce.enabled = false;
            m.ScrewdriverImage = m.Screwdriver.GetComponent<Image>();
            m.ScrewdriverSpriteAnimation = Sprites(3);
            // The screwdriver shows the first of its three blank frames until the animation runs.
            m.ScrewdriverImage.sprite = m.ScrewdriverSpriteAnimation[0];
            m.ScrewdriverFrameDuration = 0.15f;
            m.ScrewdriverResetSpriteAnimationDelay = 0.2f;
            // Example: with a screw at x -225, the screwdriver sits at -145, and its particles at
            // -65 inside it land at -210, just right of the screw.
            m.ScrewdriverScrewOffset = new Vector2(80, 0);
            m.ScrewdriverOffscreenOffset = new Vector2(800, 0);
            m.HandleScrewingParticles = SceneKit.Particles("HandleScrewingParticles", m.Screwdriver, -65, 0);
            m.PictureHammer = Hammer("PictureHammer", m, out m.PictureHammerPointerDown, out m.PictureHammerRotationTransform);
            m.PictureNailingParticles = SceneKit.Particles("PictureNailingParticles", m.PictureHammer, -40, -45);
            // The tool hovers to its idle spot, which the manager moves between the wallpapers and offscreen.
            m.WallpaperTool = SceneKit.Ui<DragAndDropRectTransform>("WallpaperTool", m, -50, 700, 60, 60);
            // The tool starts disabled and high above the strips at y 700. HoverWhenIdle is set so
            // it has its idle motion once it is enabled.
            m.WallpaperTool.enabled = false;
            m.WallpaperTool.HoverWhenIdle = true;

            // The landing particles sit 20 below the frame's floor position of (-40, -310).
            m.FrameFallsParticles = SceneKit.Particles("FrameFallsParticles", m, -40, -330);
            // These three particle emitters are parented to the drop targets, so each one plays
            // where its item gets placed.
            m.FramePlacedParticles = SceneKit.Particles("FramePlacedParticles", frameTarget);
            m.HandlePlacedParticles = SceneKit.Particles("HandlePlacedParticles", handleTarget);
            m.PicturePlacedParticles = SceneKit.Particles("PicturePlacedParticles", pictureTarget);
            m.PopinCharacter = SceneKit.PopinCharacter(m, -440, -250);
            SceneKit.Button("CloseButton", m, 470, 340, m.CloseButtonPressed, 60, 60);

            // Every field in this chain receives the value of the same single SceneKit.Curve(0.5f)
            // call.
            m.FrameNailsMoveInCurveAndDuration = m.HandleMoveInCurveAndDuration = m.ScrewMoveInCurveAndDuration =
                m.FrameHammerMovingCurveAndDuration = m.ScrewdriverMoveCurveAndDuration = m.PictureNailMoveInCurveAndDuration =
                m.PictureHammerMovingCurveAndDuration = m.PlacedWallpaperProgressCurveAndDuration = SceneKit.Curve(0.5f);
            // The wallpaper choice, strip and picture moves get a slightly longer 0.6 curve than
            // the 0.5 one above.
            m.WallpaperChoosingMoveInCurveAndDuration = m.WallpaperChoosingMoveOutCurveAndDuration = m.PlacedWallpaperMoveInCurveAndDuration =
                m.PictureMoveInCurveAndDuration = m.PictureMoveOutCurveAndDuration = SceneKit.Curve(0.6f);
            m.WallpaperChoosingSelectedCurveAndDuration = SceneKit.Curve(0.4f);
            // The hammer swing uses the whole Wobble, curve and duration both, so it swings out
            // and ends where it began.
            m.FrameHammerHitRotationCurveAndDuration = m.PictureHammerHitRotationCurveAndDuration = Wobble();
        }


        static Sprite Named(string name)
        {
            // Each sprite is a blank with a name set on it. The name is what marks one option
            // apart from another.
            var sprite = SceneKit.Blank();
            sprite.name = name;
            return sprite;
        }

        static Sprite[] Sprites(int count)
        {
            // These blank sprites are animation frames; only their count matters here.
            return Enumerable.Range(0, count).Select(i => SceneKit.Blank()).ToArray();
        }

        /// <summary>There and back: a swing or a wobble that ends where it began.</summary>
        static CurveAndDuration Wobble()
        {
            return new CurveAndDuration { Curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0)), Duration = 0.3f };
        }

        /// <summary>A hidden pulsing outline over a drop target.</summary>
        static ColorPulse Guide(string name, RectTransform target)
        {
            // The outline is the target's child at (0, 0) and takes its size from the target's
            // sizeDelta, so it covers the whole drop area.
            var pulse = SceneKit.Art(name, target, 0, 0, target.sizeDelta.x, target.sizeDelta.y).gameObject.AddComponent<ColorPulse>();
            pulse.CurveAndDuration = SceneKit.Curve(0.8f);
            pulse.gameObject.SetActive(false);
            return pulse;
        }

        /// <summary>An item the manager enables once it has arrived; dropped near its target's centre it is placed.</summary>
        static DragAndDropRectTransform Draggable(string name, Component parent, float x, float y, float w, float h, RectTransform target)
        {
            var drag = SceneKit.Ui<DragAndDropRectTransform>(name, parent, x, y, w, h);
            drag.Target = target;
            // 120 is the greatest distance from the target's centre at which a drop still counts
            // as placed.
            drag.MinimumDistance = 120;
            drag.enabled = false;
            return drag;
        }

        static RoomFixingNail Nail(string name, Component parent, float x, float y)
        {
            // The nail is 16x60, with the full-nail art shown and the head alone hidden, for the
            // state after it has been hammered in.
            var nail = SceneKit.Ui(name, parent, x, y, 16, 60, false).gameObject.AddComponent<RoomFixingNail>();
            nail.NailFull = SceneKit.Art("NailFull", nail, 0, 0, 16, 60).gameObject;
            nail.NailHead = SceneKit.Hidden(SceneKit.Art("NailHead", nail, 0, 25, 16, 10));
            return nail;
        }

        /// <summary>A hammer offscreen right, tapped through its PointerDownTrigger; its head swings.</summary>
        static RectTransform Hammer(string name, Component parent, out PointerDownTrigger pointerDown, out Transform head)
        {
            // Both hammers start at (650, 200), right of the play area. The manager moves them
            // through their offscreen offset.
            var hammer = SceneKit.Ui(name, parent, 650, 200, 90, 110);
            pointerDown = hammer.gameObject.AddComponent<PointerDownTrigger>();
            head = SceneKit.Art("Head", hammer, 0, 0, 90, 110);
            return hammer;
        }

        /// <summary>A wallpaper strip hanging from its top edge (pivot at the top), rolled down by its progress.</summary>
        static RoomFixingWallpaper Wallpaper(Component parent, float x)
        {
            // Setting the pivot to the top after placing the strip puts its top edge at y 330, so
            // the 600-tall strip reaches down to -270.
            var rt = SceneKit.Ui("PlacedWallpaper", parent, x, 330, 180, 600, false);
            rt.pivot = new Vector2(0.5f, 1);
            var wallpaper = rt.gameObject.AddComponent<RoomFixingWallpaper>();
            // The image starts with zero height and hangs from the same top edge, so it can grow
            // downwards.
            wallpaper.WallpaperImageRectTransform = SceneKit.Art("WallpaperImage", wallpaper, 0, 0, 180, 0);
            wallpaper.WallpaperImageRectTransform.pivot = new Vector2(0.5f, 1);
            wallpaper.WallpaperImage = wallpaper.WallpaperImageRectTransform.GetComponent<Image>();
            wallpaper.Roll = SceneKit.Ui("Roll", wallpaper, 0, 0, 200, 40, false);
            wallpaper.RollImage = SceneKit.Art("RollImage", wallpaper.Roll, 0, 0, 200, 40).GetComponent<Image>();
            wallpaper.ShadowImage = SceneKit.Art("Shadow", wallpaper.Roll, 0, -25, 200, 20).GetComponent<Image>();
            wallpaper.ToolContainer = SceneKit.Ui("ToolContainer", wallpaper, 0, 0, 10, 10, false);
            // As progress goes from 0 to 1, these curves take the shadow alpha from 0.6 down to 0
            // and the roll's scale from 1 down to 0.3.
            wallpaper.ShadowAlphaCurve = AnimationCurve.Linear(0, 0.6f, 1, 0);
            wallpaper.RollScaleCurve = AnimationCurve.Linear(0, 1, 1, 0.3f);
            wallpaper.RollSprites = Sprites(4);
            wallpaper.RollSpriteProgressDuration = 0.05f;
            return wallpaper;
        }
    }
}
