/*
 * Builds the leaf raking minigame under a LeafRakingManager and fills its fields: the scrolling
 * scene with the pile, the rake and its nine teeth, and the compost heap with an adult; then the
 * wheelbarrow with Alfons, the two tap areas and the sound names. Input reaches the manager
 * through persistent listeners that UnityEventTools adds: dragging the rake calls OnRakeDrag,
 * pressing the leaf area calls OnLeafFlyingTouch, and clicking the compost area calls
 * OnCompostingTouch. Everything that scrolls hangs under Scene, while the barrow, Alfons and the
 * touch areas hang directly from the manager. TouchArea, Pulse and Arc build the pieces the two
 * flying phases share.
 */
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Elnetec.Example
{
    /// <summary>
    /// The leaf raking minigame: six leaves strewn over the lawn, the rake, Alfons with the
    /// wheelbarrow, and past the lawn (the scene scrolls) the compost heap with an adult.
    /// </summary>
    public static class LeafRakingScene
    {
        public static void Build()
        {
            var manager = SceneKit.MinigameRoot<LeafRakingManager>("LeafRaking");
            var scene = SceneKit.Ui("Scene", manager, 0, 0, SceneKit.Width, SceneKit.Height, false);
            manager.Scene = scene;
            // The scene shifts to x -600 over 2 seconds on an ease-in-out curve, which brings the
            // heap at 750 to 150 and the adult at 950 to 350.
            manager.SceneTargetPosition = new Vector2(-600, 0);
            manager.SceneMoveDuration = 2;
            manager.SceneMoveCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

            // The leaves lie where they end up raked (a pile); the game strews them over LeafArea.
            manager.LeafArea = SceneKit.Ui("LeafArea", scene, -200, -180, 440, 160, false);
            // The container's spot at (200, -200) is also where the rake particles and the pile
            // hint sit.
            manager.LeafContainer = SceneKit.Ui("LeafContainer", scene, 200, -200, 1600, 800, false);
            // x and y offsets read in pairs, so twelve numbers give six leaves: three at y -15,
            // two at 10 and one at 30.
            var pile = new[] { -50, -15, 0, -15, 50, -15, -25, 10, 25, 10, 0, 30 };
            for (var i = 0; i < pile.Length; i += 2)
            {
                SceneKit.Ui("Leaf", manager.LeafContainer, pile[i], pile[i + 1], 60, 40);
            }
            manager.RakeParticles = SceneKit.Particles("RakeParticles", scene, 200, -200);

            // The rake is dragged by its handle; its teeth are the raking points.
            var rake = SceneKit.Ui("Rake", scene, -400, 100, 100, 240);
            manager.Rake = rake;
            manager.RakeContainer = scene;
            // Nine teeth, 10 apart from x -40 to 40, at y -115 near the lower end of the 240-high
            // rake.
            manager.RakingPoints = new RectTransform[9];
            for (var i = 0; i < 9; i++)
            {
                manager.RakingPoints[i] = SceneKit.Ui("Tooth", rake, -40 + 10 * i, -115, 4, 10, false);
            }
            // The rake's drag-and-drop component starts disabled, while the DragTrigger's onDrag
            // calls OnRakeDrag persistently.
            rake.gameObject.AddComponent<DragAndDropRectTransform>().enabled = false;
            UnityEventTools.AddVoidPersistentListener(rake.gameObject.AddComponent<DragTrigger>().onDrag, manager.OnRakeDrag);
            // Start and exit are the same point at x -700, so the rake leaves toward where it came
            // from.
            manager.RakeMoveInStartPosition = new Vector2(-700, 100);
            manager.RakeMoveOutTargetPosition = new Vector2(-700, 100);
            manager.RakeMoveInCurveAndDuration = SceneKit.Curve(0.8f);
            manager.RakeMoveOutCurveAndDuration = SceneKit.Curve(0.8f);

            var heap = SceneKit.Ui("CompostHeap", scene, 750, -170, 260, 150);
            manager.CompostFlyingTargetContainer = SceneKit.Ui("CompostTarget", heap, 0, 20, 10, 10, false);
            manager.CompostParticles = SceneKit.Particles("CompostParticles", heap, 0, 20);
            var adult = SceneKit.Character("Adult", scene, 950, -120);
            manager.AdultCharacterAnimator = adult;
            manager.AdultCharacterRenderer = adult.GetComponent<SpriteRenderer>();
            // The adult and, below, Alfons each get two named variations for their look.
            manager.AdultCharacterVariations = SceneKit.Variations(adult.gameObject, "grandma", "grandpa");

            var barrow = SceneKit.Ui("Wheelbarrow", manager, -700, -190, 180, 100);
            manager.Wheelbarrow = barrow;
            manager.WheelbarrowWheel = SceneKit.Ui("Wheel", barrow, 50, -50, 50, 50);
            manager.LeafFlyingTargetContainer = SceneKit.Ui("BarrowTarget", barrow, 0, 30, 10, 10, false);
            manager.BarrowParticles = SceneKit.Particles("BarrowParticles", barrow, 0, 30);
            // The handle point lies 130 left of the barrow's centre, and AlfonsOffset holds a
            // further 40 upward.
            manager.AlfonsPosition = SceneKit.Ui("Handle", barrow, -130, 0, 10, 10, false);
            manager.AlfonsOffset = new Vector3(0, 40, 0);
            // The barrow is built at x -700 and moves in to -20 with a wheel rotation of -720
            // degrees, two turns; for composting it moves to -120 with -1440, four turns.
            manager.WheelbarrowTargetPosition = new Vector2(-20, -190);
            manager.WheelbarrowMoveInDuration = 2;
            manager.WheelbarrowMoveInCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            manager.WheelbarrowWheelRotation = -720;
            manager.WheelbarrowWheelRotationCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            manager.WheelbarrowCompostingTargetPosition = new Vector2(-120, -190);
            manager.WheelbarrowCompostingMoveDuration = 2;
            manager.WheelbarrowCompostingMoveCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            manager.WheelbarrowWheelCompostingRotation = -1440;
            manager.WheelbarrowWheelCompostingRotationCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

            var alfons = SceneKit.Character("Alfons", manager, -150, -150);
            manager.Alfons = alfons.transform;
            manager.AlfonsAnimator = alfons;
            manager.KidCharacterRenderer = alfons.GetComponent<SpriteRenderer>();
            manager.KidCharacterVariations = SceneKit.Variations(alfons.gameObject, "alfons_red", "alfons_blue");

            // Leaves fly on a tap anywhere while the touch area is up; a hint pulses over the pile.
            manager.LeafFlyingTouch = TouchArea("LeafFlyingTouch", manager);
            // PointerDownTrigger reacts to the press itself, while the compost area below uses a
            // click.
            var leafTouch = manager.LeafFlyingTouch.AddComponent<PointerDownTrigger>();
            UnityEventTools.AddVoidPersistentListener(leafTouch.onPointerDown, manager.OnLeafFlyingTouch);
            manager.BarrowingPulse = Pulse("PileHint", manager.LeafFlyingTouch, 200, -200);
            // x moves linearly, and y follows Arc so the leaf rises above its straight path before
            // it lands.
            manager.LeafFlyingXCurve = AnimationCurve.Linear(0, 0, 1, 1);
            manager.LeafFlyingYCurve = Arc();

            manager.CompostTouch = TouchArea("CompostTouch", manager);
            SceneKit.OnClick(manager.CompostTouch.transform, manager.OnCompostingTouch);
            manager.CompostingPulse = Pulse("CompostHint", manager.CompostTouch, 150, -150);
            manager.CompostFlyingXCurve = AnimationCurve.Linear(0, 0, 1, 1);
            manager.CompostFlyingYCurve = Arc();

            SceneKit.Button("CloseButton", manager, 470, 340, manager.CloseButtonPressed, 60, 60);
            manager.RakeSound = "leafraking_rake";
            // Rake sounds are spaced by a random interval between 0.3 and 0.6 seconds.
            manager.RakeSoundInterval = new RandomFloat(0.3f, 0.6f);
            manager.RakeMoveInSound = "leafraking_rake_in";
            manager.RakeMoveOutSound = "leafraking_rake_out";
            manager.WheelbarrowSound = "leafraking_wheelbarrow";
            manager.LeafFlyingSound = "leafraking_leaf_flying";
        }

        /// <summary>An invisible screen-sized area catching taps, hidden until its phase.</summary>
        static GameObject TouchArea(string name, Component parent)
        {
            var area = SceneKit.Ui(name, parent, 0, 0, SceneKit.Width, SceneKit.Height);
            // The colour is fully transparent, but the Image stays and can still catch taps.
            area.GetComponent<Image>().color = Color.clear;
            // Both areas start inactive and catch nothing until they are switched on.
            area.gameObject.SetActive(false);
            return area.gameObject;
        }

        static ColorPulse Pulse(string name, GameObject parent, float x, float y)
        {
            var pulse = SceneKit.Ui<ColorPulse>(name, parent.transform, x, y, 180, 120);
            // The pulse does not start on its own; once started it runs white from alpha 0 to 0.5
            // over 0.6 seconds.
            pulse.StartAutomatically = false;
            pulse.StartColor = new Color(1, 1, 1, 0);
            pulse.EndColor = new Color(1, 1, 1, 0.5f);
            pulse.CurveAndDuration = SceneKit.Curve(0.6f);
            return pulse;
        }

        /// <summary>Overshoots on the way, so a leaf flies in an arc.</summary>
        static AnimationCurve Arc()
        {
            // Keyframes given only time and value have flat tangents, so the curve peaks at
            // exactly 3 at time 0.4 and ends at 1, the target's height.
            return new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.4f, 3), new Keyframe(1, 1));
        }
    }
}
