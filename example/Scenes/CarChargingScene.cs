/*
 * Builds the car charging minigame under a root that carries CarChargingManager and fills every
 * manager field. The objects are the station's outlet and three lamps (all hidden at first), a
 * road and a lane for the car, the charger head with its rope and drop area, the wind turbine and
 * the progress panel. Clicks go to manager methods. The turbine's drag is added through
 * UnityEventTools as a persistent editor listener, so this code depends on the UnityEditor
 * assembly. The closing block sets the timings, the turbine's rotation rules, the audio curves and
 * the sound names.
 */
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Elnetec.Example
{
    /// <summary>The car charging minigame: the charging station with its lamps, the charger head on its
    /// rope, the car that drives in, the wind turbine and the progress panel.</summary>
    public static class CarChargingScene
    {
        public static void Build()
        {
            var manager = SceneKit.MinigameRoot<CarChargingManager>("CarCharging");
            var station = SceneKit.Ui("ChargingStation", manager, -400, -80, 120, 260);
            manager.Outlet = SceneKit.Ui("Outlet", station, 0, 20, 50, 50);
            manager.OutletLit = SceneKit.Ui("OutletLit", manager.Outlet, 0, 0, 50, 50).gameObject;
            // The lit outlet stays hidden until it is turned on, and so do the three lamps below.
            manager.OutletLit.SetActive(false);
            manager.LitLamps = new GameObject[3];
            for (var i = 0; i < manager.LitLamps.Length; i++)
            {
                // The lamps sit in a row along the station's top at x -35, 0 and 35, with y 100.
                manager.LitLamps[i] = SceneKit.Ui("Lamp", station, -35 + 35 * i, 100, 30, 30).gameObject;
                manager.LitLamps[i].SetActive(false);
            }

            // The car's own parent and the one it drives in under lie on the same road.
            var road = SceneKit.Ui("Road", manager, 0, -200, SceneKit.Width, 200, false);
            // The lane has the same position and size as Road, so moving the car from one parent
            // to the other leaves it at the same height.
            manager.CarParentWhileMoving = SceneKit.Ui("CarLane", manager, 0, -200, SceneKit.Width, 200, false);
            // The car starts under Road at x 120, and a click calls OnCarClicked. Only the
            // button's RectTransform is kept.
            manager.Car = SceneKit.Button("Car", road, 120, 0, manager.OnCarClicked, 360, 160).GetComponent<RectTransform>();
            manager.DriverImage = SceneKit.Ui("Driver", manager.Car, 60, 50, 60, 60).GetComponent<Image>();
            // Two blank sprites are stored as the driver choices.
            manager.DriverOptions = new[] { SceneKit.Blank(), SceneKit.Blank() };
            var port = SceneKit.Ui("ChargingPort", manager.Car, -150, 20, 40, 40);
            manager.ConnectorBounce = port.gameObject.AddComponent<RandomBounce>();
            manager.ConnectorParticles = SceneKit.Particles("ConnectorParticles", port);
            // The drop area around the port holds the whole way from the station, so the head follows the finger.
            var chargeArea = SceneKit.Ui("ChargeArea", manager.Car, -150, 20, 1000, 700, false);

            manager.Rope = SceneKit.Rope(manager, 10, new Vector2(-320, -90), new Vector2(-400, -60));
            // The head sits at (-320, -60). Adding HeadLinkOffset (0, -30) gives (-320, -90), the
            // rope's first point.
            manager.Head = SceneKit.Ui("ChargerHead", manager, -320, -60, 60, 60, false).gameObject.AddComponent<DragAndDropRectTransform>();
            manager.HeadImage = SceneKit.Ui("HeadImage", manager.Head, 0, 0, 60, 60).gameObject;
            manager.HeadImagePlugged = SceneKit.Ui("HeadImagePlugged", manager.Head, 0, 0, 60, 60).gameObject;
            manager.HeadImagePlugged.SetActive(false);
            // Dropping the head is checked against ChargeArea, with 100 as the head's
            // MinimumDistance.
            manager.Head.Target = chargeArea;
            manager.Head.MinimumDistance = 100;
            manager.HeadLinkOffset = new Vector3(0, -30, 0);

            var turbine = SceneKit.Button("WindTurbine", manager, 330, 100, manager.WindTurbineTapped, 200, 320);
            // The listener is stored persistently on the DragTrigger's onDrag event, so each drag
            // calls WindTurbineDragged.
            UnityEventTools.AddVoidPersistentListener(turbine.gameObject.AddComponent<DragTrigger>().onDrag, manager.WindTurbineDragged);
            manager.WindTurbineWheel = SceneKit.Ui("Wheel", turbine, 0, 100, 200, 200);
            manager.WindTurbinePulse = turbine.gameObject.AddComponent<ColorPulse>();
            // The pulse does not start on its own. It runs for 0.6 when it is started.
            manager.WindTurbinePulse.StartAutomatically = false;
            manager.WindTurbinePulse.CurveAndDuration = SceneKit.Curve(0.6f);
            manager.WindTurbineBounce = turbine.gameObject.AddComponent<RandomBounce>();
            // The turbine's bounce period is a random value between 1 and 2.
            manager.WindTurbineBounce.Period = new RandomFloat(1, 2);

            manager.ChargingProgressPanel = SceneKit.Ui<ProgressPanel>("ChargingProgress", manager, 0, 300, 300, 40);
            var fill = SceneKit.Ui("Fill", manager.ChargingProgressPanel, -150, 0, 300, 40);
            // The pivot is set to the left edge, and x -150 is the left edge of the 300-wide
            // panel. Any change in the fill's width or x scale therefore spreads rightward from
            // the panel's left end.
            fill.pivot = new Vector2(0, 0.5f);
            manager.ChargingProgressPanel.Fill = fill;
            manager.ProgressParticles = SceneKit.Particles("ProgressParticles", manager.ChargingProgressPanel);
            SceneKit.Button("CloseButton", manager, 470, 340, manager.CloseButtonPressed, 60, 60);

            manager.WaitBeforeStarting = 0.5f;
            manager.CarMoveInCurveAndDuration = SceneKit.Curve(1.5f);
            // The car comes in from x -750 and leaves to x 750, the same distance on each side of
            // the centre.
            manager.CarMoveInOffscreenX = -750;
            // With these values, the 180 added by one tap is used up by the -120 acceleration in
            // 1.5 units of time, and four taps' worth reaches the 720 cap.
            manager.RotationMaxSpeed = 720;
            manager.RotationAcceleration = -120;
            manager.RotationAddSpeedPerTap = 180;
            manager.RotationChargeRatio = 1;
            manager.WaitBeforeFinishing = 1;
            manager.CarMoveOutDurationAndCurve = SceneKit.Curve(1.5f);
            manager.CarMoveOutOffscreenX = 750;
            manager.CarMoveInSound = "car_charging_car_move_in";
            manager.PickUpChargerSound = "car_charging_pick_up_charger";
            manager.PutBackChargerSound = "car_charging_put_back_charger";
            manager.ConnectingToCarSound = "car_charging_connecting";
            manager.BigLampsSound = "car_charging_big_lamp";
            manager.GreenLampsSound = "car_charging_green_lamp";
            manager.WindTurbineTapSound = "car_charging_wind_turbine_tap";
            manager.WindTurbineSound = "car_charging_wind_turbine";
            // Both curves map 0 to 1 linearly. An input of 0.5 gives a volume of 0.6 and a pitch
            // of 1.1.
            manager.WindTurbineVolumeCurve = AnimationCurve.Linear(0, 0.2f, 1, 1);
            manager.WindTurbinePitchCurve = AnimationCurve.Linear(0, 0.8f, 1, 1.4f);
            manager.CarMoveOutSound = "car_charging_car_move_out";
            manager.CarClickedSound = "car_charging_car_honk";
        }
    }
}
