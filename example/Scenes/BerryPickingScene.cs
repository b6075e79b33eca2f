/*
 * Builds the berry picking minigame as a tree of UI objects under a root that carries
 * BerryPickingManager, and stores those objects, the berry prefabs, the animation curves and the
 * sound names in the manager's fields. Build goes in layers: the two bushes with their berry
 * positions, then the stalk with its top marker and slots, then the dragging container, and last
 * the characters, whose feeding targets are created inside that container. Pickable is public and
 * FruitPickingScene also uses it to make its prefabs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Elnetec.Example
{
    /// <summary>The berry picking minigame: two bushes of four berries each, the stalk with eight slots, Alfons and Milla.</summary>
    public static class BerryPickingScene
    {
        public static void Build()
        {
            var manager = SceneKit.MinigameRoot<BerryPickingManager>("BerryPicking");
            manager.Bushes = new GameObject[2];
            // Both entries come from Pickable, so each berry prefab is a 50 by 50 image with
            // shaking and particles.
            manager.BerryPrefabs = new[] { Pickable("Berry", 50), Pickable("Berry", 50) };
            for (var b = 0; b < 2; b++)
            {
                // Bush b is centred at x = -330 + 300b, so the two bushes sit at -330 and -30,
                // each 260 wide and 220 high.
                var bush = SceneKit.Ui("Bush", manager, -330 + 300 * b, 120, 260, 220);
                for (var i = 0; i < 6; i++)
                {
                    // The six positions form a 3 by 2 grid: i % 3 picks x -80, 0 or 80 and i / 3
                    // picks y 50 or -40. For example, i = 4 lands at (0, -40).
                    SceneKit.Ui("BerryPosition", bush, -80 + 80 * (i % 3), 50 - 90 * (i / 3), 10, 10, false);
                }
                manager.Bushes[b] = bush.gameObject;
            }
            manager.MinDistance = 60;

            manager.Stalk = SceneKit.Ui("Stalk", manager, 300, 0, 20, 520);
            // The stalk is built at (300, 0), but this value holds (300, 120), which is 120
            // higher.
            manager.StalkStartingAnchoredPosition = new Vector2(300, 120);
            // The marker sits 250 above the stalk's centre, which is near the top end of its 520
            // height.
            manager.TopOfStalkPosition = SceneKit.Ui("TopOfStalk", manager.Stalk, 0, 250, 10, 10, false);
            var slots = SceneKit.Ui("BerriesOnStalk", manager.Stalk, 0, 0, 10, 10, false);
            for (var i = 0; i < 8; i++)
            {
                // There are eight slots at y = 200 - 55i, running from 200 down to -185, all
                // inside the stalk's 520 height.
                SceneKit.Ui("Slot", slots, 0, 200 - 55 * i, 10, 10, false);
            }
            manager.BerryContainerOnStalk = slots.gameObject;
            manager.FlyToStalkCurveAndDuration = SceneKit.Curve(0.5f);
            manager.SlideOnStalkCurveAndDuration = SceneKit.Curve(0.3f);
            manager.StalkMoveCurveAndDuration = SceneKit.Curve(0.6f);

            manager.DraggingContainer = SceneKit.Ui("DraggingContainer", manager, 0, 0, SceneKit.Width, SceneKit.Height, false);
            manager.Characters = new[] { Character(manager, "Alfons", -330), Character(manager, "Milla", -30) };
            // The targets are read from Characters, so Characters must be assigned first. Index 0
            // is Alfons and index 1 is Milla.
            manager.AlfonsFeedingTarget = manager.Characters[0].FeedingTarget;
            manager.MillaFeedingTarget = manager.Characters[1].FeedingTarget;
            // The characters were added to the manager after the container, so this moves the
            // container after them again. The close button is created afterwards and still comes
            // after it.
            manager.DraggingContainer.SetAsLastSibling();
            manager.BerryScaleDownCurveAndDuration = SceneKit.Curve(0.4f);
            SceneKit.Button("CloseButton", manager, 470, 340, manager.CloseButtonPressed, 60, 60);

            manager.ShakeOnBushSound = "berry_shake_bush";
            manager.ShakeOnStalkSound = "berry_shake_stalk";
            manager.PickFromBushSound = "berry_pick_bush";
            manager.PickFromStalkSound = "berry_pick_stalk";
            manager.BackToStalkSound = "berry_back_to_stalk";
            manager.CharacterEatingSound = "berry_character_eating";
        }

        /// <summary>A character walking in from below; its feeding target lies in the dragging container, above its head.</summary>
        static BerryPickingManager.CharacterConfig Character(BerryPickingManager manager, string name, float x)
        {
            // The character stands at (x, -250). Its offscreen position keeps the same x at y
            // -600, straight below.
            var character = SceneKit.Character(name, manager, x, -250);
            // The feeding target is created in manager.DraggingContainer, so Build must set that
            // container before it calls Character. The target's y of -170 is 80 above the
            // character's -250.
            return new BerryPickingManager.CharacterConfig
            {
                Transform = character.transform,
                CharacterAnimator = character,
                CharacterVariations = SceneKit.Variations(character.gameObject, name.ToLowerInvariant()),
                Renderer = character.GetComponent<SpriteRenderer>(),
                OffscreenLocalPosition = new Vector3(x, -600, 0),
                MoveInCurveAndDuration = SceneKit.Curve(1f),
                FeedingTarget = SceneKit.Ui(name + "FeedingTarget", manager.DraggingContainer, x, -170, 10, 10, false),
            };
        }

        /// <summary>A prefab of something picked and fed (berry, fruit): an image that shakes and bursts into particles.</summary>
        public static GameObject Pickable(string name, float size)
        {
            // The RectTransform is added at creation, which lets the next line cast go.transform
            // to it.
            var go = new GameObject(name, typeof(RectTransform));
            ((RectTransform)go.transform).sizeDelta = new Vector2(size, size);
            // The cast to int truncates, so the sprite matches the rect exactly only for whole
            // sizes such as 50.
            go.AddComponent<Image>().sprite = SceneKit.Blank((int)size, (int)size);
            go.AddComponent<RandomShake>();
            // Each burst uses eight blank particles, each 12 in size.
            var particles = go.AddComponent<RectTransformParticles>();
            particles.ParticleSprite = SceneKit.Blank();
            particles.Count = 8;
            particles.Size = 12;
            return SceneKit.Prefab(go);
        }
    }
}
