using System.Linq;
using Elnetec.Example;
using UnityEngine;
using Xunit;

namespace Elnetec.Tests
{
    public class GroceryShoppingTests : GameTest
    {
        GroceryShoppingManager Manager => Host.Find("GroceryShopping").GetComponent<GroceryShoppingManager>();

        /// <summary>Three items from each shelf into the cart, then the scanner held (wiggling) over the cart.</summary>
        void PlayToPaying(params string[] first)
        {
            Play("groceryshopping", "wait 2");
            Type(first);
            foreach (var item in new[] { "Apple", "Banana", "Milk", "Cheese", "Juice", "Carrot" })
            {
                Type("drag " + item + " ShoppingCartContainer");
                if (item == "Milk")
                {
                    Type("wait 2");
                }
            }
            Type("wait 2", "drag Scanner ShoppingCart " + string.Join(" ", Enumerable.Repeat("202,164 322,164", 12)), "wait 2.5");
        }

        [Fact]
        public void PlayedThroughFinishesWithSuccess()
        {
            // An item dropped far from the cart goes back to its shelf; the arm does not buy before any money is in.
            PlayToPaying("drag Banana 700,650", "wait 1");
            Type("tap CashierArm", "drag Note(Clone) CashierTarget", "wait 0.5", "drag Coin(Clone) CashierTarget", "wait 0.5",
                "tap CashierArm", "wait 5");
            Assert.Equal(1, Count("sound: grocery_item_back"));
            Assert.Equal(6, Count("sound: grocery_scanner_beep"));
            Assert.Equal(6, Manager.ShoppingBagContainer.childCount);
            Assert.Equal(1, Count("sound: grocery_buy"));
            Assert.Equal(Manager.ShoppingBagFinishingPosition.anchoredPosition, Manager.ShoppingBag.GetComponent<RectTransform>().anchoredPosition);
            AssertFinishedWithSuccess();
        }

        [Fact]
        public void CashierKeysKeepTheLastThreeDigits()
        {
            // The display starts with the last scanned price (one or two digits).
            PlayToPaying();
            Type("tap Key4", "tap Key2", "tap Key7", "tap Key1");
            Assert.Equal("271", Manager.CashierText.text);
            Assert.Equal(4, Count("sound: grocery_cashier_button"));
        }
    }
}
