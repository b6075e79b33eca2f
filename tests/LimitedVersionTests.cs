/*
 * Drives the town's limited-version gate with scripted input and direct calls on
 * LimitedVersionManager, then checks log lines, which panels exist and the unlock state. Shown
 * counts a panel as visible while Host.Find returns it, so a closed panel is one that can no
 * longer be found. When the tests set nothing, the store declines the payment with
 * PaymentDeclined. After AnswerPaidForTestsOnly(true) the store reports the payment as paid, and
 * the receipt check becomes the step that fails.
 */
using Elnetec.Example;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Elnetec.Tests
{
    /// <summary>The limited version in the town: gate, panels, buying and restoring through the store stand-in.</summary>
    public class LimitedVersionTests : TownTest
    {
        /// <summary>
        /// Pans the camera with a drag, taps the gate and then the small panel's button, which
        /// leaves the big panel open with the buy button; each wait gives the step before it time
        /// to finish.
        /// </summary>
        static readonly string[] ToTheBigPanel = { "wait 1", "drag 512,384 800,384", "wait 3", "tap LimitedVersionGate", "wait 1.5", "tap SmallPanelButton", "wait 1.5" };
        static bool Shown(string panel) => Host.Find(panel) != null;

        [Fact]
        public void GateOffersTheFullVersionWhoseUnpaidPurchaseFailsAndUnlocksNothing()
        {
            // The camera on the gate: TownTests; the small panel's button hands it back to Alfons.
            Play("Main", ToTheBigPanel);
            Assert.Equal(Pos("Alfons").x, Camera.main.transform.position.x, 0.1f);
            Assert.Equal("1,99 €", Host.Find("PriceLabel").GetComponent<Text>().text);
            // A plain tap leaves the big panel open; the failure is only checked after the
            // 2.5-second hold.
            Type("tap BuyButton", "wait 0.5");
            Assert.True(Shown("BigPanel"));
            Type("hold BuyButton 2.5", "wait 0.1");
            Assert.Contains(Lines, l => l.EndsWith("OnPurchaseFailed: UnityEngine.Purchasing.Product - PaymentDeclined"));
            Assert.True(Shown("PurchaseFailedPanel"));
            Assert.False(Shown("BigPanel") || Shown("PleaseWaitPanel"));
            Type("wait 3");
            // Three seconds later the failure panel is gone and none of the three full-version
            // signals is set.
            Assert.False(Shown("PurchaseFailedPanel") || Get<LimitedVersionManager>().IsFullVersion() || GameState.FullVersionWasUnlocked);
            Assert.True(Shown("LimitedVersionGate") && Shown("LimitedVersionLock"));
            Assert.False(Get<SegmentManager>().IsSegmentUnlocked("C"));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void PaidPurchaseWhoseReceiptTheValidatorRefusesFails()
        {
            Play("Main", ToTheBigPanel);
            // The payment now counts as paid, so the failure below comes from receipt validation
            // rather than from the payment.
            Store.AnswerPaidForTestsOnly(true);
            Type("hold BuyButton 2.5", "wait 1.5");
            Assert.Contains(Lines, l => l.EndsWith("Invalid receipt, not unlocking content. Reason: The stand-in receipt validator accepts no receipt."));
            Assert.True(Shown("PurchaseFailedPanel"));
            // A refused receipt also leaves AnyPurchaseWasSuccessful false, not just the two
            // unlock flags.
            Assert.False(Get<InAppPurchaseController>().AnyPurchaseWasSuccessful || Get<LimitedVersionManager>().IsFullVersion() || GameState.FullVersionWasUnlocked);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void ASecondBuyWhileOneRunsDoesNothing()
        {
            Play("Main", "wait 1");
            var limited = Get<LimitedVersionManager>();
            // Both presses happen before any wait, so the first purchase is still running at the
            // second press; exactly one Buy line and one failure may be logged.
            limited.BuyButtonPressed();
            limited.BuyButtonPressed();
            Type("wait 0.1");
            Assert.Single(Lines, l => l.Contains("Buy: product = "));
            Assert.Single(Lines, l => l.Contains("OnPurchaseFailed"));
        }

        [Fact]
        public void RestoreThatFindsNothingShowsTheNoPreviousPurchasePanel()
        {
            Play("Main", "wait 1");
            // The wait panel is checked directly after the call, before any further command runs;
            // the restore result only arrives after the 0.1-second wait.
            Get<LimitedVersionManager>().RestoreButtonPressed();
            Assert.True(Shown("PleaseWaitPanel"));
            Type("wait 0.1");
            Assert.Contains("[Elnetec.LimitedVersionManager] RestoreTransactions done.", Lines);
            Assert.True(Shown("NoPreviousPurchasePanel"));
            // After a restore that finds nothing, neither the wait panel nor the failure panel
            // remains and nothing is unlocked.
            Assert.False(Shown("PleaseWaitPanel") || Shown("PurchaseFailedPanel") || GameState.FullVersionWasUnlocked);
        }
    }
}
