/*
 * A road-building minigame that moves through six stages in a fixed order: premixing, mixing,
 * stirring, pouring, rolling and finishing. Each stage begins in a Start method that sets
 * currentState. The public input handlers check currentState, and some also check the animating
 * flag, so input outside their stage is ignored. Two randomly chosen drivers provide the sprites
 * and voice lines used from setup to the end. Pouring and rolling each run a per-frame coroutine.
 * The coroutine steers an AcceleratingValue toward a drag target and turns its value into
 * positions, mask sizes, wheel angles and pitch. Passing the full length hands control to the next
 * stage.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;

namespace Elnetec
{
	public class RoadBuildingManager : Minigame 
    {
        [Header("Characters")]
        public CharacterOption[] CharacterOptions;
        /// <summary>
        /// Every image here gets the first chosen character's sprite, and every image in
        /// RollerDrivers gets the second one's.
        /// </summary>
        public Image[] TruckDrivers;
        public Image[] RollerDrivers;
        
        [Header("Premixing")]
        public float WaitBeforeStarting;
        public RectTransform TruckForMixing;
        public RoadBuildingBottle[] Bottles;
        /// <summary>
        /// This is where the truck starts. Its layout position is captured in PrepareMinigame and
        /// becomes the on-screen target it drives to.
        /// </summary>
        public Vector2 TruckForMixingStartingPosition;
        public CurveAndDuration TruckForMixingMoveInCurveAndDuration;
        public CurveAndDuration BottleMoveInCurveAndDuration;

        [Header("Mixing")]
        public CurveAndDuration MixBottleLiquidMaskCurveAndDuration;
        public Vector2 MixBottleLidTargetPosition;
        public CurveAndDuration MixBottleLidCurveAndDuration;
        public CurveAndDuration BottleMoveOutCurveAndDuration;
        public Image TruckForMixingLiquid;
        public RectTransform TruckForMixingLiquidMask;
        /// <summary>
        /// This is the truck liquid height after both bottles are poured. The first bottle fills
        /// only half, so with 230 the first click targets 115 and the second targets 230.
        /// </summary>
        public float TruckForMixingLiquidMaskHeight = 230;
        public float TruckForMixingLiquidMaskDuration;
        public AnimationCurve TruckForMixingLiquidMaskCurve;
        public Color TruckForMixingLiquidStartColor;
        public RectTransformParticles Bubbles;
        public AnimateRectHeight AnimatedHeight;

        [Header("Stirring")]
        public int StirringNeeded = 100;
        public Color TruckForMixingLiquidEndColor;
        public RectTransform StirrerContainer;
        public RectTransform Stirrer;
        public Vector2 StirrerOffscreenPosition;
        public CurveAndDuration StirrerMoveInCurveAndDuration;
        public CurveAndDuration StirrerMoveOutCurveAndDuration;
        public Vector2 TruckForMixingEndingPosition;
        public CurveAndDuration TruckForMixingMoveOutCurveAndDuration;
        public string StirringDoneSound = "reward_small";
        public RectTransformParticles StirringDoneParticles;
        
        [Header("Pouring")]
        public RectTransform PouringDragContainer;
        public RectTransform Truck;
        public RectTransformParticles TruckMovingParticles;
        public Transform AlfonsInTruck;
        public AnimationCurve AlfonsInTruckSpeedRotationCurve;
        public RectTransform PouredRoad;
        public RectTransform TruckLiquidMask;
        public RectTransform PouredRoadMask;
        public Transform[] TruckWheels;
        public float TruckWheelRotationFactor;
        /// <summary>
        /// The start is negative so the truck begins before the road's start edge. The road mask
        /// width is clamped to zero until the length becomes positive.
        /// </summary>
        public float PouredRoadStartingLength = -200;
        public float PouredRoadFullLength;
        /// <summary>
        /// Once the poured length passes this value, the truck keeps accelerating without a drag
        /// and finishes on its own.
        /// </summary>
        public float PouredRoadDragLength;
        public float TruckAcceleration = 100;
        public float TruckDeceleration = 200;
        public float TruckMaxSpeed;
        public float TruckRotationSmoothDampTime;
        public AnimationCurve TruckSpeedMaxRotationCurve;
        public string PouringDoneSound = "reward_small";
        public RectTransformParticles PouringDoneParticles;
        
        [Header("Rolling")]
        public RectTransform RollingDragContainer;
        public RectTransform Roller;
        public Transform AlfonsInRoller;
        public AnimationCurve AlfonsInRollerSpeedRotationCurve;
        public Transform RollerBigWheel;
        public Transform RollerSmallWheel;
        public float RollerBigWheelRotationFactor;
        public float RollerSmallWheelRotationFactor;
        public RectTransform RolledRoad;
        public RectTransform RolledRoadMask;
        public float RolledRoadStartingLength = -200;
        public float RolledRoadFullLength;
        public float RolledRoadDragLength;
        public float RollerAcceleration = 100;
        public float RollerDeceleration = 200;
        public float RollerMaxSpeed;
        public string RollingDoneSound = "reward_small";
        public RectTransformParticles RollingDoneParticles;
        
        [Header("Finishing")]
        public float WaitBeforeFinishing;

        [Header("Sounds")]
        public string TruckSound;
        public AnimationCurve TruckMoveInPitchCurve;
        public AnimationCurve TruckMoveOutPitchCurve;
        public AnimationCurve TruckSpeedPitchCurve;

        public string MixBottleEmptyingSound;

        public string StirrerSound;
        public RandomFloat StirringSoundPeriod;

        public string RollingSound;
        public AnimationCurve RollingSpeedPitchCurve;

        /// <summary>
        /// The state is null until StartMinigame runs, so every handler's state check fails before
        /// then.
        /// </summary>
        State? currentState;
        CharacterSoundConfig truckDriverSoundConfig;
        CharacterSoundConfig rollerDriverSoundConfig;

        public enum State {
            Premixing,
            Mixing,
            Stirring,
            Pouring,
            Rolling,
            Finishing
        }

        [System.Serializable]
        public struct CharacterOption {
            public Sprite Sprite;
            public GameObject SoundConfigPrefab;
        }

        protected override void StopSounds() {
            soundsWereStopped = true;
            Extensions.StopPlayingSoundGroup(TruckSound);
            Extensions.StopPlayingSoundGroup(RollingSound);
        }

        protected override void PrepareMinigame()
        {
            // At least two options are needed so two entries can be taken. With fewer, the driver
            // images keep their current sprites and both sound config fields stay unset.
            if (CharacterOptions.Length >= 2) {
                // Shuffling and then taking two gives two different array entries: the first goes
                // to the truck and the second to the roller. Each entry's sound prefab is
                // instantiated under this object.
                var chosenCharacters = CharacterOptions.RandomizedArray().Take(2).ToArray();
                foreach (var driver in TruckDrivers) {
                    driver.sprite = chosenCharacters[0].Sprite;
                }
                truckDriverSoundConfig = chosenCharacters[0].SoundConfigPrefab.InstantiateAsChild(transform).GetComponent<CharacterSoundConfig>();
                foreach (var driver in RollerDrivers) {
                    driver.sprite = chosenCharacters[1].Sprite;
                }
                rollerDriverSoundConfig = chosenCharacters[1].SoundConfigPrefab.InstantiateAsChild(transform).GetComponent<CharacterSoundConfig>();
            }
            // The layout positions are stored as on-screen targets before the objects are moved
            // away. StartPremixing animates back to these stored values, so this must run first.
            truckForMixingOnscreenPosition = TruckForMixing.anchoredPosition;
            TruckForMixing.anchoredPosition = TruckForMixingStartingPosition;
            foreach (var bottle in Bottles) {
                bottle.OnscreenPosition = bottle.anchoredPosition;
                bottle.anchoredPosition = bottle.OffscreenPosition;
            }
        }

        /// <summary>
        /// This is true while a transition animation is running. BottleClicked and the stirrer drag
        /// use it to drop input until the animation's completion callback clears it.
        /// </summary>
        bool animating;
        /// <summary>
        /// StopSounds sets this. The delayed premix start checks it and does nothing if the
        /// minigame was stopped during WaitBeforeStarting.
        /// </summary>
        bool soundsWereStopped = false;
        Vector2 truckForMixingOnscreenPosition;

        public override void StartMinigame()
        {
            StartPremixing();
        }

        PlaySoundResult truckSoundResult;
        /// <summary>
        /// Changes the pitch only when the remembered truck sound has an acting variation;
        /// otherwise it does nothing.
        /// </summary>
        public void AdjustTruckPitch(float pitch) {
            if (truckSoundResult != null && truckSoundResult.ActingVariation != null) {
                truckSoundResult.ActingVariation.VarAudio.pitch = pitch;
            }
        }

        void StartPremixing() {
            currentState = State.Premixing;
            this.CallAfterDelay(WaitBeforeStarting, () => {
                if (soundsWereStopped) {
                    return;
                }
                foreach (var bottle in Bottles) {
                    var hovering = bottle.GetComponent<HoveringRectTransform>();
                    // Each bottle slides to its stored on-screen position, and its hover effect is
                    // switched on only when it arrives.
                    StartCoroutine(bottle.rectTransform.AnimateAnchoredPosition(bottle.OnscreenPosition, BottleMoveInCurveAndDuration, () => {
                        hovering.enabled = true;
                    }));
                }
                truckSoundResult = TruckSound.PlaySoundGroupAndRemember();
                // The truck sound's pitch follows TruckMoveInPitchCurve over the same duration as
                // the truck's move-in movement.
                StartCoroutine(Utils.AnimationCoroutine(t => {
                    AdjustTruckPitch(TruckMoveInPitchCurve.Evaluate(t));
                }, TruckForMixingMoveInCurveAndDuration.Duration));
                // Mixing begins only when the truck has arrived, so bottle clicks before then fail
                // the state check.
                StartCoroutine(TruckForMixing.AnimateAnchoredPosition(truckForMixingOnscreenPosition, TruckForMixingMoveInCurveAndDuration, () => {
                    StartMixing();
                }));
            });
        }

        void StartMixing() {
            currentState = State.Mixing;
            Extensions.PlaySoundGroup(truckDriverSoundConfig.Hello);
        }

        public void BottleClicked(int bottleIndex) {
            var bottle = Bottles[bottleIndex];
            // This pairs the two bottles: index 0 gets bottle 1 as its partner, and any other
            // index gets bottle 0.
            var otherBottle = Bottles[bottleIndex == 0 ? 1 : 0];
            if (currentState != State.Mixing) {
                return;
            }
            if (Bottles[bottleIndex].IsEmpty) {
                return;
            }
            if (animating) {
                return;
            }
            // The lock is set before any animation starts, so repeated clicks are dropped until
            // the callback below clears it TruckForMixingLiquidMaskDuration seconds after the
            // click.
            animating = true;
            bottle.IsEmpty = true;
            Extensions.PlaySoundGroup(MixBottleEmptyingSound);
            bottle.Particles.Play();
            StartCoroutine(bottle.Lid.AnimateAnchoredPosition(MixBottleLidTargetPosition, MixBottleLidCurveAndDuration));
            StartCoroutine(bottle.LiquidMask.AnimateHeight(0, MixBottleLiquidMaskCurveAndDuration));
            // An empty partner means this is the second bottle, so the liquid rises to full
            // height; otherwise it rises to half.
            var targetHeight = otherBottle.IsEmpty ? TruckForMixingLiquidMaskHeight : TruckForMixingLiquidMaskHeight / 2;
            // The truck liquid starts rising half a second after the bottle begins emptying, so it
            // finishes 0.5 s after the unlock callback below.
            this.CallAfterDelay(0.5f, () => {
                StartCoroutine(TruckForMixingLiquidMask.AnimateHeight(targetHeight, TruckForMixingLiquidMaskDuration, TruckForMixingLiquidMaskCurve));
                if (Bubbles) {
                    Bubbles.PlayForDuration(TruckForMixingLiquidMaskDuration);
                }
            });
            // The second bottle fades the liquid toward the mixed start color. The first bottle
            // sets the liquid straight to its own color.
            if (otherBottle.IsEmpty) {
                StartCoroutine(TruckForMixingLiquid.AnimateColor(TruckForMixingLiquidStartColor, TruckForMixingLiquidMaskDuration, TruckForMixingLiquidMaskCurve));
            } else {
                TruckForMixingLiquid.color = bottle.ColorInTruck;
            }
            // The timer counts from the click. When it ends, input is unlocked and the bottle's
            // hover is stopped before it slides out. Stirring begins only after the second bottle.
            this.CallAfterDelay(TruckForMixingLiquidMaskDuration, () => {
                animating = false;
                bottle.GetComponent<HoveringRectTransform>().enabled = false;
                StartCoroutine(bottle.rectTransform.AnimateAnchoredPosition(bottle.OffscreenPosition, BottleMoveOutCurveAndDuration));
                if (otherBottle.IsEmpty) {
                    StartStirring();
                }
            });
        }

        Vector2 stirrerOnscreenPosition;

        void StartStirring() {
            currentState = State.Stirring;
            // Drags are ignored until the stirrer has finished moving in.
            animating = true;
            if (AnimatedHeight) {
                AnimatedHeight.Play();
            }
            Stirrer.gameObject.SetActive(true);
            // The stirrer's layout position becomes its on-screen target, and the stirrer itself
            // starts from the off-screen position.
            stirrerOnscreenPosition = Stirrer.anchoredPosition;
            Stirrer.anchoredPosition = StirrerOffscreenPosition;
            StartCoroutine(Stirrer.AnimateAnchoredPosition(stirrerOnscreenPosition, StirrerMoveInCurveAndDuration, () => {
                animating = false;
            }));
            stirringCount = 0;
            Extensions.PlaySoundGroup(truckDriverSoundConfig.Thoughtful);
        }

        int stirringCount;
        float lastStirring;
        float nextStirringSound;

        public void OnStirrerDrag(PointerEventData data) {
            if (currentState != State.Stirring) {
                return;
            }
            if (animating) {
                return;
            }
            if (Bubbles && !Bubbles.IsPlaying()) {
                Bubbles.Play();
            }
            // The conversion returns a nullable point, and a null result skips this drag event
            // entirely.
            var stirrerPos = StirrerContainer.ScreenPointToLocalPointInRectangle(data.position);
            if (stirrerPos != null) {
                // The stirring sound is throttled to one play per random period drawn from
                // StirringSoundPeriod.
                if (Time.realtimeSinceStartup > nextStirringSound) {
                    Extensions.PlaySoundGroup(StirrerSound);
                    nextStirringSound = Time.realtimeSinceStartup + StirringSoundPeriod.Random();
                }
                var pos = stirrerPos.Value;
                // The stirrer follows the pointer but is clamped inside the container's rect, so
                // it cannot leave the pot area.
                pos.x = Mathf.Clamp(pos.x, StirrerContainer.rect.xMin, StirrerContainer.rect.xMax);
                pos.y = Mathf.Clamp(pos.y, StirrerContainer.rect.yMin, StirrerContainer.rect.yMax);
                Stirrer.anchoredPosition = pos;
                // A tick is counted at most once per 0.1 s, however many drag events arrive or
                // however far the pointer moves.
                if (Time.realtimeSinceStartup - lastStirring > 0.1f) {
                    lastStirring = Time.realtimeSinceStartup;
                    stirringCount++;
                    DebugLog("stirringCount = " + stirringCount);
                    // Multiplying by 1f forces float division. With StirringNeeded 100 and 25
                    // ticks, the blend is 0.25 from the start color toward the end color.
                    TruckForMixingLiquid.color = Color.Lerp(TruckForMixingLiquidStartColor, TruckForMixingLiquidEndColor, 1f * stirringCount / StirringNeeded);
                    if (stirringCount >= StirringNeeded) {
                        // Locking here drops further drags. The state stays Stirring until the
                        // truck has driven out and StartPouring is called from its completion
                        // callback.
                        animating = true;
                        Extensions.PlaySoundGroup(StirringDoneSound);
                        StirringDoneParticles.Play();
                        StartCoroutine(Stirrer.AnimateAnchoredPosition(StirrerOffscreenPosition, StirrerMoveOutCurveAndDuration));
                        StartCoroutine(Utils.AnimationCoroutine(t => {
                            AdjustTruckPitch(TruckMoveOutPitchCurve.Evaluate(t));
                        }, TruckForMixingMoveOutCurveAndDuration.Duration));
                        StartCoroutine(TruckForMixing.AnimateAnchoredPosition(TruckForMixingEndingPosition, TruckForMixingMoveOutCurveAndDuration, () => {
                            animating = false;
                            StartPouring();
                        }));
                        Extensions.PlaySoundGroup(truckDriverSoundConfig.Wohoo);
                    }
                }
            }
        }

        public void OnStirrerEndDrag(PointerEventData data) {
            // The bubbles run only while the stirrer is being dragged; the next drag starts them
            // again.
            if (Bubbles && Bubbles.IsPlaying()) {
                Bubbles.Stop();
            }
        }

        void StartPouring() {
            currentState = State.Pouring;
            Truck.gameObject.SetActive(true);
            PouredRoad.gameObject.SetActive(true);
            // The truck's travel starts at PouredRoadStartingLength, with speed bounds of 0 and
            // TruckMaxSpeed.
            truckPosition = new AcceleratingValue(PouredRoadStartingLength, TruckMaxSpeed);
            truckPosition.MaxSpeed = TruckMaxSpeed;
            truckPosition.MinSpeed = 0;
            truckRotation = new AngleSmoothDamp(0, TruckRotationSmoothDampTime);
            // Records the full truck liquid height before SetPouringLength starts shrinking it.
            truckLiquidMaskStartHeight = TruckLiquidMask.rect.size.y;
            // The truck sound is started again only if no remembered variation is still acting.
            if (truckSoundResult == null || truckSoundResult.ActingVariation == null) {
                truckSoundResult = TruckSound.PlaySoundGroupAndRemember();
            }
            pouringTargetLength = 0;
            StartCoroutine(PouringCoroutine());
            truckDriverSoundConfig.Thoughtful.PlaySoundGroup(delay: 0.5f);
        }

        /// <summary>
        /// As the length grows, the truck moves toward negative x. The road mask grows from zero
        /// and the truck's liquid empties linearly. For example, with a full length of 1000 and a
        /// length of 250, the liquid is at 75% of its start height; at −200 the road width is 0 and
        /// the tank is full.
        /// </summary>
        void SetPouringLength(float length) {
            Truck.anchoredPosition = new Vector2(-length, Truck.anchoredPosition.y);
            PouredRoadMask.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.Max(length, 0));
            var height = Mathf.Lerp(truckLiquidMaskStartHeight, 0, Mathf.Max(length, 0) / PouredRoadFullLength);
            TruckLiquidMask.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
        }

        IEnumerator PouringCoroutine() {
            while (currentState == State.Pouring) {
                // The truck accelerates while the drag target is ahead of it, or at any time once
                // it is past the drag length. Otherwise it decelerates, and the moving particles
                // follow that choice.
                if (pouringTargetLength > pouringCurrentLength || pouringCurrentLength > PouredRoadDragLength) {
                    truckPosition.Acceleration = TruckAcceleration;
                    TruckMovingParticles.Play();
                } else {
                    truckPosition.Acceleration = -TruckDeceleration;
                    TruckMovingParticles.Stop();
                }
                // Plays once, the first time the truck passes the drag length.
                if (pouringCurrentLength > PouredRoadDragLength && !truckWohooPlayed) {
                    truckDriverSoundConfig.Wohoo.PlaySoundGroup();
                    truckWohooPlayed = true;
                }
                truckPosition.Update();
                pouringCurrentLength = truckPosition.Value;
                SetPouringLength(pouringCurrentLength);
                // The wheel angle is taken from the distance travelled, so the wheels turn in
                // proportion to how far the truck has moved.
                foreach (var wheel in TruckWheels) {
                    wheel.localEulerAngles = new Vector3(0, 0, pouringCurrentLength * TruckWheelRotationFactor);
                }
                AlfonsInTruck.localEulerAngles = new Vector3(0, 0, -10 * AlfonsInTruckSpeedRotationCurve.Evaluate(truckPosition.Speed / TruckMaxSpeed));
                var maxRotation = TruckSpeedMaxRotationCurve.Evaluate(truckPosition.Speed / TruckMaxSpeed);
                // Each frame picks a random angle inside a speed-dependent bound, and
                // AngleSmoothDamp smooths it into a wobble.
                var targetRotation = Random.Range(-maxRotation, maxRotation);
                Truck.localEulerAngles = new Vector3(0, 0, truckRotation.Update(targetRotation));
                AdjustTruckPitch(TruckSpeedPitchCurve.Evaluate(truckPosition.Speed / TruckMaxSpeed));
                // StartRolling changes the state, so this loop ends after the current frame's
                // yield.
                if (pouringCurrentLength > PouredRoadFullLength) {
                    Extensions.StopPlayingSoundGroup(TruckSound, 0.3f);
                    Extensions.PlaySoundGroup(PouringDoneSound);
                    PouringDoneParticles.Play();
                    StartRolling();
                    TruckMovingParticles.Stop();
                }
                yield return null;
            }
        }

        public void OnTruckDrag(PointerEventData data) {
            if (currentState != State.Pouring) {
                return;
            }
            var pointerPosition = PouringDragContainer.ScreenPointToLocalPointInRectangle(data.position);
            if (pointerPosition != null) {
                // The target is measured from the container's right edge, because rect.x is xMin,
                // so the value equals xMax minus the pointer's x. For example, with xMin −500,
                // width 1000 and the pointer at 300, the target is 200.
                pouringTargetLength = PouringDragContainer.rect.size.x - (pointerPosition.Value.x - PouringDragContainer.rect.x);
            }
        }

        public void OnTruckEndDrag(PointerEventData data) {
            if (currentState != State.Pouring) {
                return;
            }
            // Releasing sets the target to the current length, so the truck slows down unless it
            // is already past the drag length.
            pouringTargetLength = pouringCurrentLength;
        }

        float truckLiquidMaskStartHeight;
        float pouringTargetLength;
        float pouringCurrentLength;
        AcceleratingValue truckPosition;
        AngleSmoothDamp truckRotation;
        bool truckWohooPlayed;
        PlaySoundResult rollerSoundResult;

        /// <summary>
        /// Follows the same rule as AdjustTruckPitch, but for the remembered rolling sound.
        /// </summary>
        public void AdjustRollerPitch(float pitch) {
            if (rollerSoundResult != null && rollerSoundResult.ActingVariation != null) {
                rollerSoundResult.ActingVariation.VarAudio.pitch = pitch;
            }
        }

        void StartRolling() {
            currentState = State.Rolling;
            Roller.gameObject.SetActive(true);
            RolledRoad.gameObject.SetActive(true);
            // Uses the same setup as pouring, with the rolling start length and the roller's speed
            // bounds.
            rollerPosition = new AcceleratingValue(RolledRoadStartingLength, RollerMaxSpeed);
            rollerPosition.MaxSpeed = RollerMaxSpeed;
            rollerPosition.MinSpeed = 0;
            rollerSoundResult = RollingSound.PlaySoundGroupAndRemember();
            rollingTargetLength = 0;
            StartCoroutine(RollingCoroutine());
            rollerDriverSoundConfig.Hello.PlaySoundGroup(delay: 1f);
        }

        /// <summary>
        /// Does nothing outside Rolling. Unlike the truck, the roller moves toward positive x as
        /// the length grows.
        /// </summary>
        void SetRollingLength(float length) {
            if (currentState != State.Rolling) {
                return;
            }
            Roller.anchoredPosition = new Vector2(length, Roller.anchoredPosition.y);
            RolledRoadMask.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.Max(length, 0));
        }

        float rollingTargetLength;
        float rollingCurrentLength;
        AcceleratingValue rollerPosition;
        bool rollerWohooPlayed;

        IEnumerator RollingCoroutine() {
            while (currentState == State.Rolling) {
                // Follows the same rule as pouring: accelerate toward a target ahead of the roller
                // or once past the drag length, and decelerate otherwise.
                if (rollingTargetLength > rollingCurrentLength || rollingCurrentLength > RolledRoadDragLength) {
                    rollerPosition.Acceleration = RollerAcceleration;
                } else {
                    rollerPosition.Acceleration = -RollerDeceleration;
                }
                if (rollingCurrentLength > RolledRoadDragLength && !rollerWohooPlayed) {
                    rollerDriverSoundConfig.Wohoo.PlaySoundGroup();
                    rollerWohooPlayed = true;
                }
                rollerPosition.Update();
                rollingCurrentLength = rollerPosition.Value;
                SetRollingLength(rollingCurrentLength);
                // Negative angles turn the wheels in the roller's direction of travel. The two
                // wheels use separate factors, so they spin at different rates.
                RollerSmallWheel.localEulerAngles = new Vector3(0, 0, -rollingCurrentLength * RollerSmallWheelRotationFactor);
                RollerBigWheel.localEulerAngles = new Vector3(0, 0, -rollingCurrentLength * RollerBigWheelRotationFactor);
                AlfonsInRoller.localEulerAngles = new Vector3(0, 0, 10 * AlfonsInRollerSpeedRotationCurve.Evaluate(rollerPosition.Speed / RollerMaxSpeed));
                // The rolling pitch is set here from the speed ratio through
                // RollingSpeedPitchCurve.
                if (rollerSoundResult != null && rollerSoundResult.ActingVariation != null) {
                    rollerSoundResult.ActingVariation.VarAudio.pitch = RollingSpeedPitchCurve.Evaluate(rollerPosition.Speed / RollerMaxSpeed);
                }
                // StartFinishing moves the state away from Rolling, which ends this loop.
                if (rollingCurrentLength > RolledRoadFullLength) {
                    Extensions.PlaySoundGroup(RollingDoneSound);
                    RollingDoneParticles.Play();
                    StartFinishing();
                }
                yield return null;
            }
        }

        public void OnRollerDrag(PointerEventData data) {
            if (currentState != State.Rolling) {
                return;
            }
            var pointerPosition = RollingDragContainer.ScreenPointToLocalPointInRectangle(data.position);
            if (pointerPosition != null) {
                // The target is measured from the container's left edge. With xMin −500 and the
                // pointer at 100, the target is 600.
                rollingTargetLength = pointerPosition.Value.x - RollingDragContainer.rect.x;
            }
        }

        public void OnRollerEndDrag(PointerEventData data) {
            if (currentState != State.Rolling) {
                return;
            }
            rollingTargetLength = rollingCurrentLength;
        }

        void StartFinishing() {
            // The guard makes sure the finishing sequence and the delayed Finish run only once.
            if (currentState == State.Finishing) {
                return;
            }
            currentState = State.Finishing;
            truckDriverSoundConfig.Wohoo.PlaySoundGroup();
            rollerDriverSoundConfig.Wohoo.PlaySoundGroup(delay: 0.1f);
            // The rolling sound is stopped with WaitBeforeFinishing passed as its duration
            // argument. The same value is the delay before Finish is called below.
            Extensions.StopPlayingSoundGroup(RollingSound, WaitBeforeFinishing);
            success = true;
            this.CallAfterDelay(WaitBeforeFinishing, () => {
                Finish();
            });
        }
	}
}
