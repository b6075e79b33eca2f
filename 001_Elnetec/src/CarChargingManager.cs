/*
 * Runs a car-charging minigame as a state machine moving from Starting through Dragging and
 * Charging to Finishing. The car slides in and the player drags the charger head into place. The
 * player then taps or drags the wind turbine to spin it, and the accumulated rotation fills lamps
 * and a progress panel. Once charging completes, the head returns and the car drives off before
 * Finish. A per-frame loop started from PrepareMinigame keeps the rope's head link under the
 * dragged head and drives the turbine's rotation, pitch and volume. Handlers check currentState,
 * so input outside its phase is ignored.
 */
using System.Collections;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

namespace Elnetec
{
    public class CarChargingManager : Minigame
    {
        enum State
        {
            Starting,
            Dragging,
            Charging,
            Finishing
        }

        /// <summary>
        /// Null until StartMinigame, so every state check fails and no input is accepted before the
        /// game starts.
        /// </summary>
        State? currentState;

        [Header("Starting")]
        public float WaitBeforeStarting;
        public RectTransform Car;
        public RectTransform Outlet;
        public CurveAndDuration CarMoveInCurveAndDuration;
        /// <summary>
        /// Anchored x the car starts from before sliding in; its scene x is saved as the onscreen
        /// target.
        /// </summary>
        public float CarMoveInOffscreenX;
        public RectTransform CarParentWhileMoving;

        public Image DriverImage;
        public Sprite[] DriverOptions;

        [Header("Dragging")]
        public GameObject Rope;
        public DragAndDropRectTransform Head;
        public Vector3 HeadLinkOffset;
        public GameObject HeadImage;
        public GameObject HeadImagePlugged;
        public GameObject OutletLit;

        [Header("Charging")]
        public GameObject[] LitLamps;
        public ProgressPanel ChargingProgressPanel;
        public Transform WindTurbineWheel;
        public ColorPulse WindTurbinePulse;
        public RandomBounce WindTurbineBounce;
        public float RotationMaxSpeed;
        public float RotationAcceleration;
        public float RotationAddSpeedPerTap;
        public float RotationChargeRatio;
        public RandomBounce ConnectorBounce;
        public RectTransformParticles ConnectorParticles;
        public RectTransformParticles ProgressParticles;

        [Header("Finishing")]
        public float WaitBeforeFinishing;
        public CurveAndDuration CarMoveOutDurationAndCurve;
        public float CarMoveOutOffscreenX;

        [Header("Sounds")]
        public string CarMoveInSound;
        public string PickUpChargerSound;
        public string PutBackChargerSound;
        public string ConnectingToCarSound;
        public string BigLampsSound;
        public string GreenLampsSound;
        public string WindTurbineTapSound;
        public string WindTurbineSound;
        public AnimationCurve WindTurbineVolumeCurve;
        public AnimationCurve WindTurbinePitchCurve;
        public string CarMoveOutSound;
        public string CarClickedSound;

        /// <summary>
        /// Both rope ends are made kinematic so physics does not move them; only headLink is
        /// repositioned, every frame.
        /// </summary>
        Rigidbody chargerLink;
        Rigidbody headLink;

        /// <summary>
        /// Turbine angle and speed; Value grows as the turbine spins, and charging progress is
        /// measured from it.
        /// </summary>
        AcceleratingValue windTurbineRotation;

        float carOnscreenX;
        Transform carOriginalParent;

