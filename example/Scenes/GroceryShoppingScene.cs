/*
 * Builds the grocery shopping minigame under a root that carries GroceryShoppingManager. A 1024 by
 * 768 Scene rect holds everything placed along the shop's length: the shelves laid out from Items,
 * invisible markers for the scroll stops and bag positions, the clerk, the counter, the shopping
 * bag and the register built by Register. The shopper, the cart with the scanner, the wallet and
 * the close button hang directly off the manager. The register's keys get persistent string
 * listeners through UnityEventTools, which needs the UnityEditor assembly. The final blocks set
 * durations, curves and sound names.
 */
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Elnetec.Example
{
    /// <summary>
    /// The grocery shopping minigame: a scrolling shop (two shelves, the checkout with the shopping bag, the
    /// cash register with keys, drawer and arm, the exit), and on screen the shopper, the cart with the
    /// scanner and the wallet.
    /// </summary>
    public static class GroceryShoppingScene
    {
        /// <summary>
        /// There is one row per shelf. The number of rows sets the number of shelves, and each
        /// row's length sets the items on that shelf.
        /// </summary>
        static readonly string[][] Items = { new[] { "Apple", "Banana", "Milk", "Bread" }, new[] { "Cheese", "Juice", "Carrot", "Eggs" } };

        public static void Build()
        {
            var manager = SceneKit.MinigameRoot<GroceryShoppingManager>("GroceryShopping");
            // The Scene rect is kept both in the local variable and in manager.Scene.
            var scene = manager.Scene = SceneKit.Ui("Scene", manager, 0, 0, 1024, 768, false);

            manager.Shelves = new GameObject[Items.Length];
            for (var s = 0; s < Items.Length; s++)
            {
                // Shelf s is centred at x = 1100s, giving 0 and 1100.
                var shelf = SceneKit.Ui("Shelf", scene, 1100 * s, 100, 700, 360, false);
                SceneKit.Art("Board", shelf, 0, 0, 700, 360);
                for (var i = 0; i < Items[s].Length; i++)
                {
                    // The items are spaced 160 apart, at x -240, -80, 80 and 240.
                    var item = SceneKit.Ui(Items[s][i], shelf, -240 + 160 * i, 40, 80, 80);
                    if (i % 2 == 1)
                    {
                        // Only odd items (the second and fourth) get an angle of 25 - 40s: 25 on
                        // the first shelf and -15 on the second.
                        item.gameObject.AddComponent<GroceryShoppingBagAngle>().Angle = 25 - 40 * s;
                    }
                }
                manager.Shelves[s] = shelf.gameObject;
            }
            // The markers are in Scene coordinates: scanning at 2200, paying at 2600 and finishing
            // at 3700. The counter at 2400 and the clerk at 2600 lie between them.
            manager.ScanningScrollPosition = Marker("ScanningPosition", scene, 2200, 0);
            manager.PayingScrollPosition = Marker("PayingPosition", scene, 2600, 0);
            manager.FinishingScrollPosition = Marker("FinishingPosition", scene, 3700, 0);
            manager.ShoppingBagPayingPosition = Marker("ShoppingBagPayingPosition", scene, 2450, -150);
            manager.ShoppingBagFinishingPosition = Marker("ShoppingBagFinishingPosition", scene, 3950, -150);

            var clerk = SceneKit.Character("Clerk", scene, 2600, 90);
            manager.Clerk = clerk;
            manager.ClerkRenderer = clerk.GetComponent<SpriteRenderer>();
            manager.ClerkVariations = SceneKit.Variations(clerk.gameObject, "clerk_woman", "clerk_man");
            SceneKit.Art("Counter", scene, 2400, -170, 700, 120);
            // The bag starts at x 2300, 150 left of its paying marker at 2450.
            var bag = SceneKit.Ui("ShoppingBag", scene, 2300, -150, 140, 160);
            manager.ShoppingBag = bag.gameObject;
            manager.ShoppingBagContainer = SceneKit.Ui("ShoppingBagContainer", bag, 0, 10, 100, 80, false);
            // Register hangs the drawer, body and arm on this small anchor at (2650, -20).
            Register(manager, SceneKit.Ui("Cashier", scene, 2650, -20, 10, 10, false));

            var shopper = SceneKit.Character("Shopper", manager, -430, -190);
            manager.Shopper = shopper;
            // The shopper's sound names are kept on a component on the shopper itself.
            manager.ShopperSounds = shopper.gameObject.AddComponent<CharacterSoundConfig>();
            manager.ShopperSounds.Hello = "shopper_hello";
            manager.ShopperSounds.Thoughtful = "shopper_thoughtful";
            manager.ShopperSounds.Laughter = "shopper_laughter";
            manager.ShopperSounds.Satisfied = "shopper_satisfied";
            manager.ShopperSounds.Wohoo = "shopper_wohoo";

            // Screen (262, 164); the scanner's parent is the cart, so over the cart means near (0, 0).
            var cart = manager.ShoppingCart = SceneKit.Ui("ShoppingCart", manager, -250, -220, 260, 160);
            manager.ShoppingCartContainer = SceneKit.Ui("ShoppingCartContainer", cart, 0, 20, 180, 70, false);
            // The cart moves 700 to the left, from x -250 to -950.
            manager.ShoppingCartMoveOutOffset = new Vector2(-700, 0);
            manager.ShoppingCartMoveOutCurveAndDuration = SceneKit.Curve(0.8f);
            manager.ScannerOffscreenPosition = new Vector2(230, -450);
            manager.ScannerOnscreenPosition = new Vector2(230, 90);
            // The scanner starts at its offscreen position inside the cart. The onscreen position
            // is 540 higher.
            manager.Scanner = SceneKit.Ui<DragAndDropRectTransform>("Scanner", cart, 230, -450, 80, 80);
            manager.Scanner.HoverWhenIdle = true;
            // The beam hangs 60 below the scanner's centre.
            manager.ScannerBeam = SceneKit.Art("ScannerBeam", manager.Scanner, 0, -60, 20, 60).gameObject;

            // The wallet is built at its onscreen position, and its offscreen position is 350
            // lower.
            manager.WalletOffscreenPosition = new Vector2(300, -600);
            manager.WalletOnscreenPosition = new Vector2(300, -250);
            manager.Wallet = SceneKit.Ui("Wallet", manager, 300, -250, 240, 140);
            manager.MoneyParent = SceneKit.Ui("MoneyParent", manager.Wallet, 0, 0, 240, 140, false);
            SceneKit.Ui("Note", manager.MoneyParent, -50, 0, 110, 55);
            SceneKit.Ui("Coin", manager.MoneyParent, 70, 0, 50, 50);
            manager.WalletMoveInCurveAndDuration = SceneKit.Curve(0.5f);
            manager.WalletMoveOutCurveAndDuration = SceneKit.Curve(0.5f);
            SceneKit.Button("CloseButton", manager, 470, 340, manager.CloseButtonPressed, 60, 60);

            manager.ScrollDuration = 1.5f;
            manager.ScrollCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            manager.BagCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            // The extra height is 0 at both ends and 1 halfway, so the bag arcs up mid-move and
            // ends at its target height.
            manager.BagAdditionalYCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
            manager.ItemRotationCurveAndDuration = SceneKit.Curve(0.3f);
            manager.CashierBoxOpeningCurveAndDuration = SceneKit.Curve(0.4f);
            // Each rotation is a random value between -20 and 20.
            manager.MoneyRotation = new RandomFloat(-20, 20);
            manager.MoneyRotationCurveAndDuration = SceneKit.Curve(0.3f);
            manager.MoneyScaleCurveAndDuration = SceneKit.Curve(0.3f);

            manager.StartingSound = "grocery_start";
            manager.ItemPickupSound = "grocery_item_pickup";
            manager.ItemDragSound = "grocery_item_drag";
            manager.ItemPlacedSound = "grocery_item_placed";
            manager.ItemBackSound = "grocery_item_back";
            manager.NotePickupSound = "grocery_note_pickup";
            manager.NotePlacedSound = "grocery_note_placed";
            manager.NoteBackSound = "grocery_note_back";
            manager.CoinPickupSound = "grocery_coin_pickup";
            manager.CoinPlacedSound = "grocery_coin_placed";
            manager.CoinBackSound = "grocery_coin_back";
            manager.ScannerSound = "grocery_scanner_beep";
            manager.CashierOpeningSound = "grocery_cashier_opening";
            manager.CashierButtonSound = "grocery_cashier_button";
            manager.BuyButtonSound = "grocery_buy";
        }

        /// <summary>
        /// The cash register: its drawer (first, so it hides behind the body until it opens), the body with the
        /// display and ten digit keys, and the arm that buys once the first money is in.
        /// </summary>
        static void Register(GroceryShoppingManager manager, RectTransform cashier)
        {
            // The drawer sits 130 below the anchor, and CashierTarget is its child, so it moves
            // with the drawer.
            manager.CashierBox = SceneKit.Ui("CashierBox", cashier, 0, -130, 240, 70);
            manager.CashierTarget = SceneKit.Ui("CashierTarget", manager.CashierBox, 0, 0, 160, 50, false);
            var body = SceneKit.Ui("RegisterBody", cashier, 0, 0, 260, 160);
            manager.CashierText = SceneKit.Ui("CashierDisplay", body, 50, 50, 120, 40, false).gameObject.AddComponent<Text>();
            for (var digit = 0; digit < 10; digit++)
            {
                // The keys form a 5 by 2 grid: x = -100 + 40(d % 5) gives -100 to 60, and y is 10
                // or -30. For example, digit 7 sits at (-20, -30).
                var key = SceneKit.Ui<Button>("Key" + digit, body, -100 + 40 * (digit % 5), 10 - 40 * (digit / 5), 34, 34);
                // Each key's listener passes its own digit as a string, "0" to "9", to
                // OnCashierButtonClick.
                UnityEventTools.AddStringPersistentListener(key.onClick, manager.OnCashierButtonClick, digit.ToString());
            }
            var arm = SceneKit.Button("CashierArm", cashier, 160, 40, manager.OnBuyButtonClick, 50, 120);
            // The arm starts non-interactable, with its bounce and glow disabled, until something
            // enables them.
            arm.interactable = false;
            manager.CashierArm = arm.gameObject.AddComponent<RandomBounce>();
            manager.CashierArm.enabled = false;
            var glow = SceneKit.Art("ArmGlow", arm, 0, 0, 50, 120).gameObject.AddComponent<ColorPulse>();
            glow.CurveAndDuration = SceneKit.Curve(0.6f);
            glow.enabled = false;
        }

        /// <summary>
        /// Returns a 10 by 10 rect with the flag set to false. It is used only for its position.
        /// </summary>
        static RectTransform Marker(string name, Component parent, float x, float y)
        {
            return SceneKit.Ui(name, parent, x, y, 10, 10, false);
        }
    }
}
