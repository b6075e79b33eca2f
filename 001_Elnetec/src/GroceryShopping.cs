/*
 * Runs a grocery-shopping minigame as a chain of states. In Picking, items are dragged from the
 * current shelf into the cart until NumberOfItemsToPick are placed. Scrolling then moves the Scene
 * to the next active shelf or to checkout. In Scanning, holding the scanner near its anchor moves
 * cart items into the bag one at a time. In Paying, money dragged to the cashier counts until
 * NumberPaidRequired or the buy button ends the phase, and Finishing calls Finish after a delay.
 * StartScrolling chooses its destination and the follow-up phase from previousState, so it must be
 * called while currentState still names the phase being left.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Elnetec
{
    /// <summary>
    /// Z angle that a scanned item rotates to while it flies into the bag.
    /// </summary>
    public class GroceryShoppingBagAngle : MonoBehaviour
    {
        public float Angle;
    }
    public class GroceryShoppingManager : Minigame
    {
        private enum State
        {
            Picking,
            Scrolling,
            Scanning,
            Paying,
            Finishing
        }
        /// <summary>
        /// The setter records the state being replaced in previousState, which StartScrolling and
        /// its completion callback read to decide where to go.
        /// </summary>
        private State currentState
        {
            get
            {
                return _currentState;
            }
            set
            {
                previousState = _currentState;
                _currentState = value;
                DebugLog(previousState + " -> " + _currentState);
            }
        }
        
        [Header("Characters")]
        public CharacterAnimator Shopper;
        public CharacterSoundConfig ShopperSounds;

        public CharacterAnimator Clerk;
        public Renderer ClerkRenderer;
        public CharacterVariations ClerkVariations;

        [Header("Picking")]
        public int NumberOfItemsToPick = 3;
        public GameObject[] Shelves;
        public float MinimumDistance = 200;
        public RectTransform ShoppingCart;
        /// <summary>
        /// Added to the cart's current position when the last item is scanned, to slide the cart
        /// away.
        /// </summary>
        public Vector2 ShoppingCartMoveOutOffset;
        public CurveAndDuration ShoppingCartMoveOutCurveAndDuration;
        public RectTransform ShoppingCartContainer;

        [Header("Scrolling")]
        public RectTransform Scene;
        /// <summary>
        /// Also used for the bag's moves, so the bag travels in step with the scene scroll.
        /// </summary>
        public float ScrollDuration;
        public AnimationCurve ScrollCurve;

        [Header("Scanning")]
        public RectTransform ScanningScrollPosition;
        public GameObject ScannerBeam;
        public DragAndDropRectTransform Scanner;
        public Vector2 ScannerOffscreenPosition;
        public Vector2 ScannerOnscreenPosition;
        /// <summary>
        /// Compared with the magnitude of Scanner.anchoredPosition, its distance from its anchor.
        /// At (60, 80) the magnitude is exactly 100, which does not scan.
        /// </summary>
        public float ScannerMaxDistance = 100;
        /// <summary>
        /// Minimum realtime seconds between two scans.
        /// </summary>
        public float ScannerPeriod = 0.5f;
        public GameObject ShoppingBag;
        public RectTransform ShoppingBagContainer;
        public float BagPeriod = 0.1f;
        public float BagDuration = 0.3f;
        /// <summary>
        /// Peak extra height, scaled by BagAdditionalYCurve, that lifts a scanned item into an arc
        /// above its straight path.
        /// </summary>
        public float BagAdditionalY = 100;
        public AnimationCurve BagCurve;
        public AnimationCurve BagAdditionalYCurve;
        public CurveAndDuration ItemRotationCurveAndDuration;
        public Text CashierText;

        [Header("Paying")]
        public RectTransform PayingScrollPosition;
        public RectTransform ShoppingBagPayingPosition;
        public RectTransform Wallet;
        public Vector2 WalletOffscreenPosition;
        public Vector2 WalletOnscreenPosition;
        public CurveAndDuration WalletMoveInCurveAndDuration;
        public CurveAndDuration WalletMoveOutCurveAndDuration;
        public Transform MoneyParent;
        public RectTransform CashierTarget;
        public RandomBounce CashierArm;
        public RectTransform CashierBox;
        public CurveAndDuration CashierBoxOpeningCurveAndDuration;
        public RandomFloat MoneyRotation;
        public CurveAndDuration MoneyRotationCurveAndDuration;
        public CurveAndDuration MoneyScaleCurveAndDuration;
        public float MoneyPlacedScale = 0.7f;
        /// <summary>
        /// Number of placed money objects that triggers OnBuyButtonClick without a button press.
        /// </summary>
        public int NumberPaidRequired = 10;

        [Header("Finishing")]
        public RectTransform FinishingScrollPosition;
        public RectTransform ShoppingBagFinishingPosition;
        public float FinishingDelay = 3;

        [Header("Sounds")]
        public string StartingSound;
        public string ItemPickupSound;
        public string ItemDragSound;
        public string ItemPlacedSound;
        public string ItemBackSound;
        public string NotePickupSound;
        public string NotePlacedSound;
        public string NoteBackSound;
        public string CoinPickupSound;
        public string CoinPlacedSound;
        public string CoinBackSound;
        public string ScannerMovesInSound = "swish_object_fly_in_and_out";
        public string ScannerSound;
        public string ScannerMovesOutSound = "swish_object_fly_in_and_out";
        public string CartMovesOutSound = "swish_object_fly_in_and_out";
        public string WalletMovesInSound = "swish_object_fly_in_and_out";
        public string CashierOpeningSound;
        public string CashierButtonSound;
        public string BuyButtonSound;
        public string WalletMovesOutSound = "swish_object_fly_in_and_out";

        /// <summary>
        /// workflow is:
        /// Picking -> Placed -> Picking -> ... -> Placed -> Scrolling -> Scanning -> Scrolling -> Paying -> Scrolling -> Finishing
        /// </summary>
        private State _currentState;
        private State previousState;

        /// <summary>
        /// Scene position of the cashier box, captured at start. The box is then held at zero until
        /// paying opens it.
        /// </summary>
        private Vector2 cashierBoxOpenPosition;
        private CharacterSoundConfig clerkSounds;
        private int currentShelf;
        /// <summary>
        /// Rebuilt when scanning starts and consumed from the front, one item per scan.
        /// </summary>
        private List<RectTransform> itemsInCart = new List<RectTransform>();
        private int itemsLeft;
        /// <summary>
        /// Handle of the scan loop, so a release or a new press can stop it.
        /// </summary>
        private Coroutine scanningCoroutine;
        private GameObject[] moneyObjects;
        private int numberPaid;

        protected override void PrepareMinigame()
        {
            this.CallNextFrame(() => StartingSound.PlaySoundGroup());
            ScannerBeam.SetActive(false);
            // The running loop is stopped before a new one starts, so only one scan loop runs per
            // press.
            Scanner.OnPressed.AddListener(delegate
            {
                ScannerBeam.SetActive(true);
                this.StopCoroutineIfNotNull(scanningCoroutine);
                scanningCoroutine = StartCoroutine(ScanningCoroutine());
            });
            Scanner.OnReleased.AddListener(delegate
            {
                ScannerBeam.SetActive(false);
                this.StopCoroutineIfNotNull(scanningCoroutine);
            });
            // The scanner rests onscreen only during Scanning; in every other state its idle spot
            // is offscreen.
            Scanner.GetIdlePosition = delegate (DragAndDropRectTransform _)
            {
                return currentState == State.Scanning ? ScannerOnscreenPosition : ScannerOffscreenPosition;
            };
            Scanner.ShouldDrag = delegate (DragAndDropRectTransform _)
            {
                return currentState == State.Scanning;
            };

            Wallet.anchoredPosition = WalletOffscreenPosition;
        }

        public override void StartMinigame()
        {
            // prepare the clerk
            var configuration = ClerkVariations.Variations.RandomElement();
            ClerkRenderer.material = configuration.Material;
            clerkSounds = configuration.CharacterSoundConfigPrefab.InstantiateAsChild(transform).GetComponent<CharacterSoundConfig>();

            // configure the shelf items
            foreach (var shelf in Shelves)
            {
                foreach (Transform child in shelf.transform)
                {
                    var image = child.GetComponent<Image>();
                    // Only children with an Image that receives raycasts become draggable items;
                    // the others are left alone.
                    if (!image || !image.raycastTarget)
                    {
                        continue;
                    }
                    var dragAndDrop = child.gameObject.AddComponent<DragAndDropRectTransform>();
                    dragAndDrop.DebugOutput = DebugOutput;
                    dragAndDrop.KeepTrackOfSiblingPosition = true;
                    dragAndDrop.Target = ShoppingCartContainer;
                    dragAndDrop.RandomPositionInTarget = true;
                    // Items can be dragged only during Picking, so nothing on the shelves moves
                    // while scrolling or at checkout.
                    dragAndDrop.ShouldDrag = delegate (DragAndDropRectTransform _)
                    {
                        return currentState == State.Picking;
                    };
                    dragAndDrop.MinimumDistance = MinimumDistance;

                    dragAndDrop.OnPlaced.AddListener(delegate (DragAndDropRectTransform placedItem)
                    {
                        OnItemPlaced(placedItem);
                        ShopperSounds.Satisfied.PlaySoundGroup();
                    });
                    dragAndDrop.PressedSound = ItemPickupSound;
                    dragAndDrop.BeginSound = ItemDragSound;
                    dragAndDrop.BackSound = ItemBackSound;
                    dragAndDrop.PlacedSound = ItemPlacedSound;
                }
            }

            currentShelf = 0;
            Scene.anchoredPosition = Vector2.zero;

            // Records the open position, then closes the box until StartPaying animates it back.
            cashierBoxOpenPosition = CashierBox.anchoredPosition;
            CashierBox.anchoredPosition = Vector2.zero;

            StartPicking();

            Shopper.Wave();
            ShopperSounds.Hello.PlaySoundGroup();
        }

        private void StartPicking()
        {
            currentState = State.Picking;
            itemsLeft = NumberOfItemsToPick;
        }

        public void OnItemPlaced(DragAndDropRectTransform dragAndDrop)
        {
            // Ignores placements outside Picking. The first time itemsLeft reaches zero, the state
            // changes, so later drops cannot start a second scroll.
            if (currentState != State.Picking)
            {
                return;
            }
            itemsLeft -= 1;
            if (itemsLeft == 0)
            {
                StartScrolling();
            }
        }

        private void StartScrolling()
        {
            // Set first, so previousState holds the state being left.
            currentState = State.Scrolling;

            if (Shopper != null)
            {
                Shopper.Walking = true;
            }

            // Stays 0 if the state being left is none of those checked below, which scrolls the
            // scene back to its origin.
            var scrollX = 0f;
            if (previousState == State.Picking)
            {
                // next shelf
                do
                {
                    currentShelf += 1;
                    // skip shelves which are inactive
                } while (currentShelf < Shelves.Length && !Shelves[currentShelf].activeSelf);
                if (currentShelf < Shelves.Length)
                {
                    scrollX = Shelves[currentShelf].GetComponent<RectTransform>().anchoredPosition.x;
                }
                else
                {
                    scrollX = ScanningScrollPosition.anchoredPosition.x;
                }
            }
            else if (previousState == State.Scanning)
            {
                scrollX = PayingScrollPosition.anchoredPosition.x;
            }
            else if (previousState == State.Paying)
            {
                scrollX = FinishingScrollPosition.anchoredPosition.x;
            }

            // Negated so the scene slides left until the chosen X sits at its origin.
            StartCoroutine(Scene.AnimateAnchoredPosition(new Vector2(-scrollX, 0),
                ScrollDuration,
                ScrollCurve,
                 delegate
                 {
                     if (Shopper != null)
                     {
                         Shopper.Walking = false;
                     }
                     // previousState is read again here and still names the state being left,
                     // because the guarded entry points do not change the state during Scrolling.
                     if (previousState == State.Picking)
                     {
                         if (currentShelf < Shelves.Length)
                         {
                             ShopperSounds.Thoughtful.PlaySoundGroup();
                             StartPicking();
                         }
                         else
                         {
                             ShopperSounds.Laughter.PlaySoundGroup();

                             Clerk.Wave();
                             clerkSounds.Hello.PlaySoundGroup();
                             StartScanning();
                         }
                     }
                     else if (previousState == State.Scanning)
                     {
                         StartPaying();
                     }
                     else if (previousState == State.Paying)
                     {
                         StartFinishing();
                     }
                 }));
        }

        private void StartScanning()
        {
            currentState = State.Scanning;

            // Insert at 0 reverses the child order, so the cart's last child is scanned first.
            itemsInCart = new List<RectTransform>();
            foreach (RectTransform child in ShoppingCartContainer)
            {
                itemsInCart.Insert(0, child.GetComponent<RectTransform>());
            }

            ScannerMovesInSound.PlaySoundGroup();
        }

        private IEnumerator ScanningCoroutine()
        {
            var lastScanTime = 0f;
            while (itemsInCart.Count > 0)
            {
                // wait until scanner is close enough, and delay between scans
                if (Scanner.anchoredPosition.magnitude < ScannerMaxDistance && Time.realtimeSinceStartup - lastScanTime > ScannerPeriod)
                {
                    lastScanTime = Time.realtimeSinceStartup;
                    ScannerSound.PlaySoundGroup();
                    // Shows a random number from 1 to 99, since the integer Range excludes its
                    // upper bound.
                    CashierText.text = UnityEngine.Random.Range(1, 100).ToString();
                    var item = itemsInCart[0];
                    itemsInCart.RemoveAt(0);
                    var dragAndDrop = item.GetComponent<DragAndDropRectTransform>();
                    if (dragAndDrop)
                    {
                        // Removing the drag component keeps bagged items from being dragged again.
                        Destroy(dragAndDrop);
                    }
                    item.SetParent(ShoppingBagContainer, true);

                    var bagAngle = item.GetComponent<GroceryShoppingBagAngle>();
                    if (bagAngle)
                    {
                        StartCoroutine(item.transform.AnimateRotation(bagAngle.Angle, ItemRotationCurveAndDuration, Extensions.RotationAxis.Z));
                    }

                    var startPosition = item.anchoredPosition;
                    var targetPosition = ShoppingBagContainer.rect.RandomVector();
                    // LerpUnclamped lets BagCurve overshoot the target, while the Y term adds the
                    // arc over BagDuration.
                    StartCoroutine(Utils.AnimationCoroutine(t =>
                    {
                        var straightPathPosition = Vector2.LerpUnclamped(startPosition, targetPosition, BagCurve.Evaluate(t));
                        item.anchoredPosition = straightPathPosition + new Vector2(0, BagAdditionalY * BagAdditionalYCurve.Evaluate(t));
                    }, BagDuration));


                    // On the last item, the cart slides out immediately. After BagDuration, once
                    // the item flights end, the scene scrolls to paying and the bag moves with it.
                    if (itemsInCart.Count == 0)
                    {
                        // after scanning wait before scrolling (while all the items are flying down),
                        // scroll, and before we finish scrolling, also move the shopping cart and shopping bag off screen
                        CartMovesOutSound.PlaySoundGroup();
                        StartCoroutine(ShoppingCart.AnimateAnchoredPosition(
                            ShoppingCart.anchoredPosition + ShoppingCartMoveOutOffset, ShoppingCartMoveOutCurveAndDuration));

                        this.CallAfterDelay(BagDuration, delegate
                        {
                            ScannerMovesOutSound.PlaySoundGroup();
                            StartScrolling();

                            var shoppingBagRectTransform = ShoppingBag.GetComponent<RectTransform>();
                            StartCoroutine(shoppingBagRectTransform.AnimateAnchoredPosition(ShoppingBagPayingPosition.anchoredPosition, ScrollDuration, ScrollCurve));
                        });
                    }
                }
                yield return null;
            }
        }

        private void StartPaying()
        {
            currentState = State.Paying;

            // wallet moves in
            WalletMovesInSound.PlaySoundGroup();
            StartCoroutine(Wallet.AnimateAnchoredPosition(WalletOnscreenPosition, WalletMoveInCurveAndDuration));

            // open the cashier
            CashierOpeningSound.PlaySoundGroup();
            StartCoroutine(CashierBox.AnimateAnchoredPosition(cashierBoxOpenPosition, CashierBoxOpeningCurveAndDuration, delegate
            {
                // Once the box is open, it moves to sibling index 1 in its parent's draw order.
                CashierBox.SetSiblingIndex(1);
            }));

            // place all the money objects
            moneyObjects = MoneyParent.gameObject.GetChildren().ToArray();
            foreach (var moneyObject in moneyObjects)
            {
                moneyObject.SetActive(false);
                SetUpNewMoneyObject(moneyObject);
            }
        }

        private void SetUpNewMoneyObject(GameObject originalMoneyObject)
        {
            // Each placed clone spawns a replacement from the same template, so every kind of
            // money stays available.
            var moneyObject = originalMoneyObject.InstantiateSibling();
            moneyObject.SetActive(true);
            var dragAndDrop = moneyObject.AddComponent<DragAndDropRectTransform>();
            dragAndDrop.Target = CashierTarget;
            dragAndDrop.RandomPositionInTarget = true;
            dragAndDrop.OnPlaced.AddListener(delegate
            {
                StartCoroutine(dragAndDrop.transform.AnimateScale(Vector3.one * MoneyPlacedScale, MoneyScaleCurveAndDuration.Duration, MoneyScaleCurveAndDuration.Curve));
                StartCoroutine(dragAndDrop.transform.AnimateRotation(MoneyRotation.Random(), MoneyRotationCurveAndDuration, Extensions.RotationAxis.Z));
                SetUpNewMoneyObject(originalMoneyObject);
                numberPaid += 1;
                // Set on each placement, so one paid item is enough for success.
                success = true;//keep adding to success after every successfull placed
                // The first payment enables and bounces the cashier arm, and activates its drag
                // trigger and color pulse; later payments find these already on.
                var arm = CashierArm.GetComponent<Button>();
                if (!arm.IsInteractable())
                {
                    arm.interactable = true;
                    CashierArm.StartBouncing();
                }
                var trigger = CashierArm.GetComponent<DragTrigger>();
                if (trigger != null && trigger.Activated == false)
                {
                    trigger.Activated = true;
                }
                var colorPulse = CashierArm.GetComponentInChildren<ColorPulse>();
                if (colorPulse != null && colorPulse.enabled == false)
                {
                    colorPulse.enabled = true;
                }
                // With 10 required, the tenth placement calls OnBuyButtonClick. Later calls are
                // ignored by that method's Paying guard.
                if (numberPaid >= NumberPaidRequired)
                {
                    OnBuyButtonClick();
                }
            });
            // Any object whose name contains "Note" gets the note sounds; every other object gets
            // the coin sounds.
            if (moneyObject.name.Contains("Note"))
            {
                dragAndDrop.PressedSound = NotePickupSound;
                dragAndDrop.BackSound = NoteBackSound;
                dragAndDrop.PlacedSound = NotePlacedSound;
            }
            else
            {
                dragAndDrop.PressedSound = CoinPickupSound;
                dragAndDrop.BackSound = CoinBackSound;
                dragAndDrop.PlacedSound = CoinPlacedSound;
            }
        }

        public void OnCashierButtonClick(string number)
        {
            CashierButtonSound.PlaySoundGroup();

            // Appends the pressed digit and keeps only the last three characters: "427" followed
            // by "5" becomes "275".
            var text = CashierText.text;
            text += number;
            var maxLength = 3;
            if (text.Length > maxLength)
            {
                text = text.Substring(text.Length - maxLength, maxLength);
            }
            CashierText.text = text;
        }

        public void OnBuyButtonClick()
        {
            // Ignores calls outside Paying, so the button and the automatic trigger cannot scroll
            // twice.
            if (currentState != State.Paying)
            {
                return;
            }

            BuyButtonSound.PlaySoundGroup();

            // wallet moves out
            WalletMovesOutSound.PlaySoundGroup();
            StartCoroutine(Wallet.AnimateAnchoredPosition(WalletOffscreenPosition, WalletMoveOutCurveAndDuration));

            // shopping bag moves away
            var shoppingBagRectTransform = ShoppingBag.GetComponent<RectTransform>();
            StartCoroutine(shoppingBagRectTransform.AnimateAnchoredPosition(ShoppingBagFinishingPosition.anchoredPosition, ScrollDuration, ScrollCurve));

            // Called while still in Paying, so the scroll heads to FinishingScrollPosition and
            // then StartFinishing runs.
            StartScrolling();
        }

        private void StartFinishing()
        {
            currentState = State.Finishing;

            Shopper.Wave();
            ShopperSounds.Wohoo.PlaySoundGroup();

            // Finish runs after FinishingDelay, giving time for the wave and cheer.
            this.CallAfterDelay(FinishingDelay, delegate
            {
                Finish();
            });
        }
    }
}