        protected override void PrepareMinigame()
        {
            carOnscreenX = Car.anchoredPosition.x;
            Car.anchoredPosition = new Vector2(CarMoveInOffscreenX, Car.anchoredPosition.y);
            // The car sits under CarParentWhileMoving until it arrives; passing false keeps its
            // anchored values rather than its world position.
            carOriginalParent = Car.transform.parent;
            Car.SetParent(CarParentWhileMoving, false);

            // The head can be picked up only in the Dragging state.
            Head.ShouldDrag = _ => currentState == State.Dragging;
            Head.BeginSound = PickUpChargerSound;
            Head.PlacedSound = ConnectingToCarSound;
            Head.BackSound = PutBackChargerSound;
            // Swaps to the plugged image on every placement, while OnChargerPlaced advances the
            // game only from Dragging.
            Head.OnPlaced.AddListener(_ =>
            {
                HeadImagePlugged.SetActive(true);
                HeadImage.SetActive(false);
                OnChargerPlaced();
            });

            headLink = Rope.transform.GetChild(0).GetComponent<Rigidbody>();
            chargerLink = Rope.transform.GetChild(Rope.transform.childCount - 1).GetComponent<Rigidbody>();
            headLink.isKinematic = true;
            chargerLink.isKinematic = true;

            windTurbineRotation = new AcceleratingValue(0f, 0f, RotationAcceleration);
            windTurbineRotation.MaxSpeed = RotationMaxSpeed;
            windTurbineRotation.MinSpeed = 0f;

            // From the next frame on, the turbine sound plays and a per-frame loop runs for the
            // rest of the game.
            this.CallNextFrame(() =>
            {
                var result = WindTurbineSound.PlaySoundGroupAndRemember(1f);
                var varAudio = result.ActingVariation.VarAudio;
                StartCoroutine(Utils.EveryFrameCoroutine(() =>
                {
                    // The head link takes the head's world x and y but keeps its own z, then the
                    // offset is added.
                    var p = headLink.position;
                    p.x = Head.transform.position.x;
                    p.y = Head.transform.position.y;
                    headLink.position = p + HeadLinkOffset;

                    windTurbineRotation.Update();
                    WindTurbineWheel.localEulerAngles = new Vector3(0f, 0f, windTurbineRotation.Value);
                    // Speed is divided by 300 before the curves are read; for example, speed 150
                    // evaluates both curves at 0.5.
                    varAudio.pitch = WindTurbinePitchCurve.Evaluate(windTurbineRotation.Speed  / 300f);
                    varAudio.volume = WindTurbineVolumeCurve.Evaluate(windTurbineRotation.Speed  / 300f);
                }));
            });

            // Without driver options, the sprite set in the scene is kept.
            if (DriverOptions.Length > 0)
            {
                DriverImage.sprite = DriverOptions.RandomElement();
            }
        }

        /// <summary>
        /// Minimum seconds between speed boosts from dragging; 0.1 caps them at about ten per
        /// second.
        /// </summary>
        public float MinimumTimeBetweenDragTap = 0.1f;

        public void WindTurbineTapped()
        {
            if (currentState != State.Charging)
            {
                return;
            }

            // Taps add speed without any throttle and play a single bounce, stopping the idle
            // bounce that StartCharging began.
            windTurbineRotation.Speed += RotationAddSpeedPerTap;
            WindTurbineBounce.StopBouncing();
            WindTurbineBounce.BounceOnce();
            WindTurbineTapSound.PlaySoundGroup();
        }

        float lastTap;

        public void WindTurbineDragged()
        {
            if (currentState != State.Charging)
            {
                return;
            }

            // Drag events closer in Time.time than MinimumTimeBetweenDragTap to the last counted
            // one are dropped.
            var now = Time.time;
            if (now - lastTap < MinimumTimeBetweenDragTap)
            {
                return;
            }

            lastTap = now;
            windTurbineRotation.Speed += RotationAddSpeedPerTap;
            WindTurbineBounce.StopBouncing();
            WindTurbineTapSound.PlaySoundGroup();
        }

        public override void StartMinigame()
        {
            StartStarting();
        }

        void StartStarting()
        {
            currentState = State.Starting;
            CarMoveInSound.PlaySoundGroup();
            this.CallAfterDelay(WaitBeforeStarting, () =>
            {
                // Only x animates because the current y is kept; after arrival the car returns to
                // its original parent and dragging starts.
                StartCoroutine(Car.AnimateAnchoredPosition(new Vector2(carOnscreenX, Car.anchoredPosition.y),
                                                            CarMoveInCurveAndDuration,
                                                            () => { 
                                                                Car.SetParent(carOriginalParent, false);
                                                                StartDragging();
                                                            }));
            });
        }

        void StartDragging()
        {
            currentState = State.Dragging;
            ConnectorBounce.StartBouncing();
        }

