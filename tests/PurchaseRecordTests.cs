/*
 * Exercises the purchase record that IAPValidator keeps in PlayerPrefs under
 * "Purchase-<name>-text" and "-iv", and GameState's reset, which must leave the full-version flag
 * in place.
 */
using UnityEngine;
using Xunit;

namespace Elnetec.Tests
{
    public class PurchaseRecordTests : GameTest
    {
        [Fact]
        public void StoredRecordChecksTrueUntilChangedOrForgotten()
        {
            IAPValidator.StorePurchase("FullVersion");
            Assert.True(IAPValidator.CheckPurchase("FullVersion"));
            Assert.False(IAPValidator.CheckPurchase("Other"));

            var text = PlayerPrefs.GetString("Purchase-FullVersion-text");
            // Changes only the first character of the stored text: A becomes B and anything else
            // becomes A, so the text always differs. For example "Axy" becomes "Bxy" and "Cxy"
            // becomes "Axy".
            PlayerPrefs.SetString("Purchase-FullVersion-text", (text[0] == 'A' ? "B" : "A") + text.Substring(1));
            Assert.False(IAPValidator.CheckPurchase("FullVersion"));

            IAPValidator.StorePurchase("FullVersion");
            // A freshly stored record whose IV entry is then overwritten must fail the check as
            // well.
            PlayerPrefs.SetString("Purchase-FullVersion-iv", System.Convert.ToBase64String(new byte[16]));
            Assert.False(IAPValidator.CheckPurchase("FullVersion"));

            IAPValidator.StorePurchase("FullVersion");
            // A record that is stored and then forgotten no longer checks true.
            IAPValidator.ForgetPurchase("FullVersion");
            Assert.False(IAPValidator.CheckPurchase("FullVersion"));
        }

        [Fact]
        public void ResetWipesProgressButKeepsTheFullVersionRecord()
        {
            GameState.SetInt("score", 3);
            GameState.FullVersionWasUnlocked = true;
            // The reset must clear ordinary keys such as score yet keep FullVersionWasUnlocked
            // set.
            GameState.ResetProgressOfAllPlayers();
            Assert.False(GameState.HasKey("score"));
            Assert.True(GameState.FullVersionWasUnlocked);
        }
    }
}
