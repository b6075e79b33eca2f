/*
 * Runs a room-repair minigame as a chain of phases: a frame falls and is dragged into place, its
 * nails are hammered, a door handle is dragged in and screwed, a wallpaper is picked and rolled
 * out strip by strip, a picture nail is hammered and a picture hung, and then the door opens on a
 * random character. PrepareMinigame must run before StartMinigame. It pushes each sliding item
 * offscreen and fills the screw, card and picture arrays that later phases index. Each phase
 * starts the next from an animation or tap callback. Index fields on the instance track the
 * current nail, screw or strip.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Elnetec
{
    public class RoomFixingManager : Minigame
    {
        /// <summary>
        /// Each entry pairs the sprite shown on a choosing card with the sprite written onto every
        /// placed strip once that card is picked.
        /// </summary>
        public RoomFixingWallpaperOption[] WallpaperOptions;
        /// <summary>
        /// Pool that StartPictureDragging shuffles and spreads over the draggable pictures.
        /// </summary>
        public Sprite[] PictureOptions;
        public PopinCharacter PopinCharacter;


        [System.Serializable]
        public class RoomFixingWallpaperOption
        {
            /// <summary>
            /// Selection goes on a choosing card; Placed is copied onto each RoomFixingWallpaper
            /// image after the pick.
            /// </summary>
            public Sprite 
            Selection,
            Placed;
        }
        
        [Header("Frame Dragging")]
        public DragAndDropRectTransform Frame;
        public GameObject FrameGuide;
        public ColorPulse FrameGuidePulse;
        /// <summary>
        /// Anchored position the frame slides to while falling; dragging is enabled only after it
        /// gets there.
        /// </summary>
        public Vector2 FrameFloorPosition;
        public float FrameFallingDuration;
        public AnimationCurve FrameFallingPositionCurve;
        public Transform FrameRotatingTransform;
        public float FrameFallingRotation;
        public AnimationCurve FrameFallingRotationCurve;
        public RectTransformParticles FrameFallsParticles;
        public RectTransformParticles FramePlacedParticles;
        
        [Header("Frame Nailing")]
        public RoomFixingNail[] FrameNails;
        /// <summary>
        /// Added to each frame nail in PrepareMinigame and subtracted in StartFrameNailing, so the
        /// nails end where they were laid out in the scene.
        /// </summary>
        public Vector2 FrameNailOffscreenOffset;
        public CurveAndDuration FrameNailsMoveInCurveAndDuration;
        public RectTransform FrameHammer;
        /// <summary>
        /// Added to the current nail's position to get the hammer's stop; the hammer is not moved
        /// offscreen in PrepareMinigame, so it starts from its scene position.
        /// </summary>
        public Vector2 FrameHammerNailOffset;
        public PointerDownTrigger FrameHammerPointerDown;
        public Transform FrameHammerRotationTransform;
        public CurveAndDuration FrameHammerMovingCurveAndDuration;
        public float FrameHammerHitRotation;
        public CurveAndDuration FrameHammerHitRotationCurveAndDuration;
        public float FrameNailHitDelay;
        /// <summary>
        /// Added to wherever the hammer stands after the last nail, so its exit is relative to that
        /// nail.
        /// </summary>
        public Vector2 FrameHammerOffscreenOffset;
        public RectTransformParticles FrameNailingParticles;
        
        [Header("Handle Dragging")]
        public DragAndDropRectTransform Handle;
        public GameObject HandleGuide;
        public ColorPulse HandleGuidePulse;
        public Vector2 HandleOffscreenOffset;
        public CurveAndDuration HandleMoveInCurveAndDuration;
        public RectTransformParticles HandlePlacedParticles;
        
        [Header("Handle Screwing")]
        public Transform ScrewContainer;
        public Vector2 ScrewOffscreenOffset;
        public CurveAndDuration ScrewMoveInCurveAndDuration;
        public Sprite[] ScrewSpriteAnimation;
        public float ScrewFrameDuration;
        public RectTransform Screwdriver;
        public PointerDownTrigger ScrewdriverPointerDown;
        public RandomBounce ScrewdriverRandomBounce;
        public UnityEngine.UI.Image ScrewdriverImage;
        public CurveAndDuration ScrewdriverMoveCurveAndDuration;
        /// <summary>
        /// Added to a screw's anchored position to place the screwdriver for that screw.
        /// </summary>
        public Vector2 ScrewdriverScrewOffset;
        public Vector2 ScrewdriverOffscreenOffset;
        public Sprite[] ScrewdriverSpriteAnimation;
        public float ScrewdriverFrameDuration;
        /// <summary>
        /// Delay after the screwdriver animation ends before its image is reset to
        /// ScrewdriverSpriteAnimation[0], so that array needs at least one sprite.
        /// </summary>
        public float ScrewdriverResetSpriteAnimationDelay;
        public RectTransformParticles HandleScrewingParticles;
        
        [Header("Wallpaper Choosing")]
        public Transform WallpaperChoosingContainer;
        public Vector2 WallpaperChoosingOffscreenOffset;
        public CurveAndDuration WallpaperChoosingMoveInCurveAndDuration;
        public CurveAndDuration WallpaperChoosingMoveOutCurveAndDuration;
        /// <summary>
        /// The picked card moves by this, while the other cards leave by adding back
        /// WallpaperChoosingOffscreenOffset.
        /// </summary>
        public Vector2 WallpaperChoosingSelectedOffset;
        public CurveAndDuration WallpaperChoosingSelectedCurveAndDuration;
        
        [Header("Wallpaper Placing")]
        public RoomFixingWallpaper[] PlacedWallpapers;
        public Vector2 PlacedWallpaperOffscreenOffset;
        public CurveAndDuration PlacedWallpaperMoveInCurveAndDuration;
        /// <summary>
        /// Timing used twice per strip: to grow Progress from zero to
        /// PlacedWallpaperInitialProgress on arrival, and to finish it from the release point to
        /// one.
        /// </summary>
        public CurveAndDuration PlacedWallpaperProgressCurveAndDuration;
        public float PlacedWallpaperInitialProgress;
        /// <summary>
        /// Drag progress must be strictly greater than this to complete a strip; equal progress
        /// does not count.
        /// </summary>
        public float PlacedWallpaperNeededProgress;
        public Vector2 WallpaperToolOffscreenPosition;
        public Vector2 WallpaperToolStartingPosition;
        public DragAndDropRectTransform WallpaperTool;
        /// <summary>
        /// Bounds the x of each drag position together with WallpaperToolMaxX; y stays free because
        /// it drives the unroll progress.
        /// </summary>
        public float WallpaperToolMinX;
        public float WallpaperToolMaxX;
        
        [Header("Picture Nailing")]
        public RoomFixingNail PictureNail;
        public Vector2 PictureNailOffscreenOffset;
        public CurveAndDuration PictureNailMoveInCurveAndDuration;
        public RectTransform PictureHammer;
        public Vector2 PictureHammerNailOffset;
        public PointerDownTrigger PictureHammerPointerDown;
        public Transform PictureHammerRotationTransform;
        public CurveAndDuration PictureHammerMovingCurveAndDuration;
        public float PictureHammerHitRotation;
        public CurveAndDuration PictureHammerHitRotationCurveAndDuration;
        public float PictureNailHitDelay;
        public Vector2 PictureHammerOffscreenOffset;
        public RectTransformParticles PictureNailingParticles;
        
        [Header("Picture Dragging")]
        public GameObject PictureContainer;
        public GameObject PictureGuide;
        public ColorPulse PictureGuidePulse;
        public Vector2 PictureOffscreenOffset;
        public CurveAndDuration PictureMoveInCurveAndDuration;
        public Vector2 PictureMoveOutOffset;
        public CurveAndDuration PictureMoveOutCurveAndDuration;
        public RectTransformParticles PicturePlacedParticles;

        /// <summary>
        /// Filled in PrepareMinigame from every DragAndDropRectTransform under PictureContainer;
        /// pictureImages holds each one's Image at the same index.
        /// </summary>
        DragAndDropRectTransform[] pictureDragAndDrops;
        UnityEngine.UI.Image[] pictureImages;
        
        [Header("Door Opening")]
        public GameObject HandleDown;
        public GameObject[] HideWhenHandleDown;
        public GameObject DoorOpen;
        public GameObject[] HideWhenDoorOpen;
        /// <summary>
        /// The three waits run one after another from StartDoorOpening: with 0.5, 1 and 2 seconds,
        /// Finish comes 3.5 seconds after the picture arrives.
        /// </summary>
        public float WaitBeforeHandleDown;
        public float WaitBeforeDoorOpen;
        public float WaitBeforeFinishing;

        /// <summary>
        /// Write-only: a phase assigned here only goes to DebugLog and is never read back, so phase
        /// order comes from the callback chain alone.
        /// </summary>
        private State currentState { set { DebugLog(value); } }
        
        enum State
        {
            Preparing,
            FrameDragging,
            FrameNailing,
            HandleDragging,
            HandleScrewing,
            WallpaperChoosing,
            WallpaperPlacing,
            PictureNailing,
            PictureDragging,
            DoorOpening
        }
        
        /// <summary>
        /// Adds each offset to its item exactly once; each phase subtracts it exactly once on
        /// move-in, so items return to their scene positions. Running this twice would leave them
        /// displaced by a second offset.
        /// </summary>
        protected override void PrepareMinigame()
        {
            currentState = State.Preparing;
            
            foreach (RoomFixingNail nail in FrameNails)
            {
                nail.anchoredPosition += FrameNailOffscreenOffset;
            }
            
            Handle.anchoredPosition += HandleOffscreenOffset;
            
            // Screws are the container's direct children cast to RectTransform; screwImages keeps
            // each one's Image at the same index for HandleScrewingStep.
            screws = ScrewContainer.GetChildren().Select(t => (RectTransform) t).ToArray();
            screwImages = screws.Select(rt => rt.GetComponent<UnityEngine.UI.Image>()).ToArray();
            
            foreach (RectTransform screw in screws)
            {
                screw.anchoredPosition += ScrewOffscreenOffset;
            }
            
            WallpaperChoosingContainer.gameObject.SetActive(true);
            
            wallpaperChoosingRectTransforms =
                WallpaperChoosingContainer.GetChildren().Select(t => (RectTransform) t).ToArray();
            wallpaperChoosingImages = 
                wallpaperChoosingRectTransforms.Select(rt => rt.GetComponent<UnityEngine.UI.Image>()).ToArray();
            wallpaperChoosingPointerDowns =
                wallpaperChoosingRectTransforms.Select(rt => rt.GetComponent<PointerDownTrigger>()).ToArray();
            
            foreach (RectTransform rt in wallpaperChoosingRectTransforms)
            {
                rt.anchoredPosition += WallpaperChoosingOffscreenOffset;
            }
            
            foreach (RoomFixingWallpaper placed in PlacedWallpapers)
            {
                placed.anchoredPosition += PlacedWallpaperOffscreenOffset;
                // Strips start fully rolled up; WallpaperPlacingStep later grows Progress from
                // zero.
                placed.Progress = 0f;
            }
            
            PictureNail.anchoredPosition += PictureNailOffscreenOffset;

            // The order of this array decides which shuffled sprite each picture receives.
            pictureDragAndDrops = PictureContainer.GetComponentsInChildren<DragAndDropRectTransform>();
            pictureImages = pictureDragAndDrops.Select(d => d.GetComponent<UnityEngine.UI.Image>()).ToArray();
            
            foreach (DragAndDropRectTransform pictureDragAndDrop in pictureDragAndDrops)
            {
                pictureDragAndDrop.anchoredPosition += PictureOffscreenOffset;
            }
        }

        /// <summary>
        /// Greets through the popin character and enters the first phase; every later phase is
        /// started from callbacks.
        /// </summary>
        public override void StartMinigame()
        {
            PopinCharacter.DoHello();
            
            StartFrameDragging();
        }

        /// <summary>
        /// Rotates the frame and slides it to FrameFloorPosition over the same duration, so both
        /// end together. Dragging, the guide and the listeners are set up only in the slide's
        /// callback, so the frame can't be grabbed mid-fall. OnArrived turns dragging off and
        /// starts nailing.
        /// </summary>
        void StartFrameDragging()
        {
            currentState = State.FrameDragging;
            
            Extensions.PlaySoundGroup(FrameFallsDownSound);
            FrameFallsParticles.Play();
            
            StartCoroutine(FrameRotatingTransform.AnimateRotation(FrameFallingRotation, FrameFallingDuration,
                FrameFallingRotationCurve, Extensions.RotationAxis.Z));
            
            StartCoroutine(Frame.rectTransform.AnimateAnchoredPosition(FrameFloorPosition, FrameFallingDuration,
                FrameFallingPositionCurve, () =>
                {
                    FrameGuide.SetActive(true);
                    FrameGuidePulse.StartPulsing();
                    Frame.enabled = true;

                    Frame.OnPlaced.AddListener(_ =>
                    {
                        FrameGuide.SetActive(false);
                        FramePlacedParticles.Play();
                    });
                    Frame.OnArrived.AddListener(_ =>
                    {
                        Frame.enabled = false;
                        StartFrameNailing();
                    });
                    
                    Frame.BeginSound = FramePickupSound;
                    Frame.BackSound = FrameDropsSound;
                    Frame.PlacedSound = FramePlaceSound;
                }));
        }

        /// <summary>
        /// All nails slide in together. FrameNailingStep reads a nail's current position as the
        /// hammer target, so it is held back by the move-in duration to keep the hammer from aiming
        /// at a nail still in motion.
        /// </summary>
        void StartFrameNailing()
        {
            currentState = State.FrameNailing;

            Extensions.PlaySoundGroup(ItemsEnterExitSceneSound);
            foreach (RoomFixingNail nail in FrameNails)
            {
                StartCoroutine(nail.rectTransform.AnimateAnchoredPosition(nail.anchoredPosition - FrameNailOffscreenOffset,
                    FrameNailsMoveInCurveAndDuration));
            }

            this.CallAfterDelay(FrameNailsMoveInCurveAndDuration.Duration, () =>
            {
                currentNailIndex = 0;

                FrameNailingStep();
            });
        }

        /// <summary>
        /// Handles one nail per call: the hammer moves to FrameNails[currentNailIndex], waits for a
        /// tap and swings, then recurses or leaves after the last nail. FrameNails needs at least
        /// one nail because index zero is read without a check.
        /// </summary>
        void FrameNailingStep()
        {
            RoomFixingNail nail = FrameNails[currentNailIndex];

            Extensions.PlaySoundGroup(ItemsEnterExitSceneSound);
            StartCoroutine(FrameHammer.AnimateAnchoredPosition(nail.anchoredPosition + FrameHammerNailOffset,
                FrameHammerMovingCurveAndDuration, () =>
                {
                    // The listener is added only once the hammer arrives, so taps while it moves
                    // do nothing.
                    FrameHammerPointerDown.onPointerDown.AddListener(_ =>
                    {
                        // Clearing on the first tap keeps each step to one hit; otherwise a tap
                        // during the swing would start another swing and advance the index twice.
                        FrameHammerPointerDown.onPointerDown.RemoveAllListeners();
                        
                        Extensions.PlaySoundGroup(HammerHitSound);
                        this.CallAfterDelay(FrameNailHitDelay, () =>
                        {
                            nail.NailFull.SetActive(false);
                            nail.NailHead.SetActive(true);
                        });
                        FrameNailingParticles.Play();
                        
                        StartCoroutine(FrameHammerRotationTransform.AnimateRotation(FrameHammerHitRotation,
                            FrameHammerHitRotationCurveAndDuration, Extensions.RotationAxis.Z, () =>
                            {
                                // Advances only when the swing ends. With three nails, indices 0,
                                // 1 and 2 are hit, and the third increment reaches 3, which sends
                                // the hammer away and starts handle dragging.
                                currentNailIndex++;
                                if (currentNailIndex < FrameNails.Length)
                                {
                                    FrameNailingStep();
                                }
                                else
                                {
                                    Extensions.PlaySoundGroup(ItemsEnterExitSceneSound);
                                    StartCoroutine(FrameHammer.AnimateAnchoredPosition(
                                        FrameHammer.anchoredPosition + FrameHammerOffscreenOffset,
                                        FrameHammerMovingCurveAndDuration, StartHandleDragging));
                                }
                            }));
                    });
                }));
        }

        /// <summary>
        /// Follows the frame's pattern: the handle slides in by removing its offset, and the guide,
        /// drag and listeners are enabled once it arrives. Its OnArrived disables it and starts
        /// screwing.
        /// </summary>
        void StartHandleDragging()
        {
            currentState = State.HandleDragging;

            Extensions.PlaySoundGroup(ItemsEnterExitSceneSound);
            StartCoroutine(Handle.rectTransform.AnimateAnchoredPosition(Handle.anchoredPosition - HandleOffscreenOffset,
                HandleMoveInCurveAndDuration, () =>
                {
                    Handle.enabled = true;
                    HandleGuide.SetActive(true);
                    HandleGuidePulse.StartPulsing();
                    Handle.OnPlaced.AddListener(_ =>
                    {
                        HandleGuide.SetActive(false);
                        HandlePlacedParticles.Play();
                    });
                    Handle.OnArrived.AddListener(_ =>
                    {
                        Handle.enabled = false;
                        StartHandleScrewing();
                    });
                    
                    Handle.BeginSound = DoorHandlePickupSound;
                    Handle.BackSound = DoorHandleDropSound;
                    Handle.PlacedSound = DoorHandlePlaceSound;
                }));
        }

        /// <summary>
        /// All screws slide in at once; the first step waits the move-in duration because
        /// HandleScrewingStep aims at each screw's current position.
        /// </summary>
        void StartHandleScrewing()
        {
            currentState = State.HandleScrewing;

            Extensions.PlaySoundGroup(ItemsEnterExitSceneSound);
            foreach (RectTransform screw in screws)
            {
                StartCoroutine(screw.AnimateAnchoredPosition(screw.anchoredPosition - ScrewOffscreenOffset,
                    ScrewMoveInCurveAndDuration));
            }

            this.CallAfterDelay(ScrewMoveInCurveAndDuration.Duration, () =>
            {
                currentScrewIndex = 0;

                HandleScrewingStep();
            });
        }

        /// <summary>
        /// Moves the screwdriver to the current screw, bounces it until tapped, then plays the
        /// screw and screwdriver sprite animations side by side. Only the end of the screwdriver's
        /// animation advances currentScrewIndex.
        /// </summary>
        void HandleScrewingStep()
        {
            RectTransform screw = screws[currentScrewIndex];
            UnityEngine.UI.Image screwImage = screwImages[currentScrewIndex];

            Extensions.PlaySoundGroup(ItemsEnterExitSceneSound);
            StartCoroutine(Screwdriver.AnimateAnchoredPosition(screw.anchoredPosition + ScrewdriverScrewOffset,
                ScrewdriverMoveCurveAndDuration, () =>
                {
                    ScrewdriverRandomBounce.StartBouncing();
                    ScrewdriverPointerDown.onPointerDown.AddListener(_ =>
                    {
                        // Clearing at once stops a second tap from screwing the same screw twice.
                        ScrewdriverPointerDown.onPointerDown.RemoveAllListeners();
                        ScrewdriverRandomBounce.StopBouncing();
                        
                        Extensions.PlaySoundGroup(ElectricScrewdriverSound);
                        
                        HandleScrewingParticles.Play();
                        
                        StartCoroutine(screwImage.AnimateSprite(ScrewSpriteAnimation, ScrewFrameDuration));
                        
                        StartCoroutine(ScrewdriverImage.AnimateSprite(ScrewdriverSpriteAnimation, ScrewdriverFrameDuration,
                            () =>
                            {
                                // The reset is scheduled before moving on, so it can land while
                                // the screwdriver is already heading to the next screw.
                                this.CallAfterDelay(ScrewdriverResetSpriteAnimationDelay, () => ScrewdriverImage.sprite = ScrewdriverSpriteAnimation[0]);
                                
                                currentScrewIndex++;
                                if (currentScrewIndex < screws.Length)
                                {
                                    HandleScrewingStep();
                                }
                                else
                                {
                                    Extensions.PlaySoundGroup(ItemsEnterExitSceneSound);
                                    StartCoroutine(Screwdriver.AnimateAnchoredPosition(
                                        Screwdriver.anchoredPosition + ScrewdriverOffscreenOffset,
                                        ScrewdriverMoveCurveAndDuration, StartWallpaperChoosing));
                                }
                            }));
                    });
                }));
        }

        /// <summary>
        /// Gives each card a sprite from a shuffled WallpaperOptions. Take caps the list at the
        /// card count, and a short WallpaperOptions leaves the array shorter than the loop, so
        /// entries are read through GetValueOrLast rather than by index.
        /// </summary>
        void StartWallpaperChoosing()
        {
            currentState = State.WallpaperChoosing;

            int amount = wallpaperChoosingRectTransforms.Length;
            RoomFixingWallpaperOption[] randomizedOptions =
                WallpaperOptions.RandomizedArray().Take(amount).ToArray();
            
            Extensions.PlaySoundGroup(ItemsEnterExitSceneSound);
            for (int i = 0; i < wallpaperChoosingRectTransforms.Length; i++)
            {
                // Declared inside the loop body, so each card's listener captures its own option
                // rather than a shared loop variable.
                RoomFixingWallpaperOption option = randomizedOptions.GetValueOrLast(i);
                UnityEngine.UI.Image image = wallpaperChoosingImages[i];
                image.sprite = option.Selection;
                RectTransform rt = wallpaperChoosingRectTransforms[i];
                PointerDownTrigger pointerDown = wallpaperChoosingPointerDowns[i];
                
                StartCoroutine(rt.AnimateAnchoredPosition(rt.anchoredPosition - WallpaperChoosingOffscreenOffset,
                    WallpaperChoosingMoveInCurveAndDuration, () =>
                    {
                        // A card accepts taps only after it has slid in.
                        pointerDown.onPointerDown.AddListener(_ =>
                        {
                            // The first tap clears every card's listeners, so only one option is
                            // picked even if several cards are tapped.
                            foreach (PointerDownTrigger pdt in wallpaperChoosingPointerDowns)
                            {
                                pdt.onPointerDown.RemoveAllListeners();
                            }
                            
                            foreach (RectTransform rect in wallpaperChoosingRectTransforms)
                            {
                                if (rect != rt)
                                {
                                    StartCoroutine(rect.AnimateAnchoredPosition(
                                        rect.anchoredPosition + WallpaperChoosingOffscreenOffset,
                                        WallpaperChoosingMoveOutCurveAndDuration));
                                }
                            }
                            
                            // Only the picked card's arrival starts placing, so the strips take
                            // its Placed sprite after the choice has settled.
                            StartCoroutine(rt.AnimateAnchoredPosition(
                                rt.anchoredPosition + WallpaperChoosingSelectedOffset,
                                WallpaperChoosingSelectedCurveAndDuration, () =>
                                {
                                    StartWallpaperPlacing(option);
                                }));

                            Extensions.PlaySoundGroup(ItemsEnterExitSceneSound);
                            Extensions.PlaySoundGroup(SelectWallpaperSound);
                        });
                    }));
            }
        }

        /// <summary>
        /// Puts the picked sprite on every strip and keeps the current sprites when given null. It
        /// then wires the tool once for all strips. Its callbacks read currentWallpaperIndex and
        /// wallpaperToolActive, so one set of listeners serves each strip in turn.
        /// </summary>
        void StartWallpaperPlacing(RoomFixingWallpaperOption pickedOption = null)
        {
            currentState = State.WallpaperPlacing;
            
            if (pickedOption != null)
            {
                foreach (RoomFixingWallpaper wp in PlacedWallpapers)
                {
                    wp.WallpaperImage.sprite = pickedOption.Placed;
                }
            }

            currentWallpaperIndex = 0;
            
            // Clamps only x: with bounds -100 and 100, a drag at x = 140 is held at 100 while y
            // passes through.
            WallpaperTool.GetDragPosition = (_, position) =>
            {
                position.x = Mathf.Clamp(position.x, WallpaperToolMinX, WallpaperToolMaxX);
                return position;
            };
            WallpaperTool.OnDragging.AddListener(_ =>
            {
                // Drags are ignored while the tool is inactive: before a strip has unrolled its
                // start, and while a finished strip animates to full.
                if (wallpaperToolActive == false)
                {
                    return;
                }
                
                // Guards against an index past the last strip after all strips are done.
                if (currentWallpaperIndex < PlacedWallpapers.Length)
                {
                    RoomFixingWallpaper wallpaper = PlacedWallpapers[currentWallpaperIndex];
                    Vector2 targetAnchoredPosition = WallpaperTool.GetTargetAnchoredPosition();
                    // Progress is how far down the tool sits relative to the strip height: y =
                    // -150 on a 300-high strip gives 0.5. A positive y gives a negative value,
                    // which can never raise Progress.
                    float targetProgress =
                        -targetAnchoredPosition.y / wallpaper.rectTransform.rect.size.y;
                    // Progress only grows, and the roll sound plays only on growth, so dragging
                    // back up neither rewinds the strip nor makes sound.
                    if (wallpaper.Progress < targetProgress)
                    {
                        wallpaper.Progress = targetProgress;
                        Extensions.PlaySoundGroup(RollOutWallpaperSound);
                    }
                    // With a needed value of 0.8, y = -255 on a 300-high strip gives 0.85. That
                    // completes the strip: the tool turns off and Progress animates from 0.85 to
                    // 1.
                    if (targetProgress > PlacedWallpaperNeededProgress)
                    {
                        wallpaperToolActive = false;
                        float startProgress = targetProgress;
                        StartCoroutine(Utils.AnimationCoroutine(t =>
                            {
                                wallpaper.Progress = Mathf.Lerp(startProgress, 1f, t);
                            }, PlacedWallpaperProgressCurveAndDuration.Duration, PlacedWallpaperProgressCurveAndDuration.Curve,
                            () =>
                            {
                                // The next strip starts only after this one reaches one, so strips
                                // never unroll together.
                                currentWallpaperIndex++;
                                if (currentWallpaperIndex < PlacedWallpapers.Length)
                                {
                                    WallpaperPlacingStep();
                                }
                                else
                                {
                                    StartPictureNailing();
                                }
                            }));
                    }
                }
            });
            // Both read wallpaperToolActive: turning it off stops drags and makes the idle spot
            // WallpaperToolOffscreenPosition, and turning it on restores
            // WallpaperToolStartingPosition.
            WallpaperTool.ShouldDrag = _ => wallpaperToolActive;
            WallpaperTool.GetIdlePosition = _ => wallpaperToolActive ? WallpaperToolStartingPosition : WallpaperToolOffscreenPosition;
            
            WallpaperPlacingStep();
        }

        /// <summary>
        /// Slides the current strip in, grows its Progress to PlacedWallpaperInitialProgress, then
        /// hands over the tool. The tool is reparented under the strip's ToolContainer and keeps
        /// its world position, so its anchored y, and with it the progress reading, is measured in
        /// that strip's space.
        /// </summary>
        void WallpaperPlacingStep()
        {
            RoomFixingWallpaper wallpaper = PlacedWallpapers[currentWallpaperIndex];
            
            Extensions.PlaySoundGroup(ItemsEnterExitSceneSound);
            StartCoroutine(wallpaper.rectTransform.AnimateAnchoredPosition(wallpaper.anchoredPosition - PlacedWallpaperOffscreenOffset,
                PlacedWallpaperMoveInCurveAndDuration, () =>
                {
                    StartCoroutine(Utils.AnimationCoroutine(t =>
                    {
                        // Scales linearly with t: an initial progress of 0.2 at t = 0.5 gives 0.1.
                        wallpaper.Progress = PlacedWallpaperInitialProgress * t;
                    }, PlacedWallpaperProgressCurveAndDuration.Duration, PlacedWallpaperProgressCurveAndDuration.Curve,
                    () =>
                    {
                        WallpaperTool.transform.SetParent(wallpaper.ToolContainer, true);
                        WallpaperTool.enabled = true;
                        // Set last, after reparenting, so drags count only once the tool sits in
                        // the new strip's space.
                        wallpaperToolActive = true;
                        
                        Extensions.PlaySoundGroup(ItemsEnterExitSceneSound);
                    }));
                }));
        }

        /// <summary>
        /// Slides the single picture nail in and then the hammer to it. It waits for one tap,
        /// swings, and sends the hammer off before picture dragging. No index is kept, and the
        /// hammer target is read only after the nail has arrived.
        /// </summary>
        void StartPictureNailing()
        {
            currentState = State.PictureNailing;
            
            Extensions.PlaySoundGroup(ItemsEnterExitSceneSound);
            StartCoroutine(PictureNail.rectTransform.AnimateAnchoredPosition(PictureNail.anchoredPosition - PictureNailOffscreenOffset,
                PictureNailMoveInCurveAndDuration, () =>
                {
                    Extensions.PlaySoundGroup(ItemsEnterExitSceneSound);
                    StartCoroutine(PictureHammer.AnimateAnchoredPosition(PictureNail.anchoredPosition + PictureHammerNailOffset,
                        PictureHammerMovingCurveAndDuration, () =>
                        {
                            PictureHammerPointerDown.onPointerDown.AddListener(_ =>
                            {
                                PictureHammerPointerDown.onPointerDown.RemoveAllListeners();
                                
                                Extensions.PlaySoundGroup(HammerHitSound);
                                PictureNailingParticles.Play();
                                // Sound and particles play at the tap, but the nail sprite swap
                                // waits PictureNailHitDelay.
                                this.CallAfterDelay(PictureNailHitDelay, () =>
                                {
                                    PictureNail.NailFull.SetActive(false);
                                    PictureNail.NailHead.SetActive(true);
                                });
                                
                                StartCoroutine(PictureHammerRotationTransform.AnimateRotation(PictureHammerHitRotation,
                                    PictureHammerHitRotationCurveAndDuration, Extensions.RotationAxis.Z, () =>
                                    {
                                        Extensions.PlaySoundGroup(ItemsEnterExitSceneSound);
                                        StartCoroutine(PictureHammer.AnimateAnchoredPosition(
                                            PictureHammer.anchoredPosition + PictureHammerOffscreenOffset,
                                            PictureHammerMovingCurveAndDuration, StartPictureDragging));
                                    }));
                            });
                        }));
                }));
        }

        /// <summary>
        /// Gives each picture a sprite from a shuffled PictureOptions, slides the pictures in, and
        /// lets the first one placed win. GetValueOrLast covers the case where Take returns fewer
        /// sprites than pictures.
        /// </summary>
        void StartPictureDragging()
        {
            currentState = State.PictureDragging;

            Sprite[] randomizedOptions = PictureOptions.RandomizedArray().Take(pictureImages.Length).ToArray();
            
            for (int i = 0; i < pictureImages.Length; i++)
            {
                pictureImages[i].sprite = randomizedOptions.GetValueOrLast(i);
            }
            
            PictureGuide.SetActive(true);

            Extensions.PlaySoundGroup(ItemsEnterExitSceneSound);
            for (int i = 0; i < pictureDragAndDrops.Length; i++)
            {
                DragAndDropRectTransform pictureDragAndDrop = pictureDragAndDrops[i];

                StartCoroutine(pictureDragAndDrop.rectTransform.AnimateAnchoredPosition(
                    pictureDragAndDrop.anchoredPosition - PictureOffscreenOffset, PictureMoveInCurveAndDuration, () =>
                    {
                        pictureDragAndDrop.enabled = true;
                        
                        // Placing one picture disables and slides out all the others, stops the
                        // guide pulse and sets success.
                        pictureDragAndDrop.OnPlaced.AddListener(_ =>
                        {
                            Extensions.PlaySoundGroup(ItemsEnterExitSceneSound);
                            PicturePlacedParticles.Play();
                            foreach (DragAndDropRectTransform dd in pictureDragAndDrops)
                            {
                                if (dd != pictureDragAndDrop)
                                {
                                    dd.enabled = false;
                                    StartCoroutine(dd.rectTransform.AnimateAnchoredPosition(
                                        dd.anchoredPosition + PictureMoveOutOffset, PictureMoveOutCurveAndDuration));
                                }
                            }
                            PictureGuidePulse.StopPulsing();
                            success = true;
                        });
                        // The placed picture's arrival starts the door sequence.
                        pictureDragAndDrop.OnArrived.AddListener(_ =>
                        {
                            StartDoorOpening();
                        });
                        
                        pictureDragAndDrop.BeginSound = PaintingPickupSound;
                        pictureDragAndDrop.BackSound = PaintingDropSound;
                        pictureDragAndDrop.PlacedSound = PaintingPlaceSound;
                    }));
            }
        }
        
        /// <summary>
        /// Picks a random variation, applies its material and instantiates its sound config under
        /// this object. It then runs three timed steps: the handle goes down, the door opens with a
        /// wave and a hello, and Finish is called. soundConfig is assigned here, before the inner
        /// callback reads its Hello sound.
        /// </summary>
        void StartDoorOpening()
        {
            currentState = State.DoorOpening;

            CharacterVariations.Config variation = CharacterVariations.Variations.RandomElement();
            CharacterRenderer.material = variation.Material;
            soundConfig = variation.CharacterSoundConfigPrefab.InstantiateAsChild(transform)
                .GetComponent<CharacterSoundConfig>();
            
            this.CallAfterDelay(WaitBeforeHandleDown, () =>
            {
                Extensions.PlaySoundGroup(DoorOpensSound);
                HandleDown.SetActive(true);
                // Shows the lowered handle in place of the objects listed in HideWhenHandleDown.
                HideWhenHandleDown.SetActive(false);
                this.CallAfterDelay(WaitBeforeDoorOpen, () =>
                {
                    DoorOpen.SetActive(true);
                    HideWhenDoorOpen.SetActive(false);
                    CharacterAnimator.Wave();
                    Extensions.PlaySoundGroup(soundConfig.Hello);
                    PopinCharacter.DoSuccess(false);
                    this.CallAfterDelay(WaitBeforeFinishing, Finish);
                });
            });
        }

        /// <summary>
        /// Index into FrameNails: reset to zero once all nails have slid in, and advanced after
        /// each swing.
        /// </summary>
        int currentNailIndex;
        CharacterSoundConfig soundConfig;
        
        RectTransform[] screws;
        UnityEngine.UI.Image[] screwImages;
        /// <summary>
        /// Shared by screws and screwImages, so both arrays must keep the same length and order.
        /// </summary>
        int currentScrewIndex;
        
        UnityEngine.UI.Image[] wallpaperChoosingImages;
        PointerDownTrigger[] wallpaperChoosingPointerDowns;
        RectTransform[] wallpaperChoosingRectTransforms;
        /// <summary>
        /// Read by the drag listener and by WallpaperPlacingStep; it moves forward only when a
        /// strip finishes its final animation.
        /// </summary>
        int currentWallpaperIndex;
        /// <summary>
        /// True only while a strip is ready for dragging; it gates the drag listener, ShouldDrag
        /// and the tool's idle position.
        /// </summary>
        bool wallpaperToolActive;
        
        public CharacterVariations CharacterVariations;
        public CharacterAnimator CharacterAnimator;
        public Renderer CharacterRenderer;

        /// <summary>
        /// Sound group names passed to Extensions.PlaySoundGroup; ItemsEnterExitSceneSound plays at
        /// most slides in and out, and each phase has its own sounds for its action.
        /// </summary>
        [Header("Sounds")]
        public string
        FrameFallsDownSound = "room_fixing_build_frame_drops_from_door",
        FramePickupSound = "room_fixing_build_frame_pickup",
        FrameDropsSound = "room_fixing_build_frame_drops",
        FramePlaceSound = "room_fixing_build_frame_place",
        HammerHitSound = "room_fixing_hammer_hit",
        DoorHandlePickupSound = "room_fixing_door_handle_pickup",
        DoorHandleDropSound = "room_fixing_door_handle_drop",
        DoorHandlePlaceSound = "room_fixing_door_handle_place",
        ElectricScrewdriverSound = "room_fixing_electric_screwdriver",
        SelectWallpaperSound = "room_fixing_select_wallpaper",
        RollOutWallpaperSound = "room_fixing_roll_out_wallpaper",
        PaintingPickupSound = "room_fixing_painting_pickup",
        PaintingDropSound = "room_fixing_painting_drop",
        PaintingPlaceSound = "room_fixing_painting_place",
        DoorOpensSound = "room_fixing_door_opens",
        ItemsEnterExitSceneSound = "room_fixing_items_enter_exit_scene";
    }
}