        void OnChargerPlaced()
        {
            if (currentState != State.Dragging)
            {
                return;
            }
            StartCharging();
        }

        public void OnCarClicked()
        {
            CarClickedSound.PlaySoundGroup();
        }

        void StartCharging()
        {
            currentState = State.Charging;
            ConnectorBounce.StopBouncing();
            if (ConnectorParticles)
            {
                ConnectorParticles.Play();
            }
            WindTurbinePulse.StartPulsing();
            WindTurbineBounce.StartBouncing();

            StartCoroutine(ChargingCoroutine());

            OutletLit.SetActive(true);
        }

        /// <summary>
        /// Progress is measured from the rotation at the moment charging starts, so spinning before
        /// charging does not count. The loop exits once StartFinishing changes the state, after
        /// that frame's yield.
        /// </summary>
        IEnumerator ChargingCoroutine()
        {
            var startingValue = windTurbineRotation.Value;
            var previousIntProgress = 0;
            while (currentState == State.Charging)
            {
                // Example: rotation 500 past the start with a ratio of 2 gives 500 * 2 / 1000 =
                // 1.0.
                var progress = (windTurbineRotation.Value - startingValue) * RotationChargeRatio / 1000f;

                var lampSegments = LitLamps.Length;
                var progressSegments = 6f;
                // One segment per lamp, then six panel segments; for example, 3 lamps give 9
                // segments, and progress 0.5 gives floor(4.5) = 4.
                var intProgress = Mathf.FloorToInt(progress * (progressSegments + lampSegments));
                if (intProgress <= lampSegments)
                {
                    for (int i = 0; i < lampSegments; i++)
                    {
                        // Lamps below intProgress light up, and each plays its sound only when it
                        // first turns on.
                        var shouldBeLit = intProgress > i;
                        var lamp = LitLamps[i];
                        if (!lamp.activeSelf && shouldBeLit)
                        {
                            lamp.SetActive(true);
                            BigLampsSound.PlaySoundGroup();
                        }
                    }
                }
                else
                {
                    // The panel counts down as segments pass: with 3 lamps, intProgress 4 gives 1
                    // - 1/6 ≈ 0.83, and 9 gives 0.
                    ChargingProgressPanel.Progress = 1f - (intProgress - lampSegments) / progressSegments;
                    // previousIntProgress starts at 0, so the first panel segment always fires
                    // particles and sound, and each later segment fires once.
                    if (intProgress > previousIntProgress)
                    {
                        if (ProgressParticles)
                        {
                            ProgressParticles.Play();
                        }
                        previousIntProgress = intProgress;
                        GreenLampsSound.PlaySoundGroup();
                    }
                }

                // Progress must exceed 1, not just reach it; the head is then sent back unplugged
                // and finishing begins.
                if (progress > 1f)
                {
                    WindTurbinePulse.StopPulsing();
                    WindTurbineBounce.StopBouncing();
                    OutletLit.SetActive(false);
                    Head.GoBack();
                    HeadImagePlugged.SetActive(false);
                    HeadImage.SetActive(true);
                    StartFinishing();
                }
                yield return null;
            }
        }

        void StartFinishing()
        {
            // success is recorded before the delay, so the outcome is already set while the car is
            // still leaving.
            success = true;
            currentState = State.Finishing;
            WindTurbineSound.StopPlayingSoundGroup(WaitBeforeFinishing);
            this.CallAfterDelay(WaitBeforeFinishing, () =>
            {
                CarMoveOutSound.PlaySoundGroup();
                // Finish runs only after the car has driven to CarMoveOutOffscreenX.
                StartCoroutine(Car.AnimateAnchoredPosition(new Vector2(CarMoveOutOffscreenX, Car.anchoredPosition.y),
                                                            CarMoveOutDurationAndCurve,
                                                            () => Finish()));
            });
        }

        public override void CloseButtonPressed()
        {
            // The turbine sound started in PrepareMinigame is stopped here as well, so closing
            // mid-game also ends it.
            WindTurbineSound.StopPlayingSoundGroup();
            base.CloseButtonPressed();
        }
    }
}
