/*
 * Builds the planting minigame in the editor. Build creates a PlantingManager root, a row of
 * planting spots under a shared container, and four tappable props made by the generic Prop
 * helper, whose taps go to the manager's matching handlers. It also adds a popin character and a
 * close button. Finally it sets the tween curves and the sound names the manager uses.
 */
using UnityEngine;

namespace Elnetec.Example
{
    /// <summary>The planting minigame: three spots, the shovel, seed bag, cloud and sun, a popin character.</summary>
    public static class PlantingScene
    {
        public static void Build()
        {
            var manager = SceneKit.MinigameRoot<PlantingManager>("Planting");
            var spots = SceneKit.Ui("Spots", manager, 0, -200, 900, 200, false);
            // The array length alone fixes how many spots are built, because the loop runs to
            // Spots.Length.
            manager.Spots = new PlantingSpot[3];
            for (var i = 0; i < manager.Spots.Length; i++)
            {
                // x = -300 + 300 × i gives -300, 0 and 300, three 150-wide spots spread evenly
                // across the 900-wide Spots container.
                var spot = SceneKit.Ui<PlantingSpot>("Spot", spots, -300 + 300 * i, 0, 150, 100);
                // Each spot gets an Animator, but no controller is assigned here.
                spot.gameObject.AddComponent<Animator>();
                spot.SeedDroppedParticles = SceneKit.Particles("SeedDroppedParticles", spot);
                spot.SoilWateredParticles = SceneKit.Particles("SoilWateredParticles", spot);
                spot.HalfGrownParticles = SceneKit.Particles("HalfGrownParticles", spot);
                spot.FullyGrownParticles = SceneKit.Particles("FullyGrownParticles", spot);
                manager.Spots[i] = spot;
            }

            // The shovel starts at x = -300, over the first spot. The seed bag and cloud share x =
            // 0, and the sun is at 350.
            manager.Shovel = Prop<PlantingShovel>("Shovel", manager, -300, manager.ShovelTapped);
            // The dirt particles sit 60 units below the shovel's centre. Unlike the sun's
            // particles, they are not stored in a manager field.
            SceneKit.Particles("DirtParticles", manager.Shovel, 0, -60);
            // The shovel and seed bag both get an onscreen Y offset of 150.
            manager.ShovelOnscreenYOffset = 150;
            manager.SeedBag = Prop<PlantingSeedBag>("SeedBag", manager, 0, manager.SeedbagTapped);
            manager.SeedbagOnscreenYOffset = 150;
            manager.Cloud = Prop<PlantingCloud>("Cloud", manager, 0, manager.CloudTapped);
            SceneKit.Particles("RainParticles", manager.Cloud, 0, -60);
            manager.Sun = Prop<PlantingSun>("Sun", manager, 350, manager.SunTapped);
            manager.Sun.Particles = SceneKit.Particles("SunParticles", manager.Sun);
            manager.PopinCharacter = SceneKit.PopinCharacter(manager, -400, -250);
            SceneKit.Button("CloseButton", manager, 470, 340, manager.CloseButtonPressed, 60, 60);

            // Moves onscreen and offscreen take 0.6 s, and moves between spots take 0.4 s.
            manager.MoveOnscreenCurveAndDuration = SceneKit.Curve(0.6f);
            manager.MoveOffscreenCurveAndDuration = SceneKit.Curve(0.6f);
            manager.MoveToSpotCurveAndDuration = SceneKit.Curve(0.4f);
            // The sounds are set as string names, not clips.
            manager.ShovelDigSound = "planting_shovel_dig";
            manager.ShovelMoveToNextPositionSound = "planting_shovel_move";
            manager.ShovelFillSound = "planting_shovel_fill";
            manager.SeedBagFlyingSound = "planting_seedbag_flying";
            manager.PlantSeedSound = "planting_plant_seed";
            manager.CloudMovingSound = "planting_cloud_moving";
            manager.CloudWateringSound = "planting_cloud_watering";
            manager.SunMovingSound = "planting_sun_moving";
            manager.SunShiningSound = "planting_sun_shining";
            manager.PlantsGrowingSound = "planting_plants_growing";
        }

        /// <summary>A tappable prop with its Animator on an art child, wired to the manager's handler.</summary>
        static T Prop<T>(string name, PlantingManager manager, float x, UnityEngine.Events.UnityAction tapped) where T : Component
        {
            // Every prop is 120 by 120 at y = 0 relative to the manager. Its Animator goes on the
            // same-size Art child, not on the tappable root.
            var prop = SceneKit.Ui<T>(name, manager, x, 0, 120, 120);
            SceneKit.Ui("Art", prop, 0, 0, 120, 120, false).gameObject.AddComponent<Animator>();
            SceneKit.OnClick(prop, tapped);
            return prop;
        }
    }
}
