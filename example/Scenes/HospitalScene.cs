/*
 * Creates the hospital minigame's objects through SceneKit and stores them, with timings and sound
 * names, in the public fields of one HospitalManager. Build does all the work and calls Wound,
 * Tray and FinishedAnimation for the repeated or self-contained pieces, each of which returns one
 * finished part to store. The wounds live on a layer of their own instead of under the scrolling
 * body, and each carries a disabled follower aimed at a spot on the body. Two orders matter in
 * Build: the wounds must exist before their followers are collected, and the finished animation
 * must exist before its particles are read.
 */
using System.Linq;
using UnityEngine;

namespace Elnetec.Example
{
    /// <summary>
    /// The hospital minigame: a tall body that scrolls from the legs (bottom wounds) up to the head
    /// (top wounds, the patient's mouth); trays with the pad, the plasters and the fruits slide in.
    /// </summary>
    public static class HospitalScene
    {
        public static void Build()
        {
            var manager = SceneKit.MinigameRoot<HospitalManager>("Hospital");
            // Body local y 0 is the screen top: the legs fill the screen, the head lies above it.
            var body = SceneKit.Ui("Body", manager, 0, 384, 1024, 1536);
            manager.Scrollables = new Transform[] { body };
            // The single target of -384 is the body's built y of 384 negated, a move of 768, the
            // height the pad container uses for one screen.
            manager.ScrollPositions = new[] { -384f };
            manager.ScrollCurveAndDuration = SceneKit.Curve(1);
            var patient = SceneKit.Character("Patient", body, 0, 550);
            manager.CharacterAnimator = patient;
            // The mouth is a child of the patient, which is a child of the body, so it scrolls
            // with the body; the fruit tray below uses it as its drop target.
            var mouth = SceneKit.Ui("Mouth", patient, 0, 60, 160, 120, false);

            // The wounds hang here and not under the body, so the body's scroll moves them only
            // while their followers are switched on.
            var layer = SceneKit.Ui("Wounds", manager, 0, 0, 1024, 3000, false);
            // Arguments are a name, the layer, the body, x, y and the plaster angle; the bottom
            // pair at y -450 and -400 lies on the legs, the top pair at 350 and 300 toward the
            // head.
            manager.BottomWounds = new[] { Wound("BottomWound", layer, body, -150, -450, 30), Wound("BottomWound", layer, body, 150, -400, -20) };
            manager.TopWounds = new[] { Wound("TopWound", layer, body, -200, 350, 10), Wound("TopWound", layer, body, 200, 300, -40) };
            // Wound adds a FollowingRectTransform to every wound it builds, so the array holds
            // four non-null followers, bottom wounds first.
            manager.EnableFollowingRectsWhenScrolling = manager.BottomWounds.Concat(manager.TopWounds)
                .Select(w => w.GetComponent<FollowingRectTransform>()).ToArray();
            manager.CleaningMinimumDistance = 60;
            manager.PlasterPlacedParticles = SceneKit.Particles("PlasterPlacedParticles", manager);

            manager.PadContainer = SceneKit.Ui("PadContainer", manager, 0, 0, 1024, 768, false);
            // The pad container is built at y 0 and comes in from one 768-high screen below it.
            manager.PadContainerMoveInStartPosition = new Vector2(0, -768);
            manager.Pad = SceneKit.Ui<DragAndDropRectTransform>("Pad", manager.PadContainer, 380, -260, 120, 120);
            manager.CleaningParticles = SceneKit.Particles("CleaningParticles", manager.Pad);

            manager.PlasterContainer = Tray("PlasterContainer", manager, 300, "Plaster", null);
            manager.PlasterContainerMoveInStartPosition = new Vector2(300, -600);
            manager.FruitContainer = Tray("FruitContainer", manager, -300, "Fruit", mouth);
            manager.FruitContainerMoveInStartPosition = new Vector2(-300, -600);
            SceneKit.Button("CloseButton", manager, 470, 340, manager.CloseButtonPressed, 60, 60);

            // Each container moves in and out with the same 0.6-second curve and duration.
            manager.PadContainerMoveInCurveAndDuration = manager.PadContainerMoveOutCurveAndDuration = SceneKit.Curve(0.6f);
            manager.PlasterContainerMoveInCurveAndDuration = manager.PlasterContainerMoveOutCurveAndDuration = SceneKit.Curve(0.6f);
            manager.FruitContainerMoveInCurveAndDuration = manager.FruitContainerMoveOutCurveAndDuration = SceneKit.Curve(0.6f);
            manager.FruitScaleCurveAndDuration = SceneKit.Curve(0.4f);
            manager.PlasterPlaceDuration = 0.5f;
            // AnimationCurve is a class, so rotation and scale hold one shared instance, and
            // editing one curve changes the other.
            manager.PlasterPlaceRotationCurve = manager.PlasterPlaceScaleCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            manager.WaitBeforeFinishing = 1;
            manager.WaitAfterFinishing = 1;
            manager.FinishedAnimation = FinishedAnimation(manager);
            // The ParticleSystem read here is the one FinishedAnimation added to the same object
            // as the animation.
            manager.FinishingParticles = manager.FinishedAnimation.GetComponent<ParticleSystem>();
            // GetFields without binding flags returns only public fields, so only public fields
            // whose names end in Sound get a value.
            foreach (var field in typeof(HospitalManager).GetFields().Where(f => f.Name.EndsWith("Sound")))
            {
                // Subtracting 5 cuts off the word Sound, and the rest is lowercased and prefixed:
                // a field named CleaningSound would receive hospital_cleaning. Every matching
                // field must accept a string, as SetValue is given one.
                field.SetValue(manager, "hospital_" + field.Name.Substring(0, field.Name.Length - 5).ToLowerInvariant());
            }
        }

