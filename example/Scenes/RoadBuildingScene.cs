/*
 * Builds the road-building minigame in the editor as three stages under one RoadBuildingManager.
 * The first stage mixes two bottles into a truck whose liquid is revealed by a growing mask. The
 * second is a stirrer dragged inside the truck. The third pours road with a draggable truck and
 * then rolls it with a draggable roller, each along a road strip whose mask grows from one edge.
 * Drags and bottle taps reach the manager through persistent listeners, and the stirrer, truck,
 * roller and both strips start inactive. Pivot returns the rect it changes, so the helper calls
 * can be nested.
 */
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Elnetec.Example
{
    /// <summary>
    /// The road-building minigame: two bottles and the mixing truck with its stirrer, then the
    /// pouring truck driving in from the right and the roller from the left along the road strip.
    /// </summary>
    public static class RoadBuildingScene
    {
        public static void Build()
        {
            var manager = SceneKit.MinigameRoot<RoadBuildingManager>("RoadBuilding");
            // Turning off raycastTarget stops the road image from receiving pointer events.
            SceneKit.Ui("Road", manager, 0, -230, 1024, 120).GetComponent<Image>().raycastTarget = false;
            // There are two selectable drivers, "girl" and "boy", built by Option.
            manager.CharacterOptions = new[] { Option("girl"), Option("boy") };

            // Premixing and mixing: the truck drives in from the left, the bottles drop in from above.
            manager.TruckForMixing = SceneKit.Ui("TruckForMixing", manager, 150, 0, 360, 220);
            // The mixing driver's image is kept in a local until TruckDrivers is filled at the end
            // of Build.
            var mixingDriver = SceneKit.Ui("MixingDriver", manager.TruckForMixing, -140, 40, 60, 60).GetComponent<Image>();
            // The mask starts at height 0 with a bottom pivot, so growing it toward
            // TruckForMixingLiquidMaskHeight (230) reveals the 230-tall liquid from the bottom up.
            manager.TruckForMixingLiquidMask = Pivot(SceneKit.Ui("TruckForMixingLiquidMask", manager.TruckForMixing, 40, -80, 240, 0, false), 0.5f, 0);
            manager.TruckForMixingLiquid = Pivot(SceneKit.Ui("TruckForMixingLiquid", manager.TruckForMixingLiquidMask, 0, 0, 240, 230), 0.5f, 0).GetComponent<Image>();
            // The 40-tall foam also has a bottom pivot. Because AutoStart is false, its height
            // animation waits for the manager instead of starting by itself.
            manager.AnimatedHeight = Pivot(SceneKit.Ui("Foam", manager.TruckForMixingLiquidMask, 0, 0, 240, 40), 0.5f, 0).gameObject.AddComponent<AnimateRectHeight>();
            manager.AnimatedHeight.AutoStart = false;
            manager.AnimatedHeight.TargetHeightPercentage = 0.9f;
            manager.AnimatedHeight.CurveDuration = SceneKit.Curve(2);
            manager.Bubbles = SceneKit.Particles("Bubbles", manager.TruckForMixing, 40, -40);
            manager.Bubbles.Looping = true;
            // ±900 lies well beyond the 1024-wide road, whose half-width is 512, so the truck
            // starts and ends out of view.
            manager.TruckForMixingStartingPosition = new Vector2(-900, 0);
            manager.TruckForMixingEndingPosition = new Vector2(900, 0);
            manager.TruckForMixingMoveInCurveAndDuration = SceneKit.Curve(1);
            manager.TruckForMixingMoveOutCurveAndDuration = SceneKit.Curve(1.2f);
            manager.TruckForMixingLiquidMaskHeight = 230;
            manager.TruckForMixingLiquidMaskDuration = 1.5f;
            manager.TruckForMixingLiquidMaskCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            // The liquid's start colour is purple-grey and its end colour is dark grey.
            manager.TruckForMixingLiquidStartColor = new Color(0.6f, 0.4f, 0.6f);
            manager.TruckForMixingLiquidEndColor = new Color(0.2f, 0.2f, 0.2f);
            // Each bottle's index must match its array position, because that index is what
            // BottleClicked receives. The bottles sit at x = -380 and -220.
            manager.Bottles = new[] { Bottle(manager, 0, -380, Color.red), Bottle(manager, 1, -220, Color.blue) };
            manager.BottleMoveInCurveAndDuration = SceneKit.Curve(0.8f);
            manager.BottleMoveOutCurveAndDuration = SceneKit.Curve(0.6f);
            manager.MixBottleLiquidMaskCurveAndDuration = SceneKit.Curve(1);
            manager.MixBottleLidTargetPosition = new Vector2(80, 200);
            manager.MixBottleLidCurveAndDuration = SceneKit.Curve(0.4f);

            // Stirring: the stirrer is dragged about inside the truck's drum.
            manager.StirringNeeded = 30;
            // The stirrer is 40 by 160 and fills the container's 160 height.
            manager.StirrerContainer = SceneKit.Ui("StirrerContainer", manager.TruckForMixing, 40, 60, 260, 160, false);
            manager.Stirrer = SceneKit.Ui("Stirrer", manager.StirrerContainer, 0, 0, 40, 160);
            var stirrer = manager.Stirrer.gameObject.AddComponent<DragTrigger>();
            UnityEventTools.AddPersistentListener(stirrer.onDrag, manager.OnStirrerDrag);
            UnityEventTools.AddPersistentListener(stirrer.onEndDrag, manager.OnStirrerEndDrag);
            // The stirrer stays inactive until the stirring stage.
            manager.Stirrer.gameObject.SetActive(false);
            // Its offscreen position is 500 units above.
            manager.StirrerOffscreenPosition = new Vector2(0, 500);
            manager.StirrerMoveInCurveAndDuration = SceneKit.Curve(0.6f);
            manager.StirrerMoveOutCurveAndDuration = SceneKit.Curve(0.6f);
            manager.StirringDoneParticles = SceneKit.Particles("StirringDoneParticles", manager.StirrerContainer);

            // Pouring: the truck's position is measured leftwards from the right screen edge.
            manager.PouringDragContainer = Pivot(SceneKit.Ui("PouringDragContainer", manager, 512, -230, 1024, 200, false), 1, 0.5f);
            // A pivot x of 1 makes the poured strip and its mask grow leftward from the right
            // edge. The out argument writes the mask straight into the manager's field.
            manager.PouredRoad = Strip("PouredRoad", manager.PouringDragContainer, 1, out manager.PouredRoadMask);
            manager.Truck = SceneKit.Ui("Truck", manager.PouringDragContainer, 200, 0, 200, 120);
            manager.TruckLiquidMask = Pivot(SceneKit.Ui("TruckLiquidMask", manager.Truck, 30, -20, 100, 60), 0.5f, 0);
            manager.AlfonsInTruck = SceneKit.Ui("AlfonsInTruck", manager.Truck, -60, 30, 50, 50);
            // The truck has two 40-wide wheels at x = -60 and 60. They are turned at 1.5 times the
            // rate set by TruckWheelRotationFactor.
            manager.TruckWheels = new Transform[] { SceneKit.Ui("Wheel", manager.Truck, -60, -60, 40, 40), SceneKit.Ui("Wheel", manager.Truck, 60, -60, 40, 40) };
            manager.TruckMovingParticles = SceneKit.Particles("TruckMovingParticles", manager.Truck, 100, -40);
            manager.TruckMovingParticles.Looping = true;
            var truck = manager.Truck.gameObject.AddComponent<DragTrigger>();
            UnityEventTools.AddPersistentListener(truck.onDrag, manager.OnTruckDrag);
            UnityEventTools.AddPersistentListener(truck.onEndDrag, manager.OnTruckEndDrag);
            manager.Truck.gameObject.SetActive(false);
            manager.TruckWheelRotationFactor = 1.5f;
            // The full length of 1150 equals the width of the strip and its asphalt in Strip. The
            // starting length of -200 is negative.
            manager.PouredRoadStartingLength = -200;
            manager.PouredRoadDragLength = 350;
            manager.PouredRoadFullLength = 1150;
            // At an acceleration of 1000 the truck reaches its maximum speed of 500 from rest in
            // 500 / 1000 = 0.5 s. A deceleration of 500 stops it from full speed in 1 s.
            manager.TruckAcceleration = 1000;
            manager.TruckDeceleration = 500;
            manager.TruckMaxSpeed = 500;
            manager.TruckRotationSmoothDampTime = 0.1f;
            // This curve maps speed factors 0 to 1 onto rotations 0 to 3.
            manager.TruckSpeedMaxRotationCurve = AnimationCurve.Linear(0, 0, 1, 3);
            manager.AlfonsInTruckSpeedRotationCurve = AnimationCurve.Linear(0, 0, 1, 1);
            manager.PouringDoneParticles = SceneKit.Particles("PouringDoneParticles", manager, -300, -230);

            // Rolling: the roller's position is measured rightwards from the left screen edge.
            manager.RollingDragContainer = Pivot(SceneKit.Ui("RollingDragContainer", manager, -512, -230, 1024, 200, false), 0, 0.5f);
            // A pivot x of 0 makes the rolled strip grow rightward, mirroring the poured road.
            manager.RolledRoad = Strip("RolledRoad", manager.RollingDragContainer, 0, out manager.RolledRoadMask);
            manager.Roller = SceneKit.Ui("Roller", manager.RollingDragContainer, -200, 0, 200, 140);
            manager.AlfonsInRoller = SceneKit.Ui("AlfonsInRoller", manager.Roller, 20, 40, 50, 50);
            manager.RollerBigWheel = SceneKit.Ui("BigWheel", manager.Roller, -50, -50, 80, 80);
            manager.RollerSmallWheel = SceneKit.Ui("SmallWheel", manager.Roller, 60, -55, 50, 50);
            var roller = manager.Roller.gameObject.AddComponent<DragTrigger>();
            UnityEventTools.AddPersistentListener(roller.onDrag, manager.OnRollerDrag);
            UnityEventTools.AddPersistentListener(roller.onEndDrag, manager.OnRollerEndDrag);
            manager.Roller.gameObject.SetActive(false);
            // The small wheel turns 1.6 times per big-wheel turn, matching its smaller size (50
            // against 80).
            manager.RollerBigWheelRotationFactor = 1;
            manager.RollerSmallWheelRotationFactor = 1.6f;
            manager.RolledRoadStartingLength = -200;
            manager.RolledRoadDragLength = 350;
            manager.RolledRoadFullLength = 1150;
            manager.RollerAcceleration = 1000;
            manager.RollerDeceleration = 500;
            manager.RollerMaxSpeed = 500;
            manager.AlfonsInRollerSpeedRotationCurve = AnimationCurve.Linear(0, 0, 1, 1);
            manager.RollingDoneParticles = SceneKit.Particles("RollingDoneParticles", manager, 300, -230);

            // TruckDrivers holds both the mixing driver and the pouring driver, while
            // RollerDrivers holds only the roller's driver.
            manager.TruckDrivers = new[] { mixingDriver, manager.AlfonsInTruck.GetComponent<Image>() };
            manager.RollerDrivers = new[] { manager.AlfonsInRoller.GetComponent<Image>() };
            manager.WaitBeforeStarting = 0.5f;
            manager.WaitBeforeFinishing = 1.5f;
            manager.TruckSound = "roadbuilding_truck";
            // On the way in the pitch falls from 1.2 to 0.8, and on the way out it rises from 0.8
            // to 1.2.
            manager.TruckMoveInPitchCurve = AnimationCurve.Linear(0, 1.2f, 1, 0.8f);
            manager.TruckMoveOutPitchCurve = AnimationCurve.Linear(0, 0.8f, 1, 1.2f);
            manager.TruckSpeedPitchCurve = AnimationCurve.Linear(0, 0.8f, 1, 1.2f);
            manager.MixBottleEmptyingSound = "roadbuilding_bottle_emptying";
            manager.StirrerSound = "roadbuilding_stirrer";
            // The gap between stirring sounds is drawn from 0.3 to 0.6.
            manager.StirringSoundPeriod = new RandomFloat(0.3f, 0.6f);
            manager.RollingSound = "roadbuilding_rolling";
            manager.RollingSpeedPitchCurve = AnimationCurve.Linear(0, 0.8f, 1, 1.2f);
            SceneKit.Button("CloseButton", manager, 470, 340, manager.CloseButtonPressed, 60, 60);
        }

        /// <summary>
        /// The pivot is set after creation and the same rect is returned, so Pivot can wrap a
        /// SceneKit.Ui call directly.
        /// </summary>
        static RectTransform Pivot(RectTransform rt, float x, float y)
        {
            rt.pivot = new Vector2(x, y);
            return rt;
        }

        /// <summary>A driver: the sprite shown in the vehicles and the voice's sound config prefab.</summary>
        static RoadBuildingManager.CharacterOption Option(string look)
        {
            // The sound names come from the look, so "girl" gives girl_hello, girl_thoughtful and
            // girl_wohoo. The config object is then turned into a prefab.
            var config = new GameObject(look + "Sounds").AddComponent<CharacterSoundConfig>();
            config.Hello = look + "_hello";
            config.Thoughtful = look + "_thoughtful";
            config.Wohoo = look + "_wohoo";
            return new RoadBuildingManager.CharacterOption { Sprite = SceneKit.Blank(), SoundConfigPrefab = SceneKit.Prefab(config.gameObject) };
        }

        /// <summary>A bottle with its lid, liquid and particles; a tap calls BottleClicked(index).</summary>
        static RoadBuildingBottle Bottle(RoadBuildingManager manager, int index, float x, Color color)
        {
            // Indexes 0 and 1 name the bottles Bottle1 and Bottle2.
            var bottle = SceneKit.Ui<RoadBuildingBottle>("Bottle" + (index + 1), manager, x, 80, 100, 180);
            bottle.Lid = SceneKit.Ui("Lid", bottle, 0, 100, 60, 30);
            // The 150-tall mask has a bottom pivot at y = -90, half of the bottle's 180 height
            // below its centre.
            bottle.LiquidMask = Pivot(SceneKit.Ui("LiquidMask", bottle, 0, -90, 90, 150, false), 0.5f, 0);
            Pivot(SceneKit.Ui("Liquid", bottle.LiquidMask, 0, 0, 90, 150), 0.5f, 0).GetComponent<Image>().color = color;
            bottle.Particles = SceneKit.Particles("Particles", bottle, 0, 90);
            bottle.Particles.Gravity = 300;
            bottle.ColorInTruck = color;
            // The bottle keeps the same x offscreen, 600 units up.
            bottle.OffscreenPosition = new Vector2(x, 600);
            // HoveringRectTransform is added but starts disabled.
            bottle.gameObject.AddComponent<HoveringRectTransform>().enabled = false;
            var button = bottle.gameObject.AddComponent<Button>();
            // AddIntPersistentListener stores the index as a fixed argument, so each bottle's
            // click reports its own index.
            UnityEventTools.AddIntPersistentListener(button.onClick, manager.BottleClicked, index);
            return bottle;
        }

        /// <summary>An inactive road strip whose mask grows from the pivot side as the road is laid.</summary>
        static RectTransform Strip(string name, RectTransform container, float pivotX, out RectTransform mask)
        {
            // The strip is 1150 wide, matching the full road length of both road stages.
            var strip = Pivot(SceneKit.Ui(name, container, 0, 0, 1150, 60, false), pivotX, 0.5f);
            // The mask starts at width 0 with the strip's pivot, so widening it reveals the
            // asphalt from that edge.
            mask = Pivot(SceneKit.Ui(name + "Mask", strip, 0, 0, 0, 60, false), pivotX, 0.5f);
            // The asphalt is always full width and only the mask limits what shows. Its
            // raycastTarget is off, so it receives no pointer events.
            Pivot(SceneKit.Ui(name + "Asphalt", mask, 0, 0, 1150, 60), pivotX, 0.5f).GetComponent<Image>().raycastTarget = false;
            // Both road strips start hidden.
            strip.gameObject.SetActive(false);
            return strip;
        }
    }
}
