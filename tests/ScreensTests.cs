/*
 * Runs the app's screens outside the minigames (splash, intro, language, IAP test and sound test)
 * plus one fruit-picking variant. It checks their log lines, UI contents, and the stored progress
 * and full-version flag. Some tests set process-wide state first: the UI culture, PlayerPrefs
 * flags or Minigame.StaticVariant. The culture and the static variant are put back in finally
 * blocks so that later tests see the old values.
 */
using System.Globalization;
using System.Linq;
using Elnetec.Example;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Elnetec.Tests
{
    public class ScreensTests : GameTest
    {
        [Fact]
        public void IAPTestLogsInitialisationBuyAndRestoreThenGoesBackToMain()
        {
            // The example input visits IAPTest twice, so the scene, initialisation and price lines
            // each appear twice, while the declined purchase and the finished restore only need to
            // appear.
            PlayExample("IAPTest");
            Assert.Equal(2, Count("scene: IAPTest"));
            Assert.Equal(2, Count("OnInitialized\n"));
            Assert.Equal(2, Count("Price: 1,99 €"));
            Assert.Contains("OnPurchaseFailed: UnityEngine.Purchasing.Product - PaymentDeclined", Lines);
            Assert.Contains("RestoreTransactions done.", Lines);
            // The town scene Main is written on another branch; without it the engine refuses the load by name.
            Assert.Contains(Engine.HasScene("Main") ? "scene: Main" : "error: Scene 'Main' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.", Lines);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void SplashFadesInTheLogoThenIntroOpensTheTownAndOffersTheFullVersion()
        {
            Play("Splash", "wait 1");
            // One second into the splash the logo is partway through its fade, with its alpha
            // between 0.3 and 0.99.
            Assert.InRange(Host.Find("Logo").GetComponent<Image>().color.a, 0.3f, 0.99f);
            Type("wait 0.6");
            // By 1.6 seconds the splash has handed over to Intro, and the first three log lines
            // must be exactly these.
            Assert.Equal(new[] { "scene: Splash", "scene: Intro", "Tracking scene: Intro" }, Lines.Take(3));
            Assert.Contains("[Elnetec.MapManager] Loaded map: Town", Lines);
            // There is no purchase panel yet; it appears two seconds later, showing the price.
            Assert.Null(Host.Find("BigPanel"));
            Type("wait 2");
            Assert.Equal("1,99 €", Host.Find("PriceLabel").GetComponent<Text>().text);
            // Closing the panel and dragging right walks Alfons to an x between 6.5 and 7.5, the
            // same range the town tests expect for this drag.
            Type("tap BigPanelCloseButton", "drag 512,384 666,384", "wait 2");
            Assert.Null(Host.Find("BigPanel"));
            Assert.InRange(Host.Find("Alfons").transform.position.x, 6.5f, 7.5f);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void ResetFlagWipesProgressKeepsThePurchaseAndLoadsIntro()
        {
            GameState.SetInt("score", 3);
            GameState.FullVersionWasUnlocked = true;
            // The reset_game flag must be noticed at the splash: it wipes the score but not the
            // purchase, clears the flag itself and leads straight to Intro.
            PlayerPrefs.SetInt("reset_game", 1);
            Play("Splash", "wait 0.1");
            Assert.Equal(new[] { "scene: Splash", "scene: Intro", "Tracking scene: Intro" }, Lines.Take(3));
            Assert.False(GameState.HasKey("score") || PlayerPrefs.HasKey("reset_game"));
            Assert.True(GameState.FullVersionWasUnlocked);
            // In the full version the town offers nothing.
            Type("wait 3");
            Assert.Null(Host.Find("BigPanel"));

            // The monitor lives on (DontDestroyOnLoad) and checks again when the app is paused or resumed.
            GameState.SetInt("score", 4);
            PlayerPrefs.SetInt("reset_game", 1);
            // Resuming the app with the flag set again triggers a second reset and a second Intro
            // load.
            Engine.ApplicationPause(false);
            Type("wait 0.1");
            Assert.Equal(2, Count("scene: Intro"));
            Assert.False(GameState.HasKey("score"));
            Assert.True(GameState.FullVersionWasUnlocked);
        }

        [Fact]
        public void ReviewBuildRecordsTheFullVersionOnlyWithItsFlag()
        {
            Play("Splash", "wait 0.1");
            Assert.False(GameState.FullVersionWasUnlocked);
            // Before this component exists the full version is not recorded; adding it with
            // UnlockFullVersionAtStart set records it within 0.1 seconds.
            new GameObject("ReviewBuild").AddComponent<ReviewVersion>().UnlockFullVersionAtStart = true;
            Type("wait 0.1");
            Assert.True(GameState.FullVersionWasUnlocked);
        }

        [Fact]
        public void LanguageScreenShowsTheEntriesOfTheSystemLanguage()
        {
            var culture = CultureInfo.CurrentUICulture;
            // The show commands run inside Play, so their log lines are written while the culture
            // is German; the finally puts the culture back even if Play throws.
            try
            {
                CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
                Play("Language", "wait 0.1", "show Title", "show Banner");
            }
            finally
            {
                CultureInfo.CurrentUICulture = culture;
            }
            Assert.Contains("Title: active=True at 512,584 text=\"Willkommen in der Stadt!\"", Lines);
            Assert.Contains("Banner: active=True at 0,0 sprite=banner_de", Lines);
        }

        [Fact]
        public void LanguageCodesMatchIgnoringCaseAndSurroundingSpaces()
        {
            Play("Language", "wait 0.1");
            var title = Host.Find("Title");
            // Codes are trimmed and compared ignoring case, and a region suffix as in fr-FR still
            // selects the French entry.
            title.GetComponent<ChangeTextBasedOnLanguageCode>().SetLanguageCode(" FR ");
            Assert.Equal("Bienvenue en ville !", title.GetComponent<Text>().text);
            title.GetComponent<ChangeTextBasedOnLanguageCode>().SetLanguageCode("fr-FR");
            Assert.Equal("Bienvenue en ville !", title.GetComponent<Text>().text);
            var banner = Host.Find("Banner");
            // A trailing newline is trimmed just like spaces.
            banner.GetComponent<ChangeImageBasedOnLanguageCode>().SetLanguageCode("De\n");
            Assert.Equal("banner_de", banner.GetComponent<Image>().sprite.name);
        }

        [Fact]
        public void SoundTestPlaysAndStopsBothGroups()
        {
            // Music is started and stopped twice, the voice once each.
            PlayExample("SoundTest");
            Assert.Equal(2, Count("sound: soundtest_music"));
            Assert.Equal(2, Count("sound: stop soundtest_music"));
            Assert.Equal(1, Count("sound: soundtest_voice"));
            Assert.Equal(1, Count("sound: stop soundtest_voice"));
            // Frames of 16.7 ms are sampled as 16; the float running average settles just below 16.
            Assert.Equal("15ms", Host.Find("FrameTime").GetComponent<Text>().text);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void FruitPickingTreeArtFollowsTheVariant()
        {
            // The variant is only needed while Play loads the scene; the finally clears it even if
            // Play throws, and the loaded scene keeps the pear art.
            Minigame.StaticVariant = "pear";
            try
            {
                Play("fruitpicking", "wait 0.1");
            }
            finally
            {
                Minigame.StaticVariant = null;
            }
            var crown = (RectTransform)Host.Find("TreeCrown").transform;
            Assert.Equal("pear_crown", crown.GetComponent<Image>().sprite.name);
            // The pear variant also sets the crown's anchored position and the trunk's local
            // position to these values.
            Assert.Equal(new Vector2(-200, 240), crown.anchoredPosition);
            Assert.Equal(new Vector3(-185, -100, 0), Host.Find("TreeTrunk").transform.localPosition);
        }
    }
}
