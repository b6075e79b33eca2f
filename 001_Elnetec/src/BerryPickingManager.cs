/*
 * Runs a berry-picking minigame. Berries spawned on bushes are tapped one at a time and fly onto a
 * stalk that slides further in with each pick. When the bushes are empty, the characters walk in
 * and the berries on the stalk are dragged to them to eat. PrepareMinigame records scene
 * positions, hides the characters and spawns the berries. StartMinigame attaches tap handlers to
 * those berries, so it must run after PrepareMinigame. Completion callbacks chain the phases: the
 * last stalk move calls MoveCharactersIn, the last arrival calls StartFeeding, and the last berry
 * eaten calls FinishedFeeding.
 */
using System;
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Elnetec
{
    public class BerryPickingManager : Minigame
    {
        /// <summary>
        /// Indexed by bush, so it needs at least as many entries as Bushes; bush i always spawns
        /// BerryPrefabs[i].
        /// </summary>
        public GameObject[] BerryPrefabs;
        public GameObject[] Bushes;
        public RectTransform Stalk;
        /// <summary>
        /// The stalk is moved here during preparation; its scene position becomes the end position
        /// it reaches once every berry is picked.
        /// </summary>
        public Vector2 StalkStartingAnchoredPosition;
        public GameObject BerryContainerOnStalk;
        /// <summary>
        /// A picked berry flies to this parent, and from there it is shifted down into the first
        /// stalk slot.
        /// </summary>
        public RectTransform TopOfStalkPosition;
        public CurveAndDuration FlyToStalkCurveAndDuration;
        public CurveAndDuration SlideOnStalkCurveAndDuration;
        public CurveAndDuration StalkMoveCurveAndDuration;

        [Header("Characters")]
        public CharacterConfig[] Characters;

        [Header("Feeding")]
        public RectTransform AlfonsFeedingTarget;
        public RectTransform MillaFeedingTarget;
        public RectTransform DraggingContainer;
        public CurveAndDuration BerryScaleDownCurveAndDuration;
        public ParticleSystem ParticleSystem;

        [Header("Sounds")]
        public string ShakeOnBushSound;
        public string ShakeOnStalkSound;
        public string PickFromBushSound;
        public string PickFromStalkSound;
        public string BackToStalkSound;
        public string CharacterEatingSound;
        public string ParticlesSound;

        [Serializable]
        public class CharacterConfig
        {
            public Transform Transform;
            public CharacterAnimator CharacterAnimator;
            public CharacterVariations CharacterVariations;
            public Renderer Renderer;
            public Vector3 OffscreenLocalPosition;
            public CurveAndDuration MoveInCurveAndDuration;
            public RectTransform FeedingTarget;

            /// <summary>
            /// Filled at runtime by PrepareMinigame from a randomly picked variation, so no
            /// Inspector value is used.
            /// </summary>
            [HideInInspector]
            public CharacterSoundConfig CharacterSoundConfig;

            /// <summary>
            /// Captured from the scene placement before the character is moved offscreen;
            /// MoveCharactersIn walks the character back here.
            /// </summary>
            [HideInInspector]
            public Vector3 OnscreenLocalPosition;
        }

        /// <summary>
        /// Passed to RandomChildren as the minimum spacing between the berry spots chosen on a
        /// bush.
        /// </summary>
        public float MinDistance = 50f;
        /// <summary>
        /// Degrees of random tilt around the z axis for each spawned berry.
        /// </summary>
        public RandomFloat RandomRotation = new RandomFloat(-10, 10);
        /// <summary>
        /// Drop radius, in anchored-position units, around a character's FeedingTarget; a dragged
        /// berry released inside it is eaten.
        /// </summary>
        public float FeedingDistance = 200f;

        [Header("Finishing")]
        public float WaitBeforeWaving = 1f;
        public float WaitBeforeFinishing = 2f;

        /// <summary>
        /// Berries per bush, in a jagged array because a bush may get fewer spots than requested.
        /// </summary>
        RectTransform[][] berries;
        /// <summary>
        /// Stalk slots in child order; slot 0 is nearest TopOfStalkPosition, and berries shift
        /// toward higher indices as more arrive.
        /// </summary>
        RectTransform[] stalkPositions;

        Vector3 alfonsOnscreenLocalPosition;
        Vector3 millaOnscreenLocalPosition;

        /// <summary>
        /// Total berries actually spawned, used as the denominator of stalk progress.
        /// </summary>
        int numberOfBerries;
        int numberOfBerriesLeftOnTheBushes;

        Vector2 stalkEndAnchoredPosition;
        /// <summary>
        /// True while a pick is animating; taps are ignored until the stalk move finishes, so only
        /// one pick runs at a time.
        /// </summary>
        bool animating;

        protected override void PrepareMinigame()
        {
            // The stalk is laid out in the scene at its final spot; that spot is saved as the end
            // position before the stalk is moved to the start.
            stalkEndAnchoredPosition = Stalk.anchoredPosition;
            Stalk.anchoredPosition = StalkStartingAnchoredPosition;

            stalkPositions = BerryContainerOnStalk.GetChildren()
                .Select(go => go.GetComponent<RectTransform>()).ToArray();

            foreach (var character in Characters)
            {
                character.OnscreenLocalPosition = character.Transform.localPosition;
                character.Transform.localPosition = character.OffscreenLocalPosition;
                // Each character gets a random variation: its sound config prefab is instantiated
                // under the character and its material is applied.
                var variation = character.CharacterVariations.Variations.RandomElement();
                character.CharacterSoundConfig = variation.CharacterSoundConfigPrefab.InstantiateAsChild(character.Transform).GetComponent<CharacterSoundConfig>();
                character.Renderer.material = variation.Material;
            }

            var bushCount = Bushes.Length;
            berries = new RectTransform[bushCount][];

            // Each bush gets half the stalk slots; for example, 8 slots give 4 berries per bush,
            // so with two bushes every spawned berry has a slot.
            var berriesPerBush = stalkPositions.Length / 2;
            numberOfBerries = berriesPerBush * bushCount;
            // A bush with room for fewer berries takes the missing ones off both counts below.
            numberOfBerriesLeftOnTheBushes = numberOfBerries;

            for (int bushIndex = 0; bushIndex < bushCount; bushIndex++)
            {
                var bushGo = Bushes[bushIndex];
                // positions.Length can be below berriesPerBush; for example, 4 asked and 3
                // returned lowers both counts by 1.
                var positions = bushGo.RandomChildren(berriesPerBush, MinDistance);
                numberOfBerries -= berriesPerBush - positions.Length;
                numberOfBerriesLeftOnTheBushes -= berriesPerBush - positions.Length;
                berries[bushIndex] = new RectTransform[positions.Length];

                for (int idx = 0; idx < positions.Length; idx++)
                {
                    var position = positions[idx];
                    var berryGo = BerryPrefabs[bushIndex].InstantiateAsChild(position);
                    var berryT = berryGo.GetComponent<RectTransform>();
                    berries[bushIndex][idx] = berryT;
                    // Each berry is centered on its chosen spot, given a random tilt and, half the
                    // time, mirrored horizontally by a negative x scale.
                    berryT.anchoredPosition = Vector2.zero;
                    berryT.localRotation = Quaternion.AngleAxis(RandomRotation.Random(), Vector3.forward);
                    if (UnityEngine.Random.value < 0.5f)
                    {
                        berryT.localScale = new Vector3(-1f, 1f, 1f);
                    }
                }
            }
        }

        public override void StartMinigame()
        {
            for (int bushIndex = 0; bushIndex < berries.Length; bushIndex++)
            {
                for (int berryIndex = 0; berryIndex < berries[bushIndex].Length; berryIndex++)
                {
                    var berry = berries[bushIndex][berryIndex];

                    var shake = berry.GetComponent<RandomShake>();
                    if (shake)
                    {
                        shake.StartShaking();
                        shake.Sound = ShakeOnBushSound;
                    }

                    // The trigger is added at start rather than in the prefab, so berries cannot
                    // be picked before StartMinigame. It is disabled after the first pick, so each
                    // berry is picked once.
                    var listener = berry.gameObject.AddComponent<PointerDownTrigger>();
                    listener.onPointerDown.AddListener(_ =>
                    {
                        if (animating)
                        {
                            return;
                        }

                        animating = true;

                        var particles = berry.GetComponent<RectTransformParticles>();
                        if (particles)
                        {
                            particles.Play();
                        }

                        listener.enabled = false;

                        if (shake)
                        {
                            shake.StopShaking();
                        }
                        PickFromBushSound.PlaySoundGroup();

                        // The stalk target lies a fraction of the way from start to end equal to
                        // the share picked; 1f * forces float division. Example: with 6 berries,
                        // the first pick leaves 5, giving 1 - 5/6 = 1/6; the last pick gives 1,
                        // the end position.
                        numberOfBerriesLeftOnTheBushes--;
                        var target = Vector2.Lerp(StalkStartingAnchoredPosition, stalkEndAnchoredPosition,
                                                    1f - 1f * numberOfBerriesLeftOnTheBushes / numberOfBerries);
                        // animating is cleared when the stalk move ends, not when the berry's
                        // flight ends. The characters enter only after the stalk reaches its end.
                        StartCoroutine(Stalk.AnimateAnchoredPosition(target, StalkMoveCurveAndDuration, () =>
                        {
                            animating = false;
                            if (numberOfBerriesLeftOnTheBushes == 0)
                            {
                                MoveCharactersIn();
                            }
                        }));

                        // Reparenting keeps the berry's world position, so its anchored position
                        // becomes its offset from the stalk top, and animating that to zero flies
                        // it there. Assigning the 2D anchored position drops z to 0.
                        berry.SetParent(TopOfStalkPosition);
                        berry.anchoredPosition3D = berry.anchoredPosition;
                        StartCoroutine(berry.AnimateAnchoredPosition(Vector2.zero, FlyToStalkCurveAndDuration, () =>
                        {
                            // After landing, every berry moves one slot down. Walking back from
                            // the last slot, each slot takes the first child of the slot before
                            // it, and slot 0 takes the berry at the top. Going backwards empties
                            // each slot before it is refilled: with berries in slots 0 and 1, slot
                            // 2 takes slot 1's berry, slot 1 takes slot 0's, then slot 0 takes the
                            // new one.
                            for (int idx = stalkPositions.Length - 1; idx >= 0; idx--)
                            {
                                var oldPosition = stalkPositions[idx];
                                var newPosition = idx == 0 ? TopOfStalkPosition : stalkPositions[idx - 1];
                                if (newPosition.childCount > 0)
                                {
                                    var childRT = newPosition.GetChildren().First().GetComponent<RectTransform>();
                                    childRT.SetParent(oldPosition);
                                    StartCoroutine(childRT.AnimateAnchoredPosition(Vector2.zero, SlideOnStalkCurveAndDuration));
                                }
                            }
                        }));
                    });
                }
            }
        }

        void MoveCharactersIn()
        {
            // Shared countdown captured by every arrival callback, so StartFeeding runs once, when
            // the last character arrives.
            var movingCharacters = Characters.Length;
            foreach (var character in Characters)
            {
                character.CharacterAnimator.Walking = true;
                StartCoroutine(character.Transform.AnimateLocalPosition(character.OnscreenLocalPosition, character.MoveInCurveAndDuration, () => {
                    character.CharacterAnimator.Walking = false;
                    character.CharacterAnimator.Wave();
                    character.CharacterSoundConfig.Hello.PlaySoundGroup();
                    movingCharacters--;
                    if (movingCharacters == 0)
                    {
                        StartFeeding();
                    }
                }));
            }
        }

        void StartFeeding()
        {
            // Collects the first child of each occupied stalk slot; berriesLeft counts them, and
            // FinishedFeeding runs when that count reaches zero.
            var berriesOnStalk = stalkPositions.Where(pos => pos.childCount > 0).Select(pos => pos.GetChild(0).GetComponent<RectTransform>());
            var berriesLeft = berriesOnStalk.Count();

            foreach (var berry in berriesOnStalk)
            {
                var shake = berry.GetComponent<RandomShake>();
                if (shake)
                {
                    shake.StartShaking();
                    shake.Sound = ShakeOnStalkSound;
                }

                // Dragging is added only now, so stalk berries cannot be dragged before the
                // characters arrive.
                var dragAndDrop = berry.gameObject.AddComponent<DragAndDropRectTransform>();
                dragAndDrop.Target = DraggingContainer;
                dragAndDrop.DropAnywhereWithinTarget = true;
                // Decides the drop. Characters are checked in array order, and the first whose
                // FeedingTarget is within FeedingDistance of the berry eats it and supplies the
                // place position. Null means no character was close enough. Each eaten berry
                // lowers berriesLeft.
                dragAndDrop.GetPlacePosition = _ =>
                {
                    foreach (var character in Characters)
                    {
                        if (Vector2.Distance(berry.anchoredPosition, character.FeedingTarget.anchoredPosition) < FeedingDistance)
                        {
                            berriesLeft--;
                            if (berriesLeft == 0)
                            {
                                FinishedFeeding();
                            }
                            character.CharacterAnimator.Eat();
                            character.CharacterSoundConfig.Satisfied.PlaySoundGroup();
                            return character.FeedingTarget.anchoredPosition;
                        }
                    }
                    return null;
                };
                dragAndDrop.BeginSound = PickFromStalkSound;
                dragAndDrop.BackSound = BackToStalkSound;
                dragAndDrop.PlacedSound = CharacterEatingSound;
                dragAndDrop.BounceWhenIdle = false;
                dragAndDrop.BounceWhenPressed = false;
                // Picking a berry up stops its shake; OnBack restarts the shake when the berry
                // returns to the stalk.
                dragAndDrop.OnBegin.AddListener(_ =>
                {
                    var particles = berry.GetComponent<RectTransformParticles>();
                    if (particles)
                    {
                        particles.Play();
                    }

                    if (shake)
                    {
                        shake.StopShaking();
                    }
                });
                dragAndDrop.OnBack.AddListener(_ =>
                {
                    if (shake)
                    {
                        shake.StartShaking();
                    }
                });
                // Placed berries shrink to zero scale at the feeding target rather than being
                // destroyed.
                dragAndDrop.OnPlaced.AddListener(_ =>
                {
                    StartCoroutine(berry.AnimateScale(Vector3.zero, BerryScaleDownCurveAndDuration));
                });
            }
        }

        void FinishedFeeding()
        {
            // success is set as soon as the last berry is eaten. Finish runs WaitBeforeWaving +
            // WaitBeforeFinishing later, 3 seconds with the defaults, after everyone waves and
            // cheers.
            success = true;
            this.CallAfterDelay(WaitBeforeWaving, () =>
            {
                foreach (var character in Characters)
                {
                    character.CharacterAnimator.Wave();
                    character.CharacterSoundConfig.Wohoo.PlaySoundGroup();
                }
                this.CallAfterDelay(WaitBeforeFinishing, () => Finish());
            });
        }
    }
}