        /// <summary>The stars of a finished minigame and their particles (inactive, as HospitalManager.FinishedAnimation holds it).</summary>
        static GameObject FinishedAnimation(HospitalManager manager)
        {
            var star = new GameObject("Star", typeof(SpriteRenderer), typeof(Animator));
            star.SetActive(false);
            // The trailing false leaves out the picture, so the 10 by 10 object carries only the
            // particles and the animation.
            var stars = SceneKit.Ui("FinishedAnimation", manager, 0, 0, 10, 10, false).gameObject;
            stars.AddComponent<ParticleSystem>();
            var animation = stars.AddComponent<FinishedMinigameAnimation>();
            animation.ObjPrefab = SceneKit.Prefab(star);
            animation.colors = new[] { Color.yellow, Color.white, Color.cyan };
            animation.WaitInSecBetweenObjects = 0.2f;
            stars.SetActive(false);
            return stars;
        }

        /// <summary>A wound over a spot of the body: clean skin, dirt on it, a pulsing highlight; it follows the spot once enabled.</summary>
        static HospitalWound Wound(string name, Component layer, RectTransform body, float x, float y, float angle)
        {
            var spot = SceneKit.Ui(name + "Spot", body, x, y, 10, 10, false);
            // The wound starts at the spot's body position plus the body's current y, so on the
            // separate layer it lines up with the spot: with the body at 384, the spot at y -450
            // puts the wound at -66.
            var wound = SceneKit.Ui<HospitalWound>(name, layer, x, y + body.anchoredPosition.y, 140, 140);
            // The clean and dirty images are the same size and position, so one covers the other.
            wound.Clean = SceneKit.Ui("Clean", wound, 0, 0, 120, 120).GetComponent<UnityEngine.UI.Image>();
            wound.Dirty = SceneKit.Ui("Dirty", wound, 0, 0, 120, 120).GetComponent<UnityEngine.UI.Image>();
            SceneKit.Ui<ColorPulse>("Pulse", wound, 0, 0, 140, 140).CurveAndDuration = SceneKit.Curve(0.8f);
            wound.PlasterAngle = angle;
            // The caller supplies the angle, and the scale of 1.2 is the same for all four wounds.
            wound.PlasterScale = 1.2f;
            var follow = wound.gameObject.AddComponent<FollowingRectTransform>();
            follow.TransformToFollow = spot;
            // The follower starts off, so the wound keeps its built position; Build lists it in
            // EnableFollowingRectsWhenScrolling.
            follow.enabled = false;
            return wound;
        }

        /// <summary>A tray of two draggable items, placed within 80 pixels of the target's centre.</summary>
        static RectTransform Tray(string name, Component parent, float x, string item, RectTransform target)
        {
            // Trays sit at y -290 near the bottom of the screen, and their move-in start positions
            // at -600 lie further down.
            var tray = SceneKit.Ui(name, parent, x, -290, 340, 160);
            for (var i = 0; i < 2; i++)
            {
                // For i 0 and 1 the items sit at x -100 and 100, 200 apart on the 340-wide tray.
                var drag = SceneKit.Ui<DragAndDropRectTransform>(item, tray, -100 + 200 * i, 0, 100, 70);
                // The fruit tray targets the patient's mouth, and the plaster tray passes null.
                drag.Target = target;
                drag.MinimumDistance = 80;
            }
            return tray;
        }
    }
}
