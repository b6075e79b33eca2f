/*
 * Runs a fruit-picking minigame in three phases that pass control through completion callbacks.
 * PrepareMinigame gives each character a random look and sound set, parks it offscreen, and spawns
 * fruits on random tree children. StartMinigame makes each fruit tappable: a tap flies it into the
 * next basket slot, and the final landing walks the characters in. When all characters have
 * arrived, StartFeeding makes the basket fruits draggable. A drop near a character's FeedingTarget
 * counts one fruit fed, and at zero the characters wave before Finish is called. The fruits list,
 * the basket slots and their index are shared by these phases, so PrepareMinigame must run before
 * StartMinigame.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Linq;
using System;
using System.Collections.Generic;

namespace Elnetec
{
    public class FruitPickingManager : Minigame
    {
        /// <summary>
        /// Requested count passed to Tree.RandomChildren. Every later count uses fruits.Count,
        /// which is built from the positions that call returns.
        /// </summary>
        public int NumberOfFruits = 6;
        /// <summary>
        /// Passed with NumberOfFruits to Tree.RandomChildren when choosing the spawn positions.
        /// </summary>
        public float MinDistance = 50;
        /// <summary>
        /// Each fruit gets a Z tilt drawn from this range, in degrees, since Quaternion.AngleAxis
        /// takes degrees.
        /// </summary>
        public RandomFloat RandomRotation = new RandomFloat(-10, 10);
        public GameObject Tree;
        public GameObject FruitsInBasketContainer;
        public GameObjectVariant[] FruitPrefabs;
        /// <summary>
        /// Drives the flight from the tree to a basket slot. The completion callback of the final
        /// tap's flight brings the characters in.
        /// </summary>
        public CurveAndDuration FlyToBasketAnimationCurveAndDuration;

        [Header("Feeding")]
        public float FeedingDistance = 200;

        /// <summary>
        /// Scene references for one character, plus two hidden fields that PrepareMinigame fills at
        /// runtime.
        /// </summary>
        [Serializable]
        public class CharacterConfig
        {
            public Transform Transform;
            public CharacterAnimator CharacterAnimator;
            public CharacterVariations CharacterVariations;
            public Renderer Renderer;
            /// <summary>
            /// The character is placed here during preparation and walks from here to
            /// OnscreenLocalPosition.
            /// </summary>
            public Vector3 OffscreenLocalPosition;
            public CurveAndDuration MoveInCurveAndDuration;
            public RectTransform FeedingTarget;
            [HideInInspector]
            public CharacterSoundConfig CharacterSoundConfig;
            /// <summary>
            /// Captured from the scene's localPosition before the character is moved offscreen.
            /// MoveCharactersIn uses it as the walk target.
            /// </summary>
            [HideInInspector]
            public Vector3 OnscreenLocalPosition;
        }
        [Header("Characters")]
        public CharacterConfig[] Characters;

        /// <summary>
        /// Target of every basket fruit's drag. Because DropAnywhereWithinTarget is set, a drop
        /// anywhere inside this container is accepted.
        /// </summary>
        public RectTransform DraggingContainer;
        public CurveAndDuration FruitScaleDownCurveAndDuration;
        public ParticleSystem ParticleSystem;

        [Header("Finishing")]
        public float WaitBeforeWaving = 1.2f;
        public float WaitBeforeFinishing = 0.5f;
        public string CharacterEatingSound = "pick_fruit_character_eating";

        [Header("Sounds")]
        public string ShakeOnTreeSound;
        public string ShakeInBasketSound;
        public string PickFromTreeSound;
        public string PickFromBasketSound;
        public string DropBackIntoBasketSound;
        public string ParticlesSound;

        /// <summary>
        /// Basket slots in reverse child order, rebuilt in StartMinigame.
        /// fruitPositionsInBasketIndex counts taps, and each tap takes the next slot.
        /// </summary>
        private RectTransform[] fruitPositionsInBasket;
        private int fruitPositionsInBasketIndex;
        private List<RectTransform> fruits;

        private Vector3 alfonsOnscreenLocalPosition;
        private Vector3 millaOnscreenLocalPosition;

        protected override void PrepareMinigame()
        {
            // get the settings and move them off screen
            for (int i = 0; i < Characters.Length; i++)
            {
                var character = Characters[i];
                // Must read the scene position before the next line overwrites it. In the other
                // order, the offscreen position would be saved as the walk target.
                character.OnscreenLocalPosition = character.Transform.localPosition;
                character.Transform.localPosition = character.OffscreenLocalPosition;
                // Each character independently draws one variation, which supplies both its
                // material and its sound config prefab.
                var configuration = character.CharacterVariations.Variations.RandomElement();
                var go = configuration.CharacterSoundConfigPrefab.InstantiateAsChild(character.Transform);
                character.CharacterSoundConfig = go.GetComponent<CharacterSoundConfig>();
                character.Renderer.material = configuration.Material;
            }

            // place the dragging fruits on the tree
            var positions = Tree.RandomChildren(NumberOfFruits, MinDistance);
            fruits = new List<RectTransform>();
            var fruitPrefab = GameObjectForCurrentVariant(FruitPrefabs);
            foreach (var position in positions)
            {
                var go = fruitPrefab.InstantiateAsChild(position);
                var rt = go.GetComponent<RectTransform>();
                fruits.Add(rt);
                // Centers the fruit on its chosen tree child.
                rt.anchoredPosition = Vector2.zero;
                rt.localRotation = Quaternion.AngleAxis(RandomRotation.Random(), Vector3.forward);
                // About half the fruits are mirrored horizontally by a negative X scale.
                if (UnityEngine.Random.value < 0.5f)
                {
                    rt.localScale = new Vector3(-1, 1, 1);
                }
            }
        }

        public override void StartMinigame()
        {
            // Reversed, so the first tap fills the container's last child and later taps work
            // toward the first.
            fruitPositionsInBasket = FruitsInBasketContainer.GetChildren().Select(go => go.GetComponent<RectTransform>()).Reverse().ToArray();
            fruitPositionsInBasketIndex = 0;
            for (int i = 0; i < fruits.Count; i++)
            {
                var fruit = fruits[i];
                var randomShake = fruit.GetComponent<RandomShake>();
                if (randomShake)
                {
                    randomShake.StartShaking();
                    randomShake.Sound = ShakeOnTreeSound;
                }
                // Added at runtime and disabled inside its own handler, so each fruit can be
                // picked only once.
                var pointerDownTrigger = fruit.gameObject.AddComponent<PointerDownTrigger>();
                pointerDownTrigger.onPointerDown.AddListener(delegate
                {
                    pointerDownTrigger.enabled = false;
                    if (randomShake)
                    {
                        randomShake.StopShaking();
                    }
                    PickFromTreeSound.PlaySoundGroup();
                    var particle = fruit.GetComponent<RectTransformParticles>();
                    if (particle)
                    {
                        particle.Play();
                    }
                    var target = fruitPositionsInBasket[fruitPositionsInBasketIndex];
                    fruitPositionsInBasketIndex += 1;
                    // Fixed at tap time for this fruit. It is true for whichever tap fills the
                    // last slot or picks the last fruit placed on the tree, whichever comes first.
                    // With 6 fruits and 8 slots, the 6th tap is the last; with 4 slots, the 4th is.
                    var thisIsTheLast = fruitPositionsInBasketIndex == fruitPositionsInBasket.Length ||
                        fruitPositionsInBasketIndex == fruits.Count;
                    // worldPositionStays keeps the fruit where it is on screen. The animation
                    // below then moves its anchoredPosition to zero, the slot's center.
                    fruit.transform.SetParent(target, true);
                    // Assigning the 2D anchoredPosition sets Z to zero, which clears any depth
                    // left over from reparenting.
                    fruit.anchoredPosition3D = fruit.anchoredPosition;
                    StartCoroutine(fruit.AnimateAnchoredPosition(Vector2.zero, FlyToBasketAnimationCurveAndDuration, delegate
                    {
                        if (thisIsTheLast)
                        {
                            MoveCharactersIn();
                        }
                    }));
                });
            }
        }

        private void MoveCharactersIn()
        {
            // Captured by every walk callback and counted down as each character arrives. The last
            // arrival starts feeding.
            var movingCharacters = Characters.Length;
            for (int i = 0; i < Characters.Length; i++)
            {
                var character = Characters[i];
                // Walking stays on until this character's move completes; it then waves and plays
                // its hello sound.
                character.CharacterAnimator.Walking = true;
                StartCoroutine(character.Transform.AnimateLocalPosition(character.OnscreenLocalPosition, character.MoveInCurveAndDuration, delegate
                {
                    character.CharacterAnimator.Walking = false;
                    character.CharacterAnimator.Wave();
                    character.CharacterSoundConfig.Hello.PlaySoundGroup ();
                    movingCharacters -= 1;
                    if (movingCharacters == 0)
                    {
                        StartFeeding();
                    }
                }));
            }
        }

        private void StartFeeding()
        {
            // Shared counter for all fruit closures; each drop that lands near a character
            // subtracts one.
            var fruitsLeft = fruits.Count;
            for (int i = 0; i < fruits.Count; i++)
            {
                var fruit = fruits[i];
                var randomShake = fruit.GetComponent<RandomShake>();
                if (randomShake)
                {
                    randomShake.StartShaking();
                    randomShake.Sound = ShakeInBasketSound;
                }
                var dragAndDrop = fruit.gameObject.AddComponent<DragAndDropRectTransform>();
                dragAndDrop.Target = DraggingContainer;
                dragAndDrop.DropAnywhereWithinTarget = true;
                // Picks the first character, in array order, whose FeedingTarget is within
                // FeedingDistance, and returns that target as the place position. It returns null
                // when no character is close. The count and the eating reaction run inside this
                // lookup, so each call that finds a character counts as one fruit fed.
                dragAndDrop.GetPlacePosition = delegate (DragAndDropRectTransform _)
                {
                    foreach (var character in Characters)
                    {
                        if (Vector2.Distance(fruit.anchoredPosition, character.FeedingTarget.anchoredPosition) < FeedingDistance)
                        {
                            fruitsLeft -= 1;
                            if (fruitsLeft == 0)
                            {
                                // For the final fruit this runs before the Eat animation and sound
                                // below, all within the same call.
                                FinishedFeeding();
                            }
                            character.CharacterAnimator.Eat();
                            character.CharacterSoundConfig.Satisfied.PlaySoundGroup();
                            return character.FeedingTarget.anchoredPosition;
                        }
                    }
                    return null;
                };
                dragAndDrop.BeginSound = PickFromBasketSound;
                dragAndDrop.BackSound = DropBackIntoBasketSound;
                dragAndDrop.PlacedSound = CharacterEatingSound;

                dragAndDrop.BounceWhenIdle = false;
                dragAndDrop.BounceWhenPressed = false;
                // Starting a drag plays the fruit's particles and stops its shake. OnBack below
                // restarts the shake when the fruit returns to the basket.
                dragAndDrop.OnBegin.AddListener(delegate (DragAndDropRectTransform _)
                {
                    var particle = fruit.GetComponent<RectTransformParticles>();
                    if (particle)
                    {
                        particle.Play();
                    }
                    if (randomShake)
                    {
                        randomShake.StopShaking();
                    }
                });
                dragAndDrop.OnBack.AddListener(delegate (DragAndDropRectTransform _)
                {
                    if (randomShake)
                    {
                        randomShake.StartShaking();
                    }
                });
                dragAndDrop.OnPlaced.AddListener(delegate (DragAndDropRectTransform _)
                {
                    // A placed fruit only shrinks to zero scale; the object itself stays in the
                    // hierarchy.
                    StartCoroutine(fruit.transform.AnimateScale(Vector3.zero, FruitScaleDownCurveAndDuration));
                });
            }
        }

        private void FinishedFeeding()
        {
            success = true;
            // Nested delays: the wave and cheer come after WaitBeforeWaving, and Finish comes
            // after a further WaitBeforeFinishing. With the defaults, Finish runs 1.2 + 0.5 = 1.7
            // after the last feed.
            this.CallAfterDelay(WaitBeforeWaving, delegate
            {
                foreach (var character in Characters)
                {
                    character.CharacterAnimator.Wave();
                    character.CharacterSoundConfig.Wohoo.PlaySoundGroup();
                }
                this.CallAfterDelay(WaitBeforeFinishing, delegate
                {
                    Finish();
                });
            });
        }

    }
}
