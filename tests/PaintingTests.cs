/*
 * Plays the painting minigame by tapping colour cells and the place-house button, then checks the
 * part colours, the captured texture and how a malformed palette file fails. Manager fetches
 * PaintingManager from the Painting object. A test can therefore hook OnPaintingFinished or swap
 * ColorsFile after Play and before the waits that follow.
 */
using System;
using System.Linq;
using Elnetec.Example;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Elnetec.Tests
{
    public class PaintingTests : GameTest
    {
        static PaintingManager Manager()
        {
            return Host.Find("Painting").GetComponent<PaintingManager>();
        }

        [Fact]
        public void PaintedHouseIsCapturedAndFinishes()
        {
            Play("painting");
            Texture2D captured = null;
            // The callback keeps the texture handed over at the end, so its size can be checked
            // below.
            Manager().OnPaintingFinished = texture => captured = texture;
            Type("wait 2", "tap ColorCell(Clone)#1", "wait 1", "tap ColorCell(Clone)#2", "wait 1", "tap PlaceHouseButton", "wait 1");
            // Palette line 2 is 69,123,157-168,218,220: the wall takes the primary, the roof the secondary colour.
            Assert.Equal(new Color(69 / 255f, 123 / 255f, 157 / 255f), Host.Find("Wall").GetComponent<PaintablePart>().CurrentColor);
            Assert.Equal(new Color(168 / 255f, 218 / 255f, 220 / 255f), Host.Find("Roof").GetComponent<PaintablePart>().CurrentColor);
            // The window has no PaintablePart component at all.
            Assert.Null(Host.Find("Window").GetComponent<PaintablePart>());
            Assert.Equal((512, 512), (captured.width, captured.height));
            Assert.Equal(2, Count("sound: build_color_apply"));
            AssertFinishedWithSuccess();
        }

        /// <summary>
        /// Each case pairs a second palette line with the exception its parse is expected to raise;
        /// the words in the second case are not numbers, hence FormatException.
        /// </summary>
        [Theory]
        [InlineData("255,0,0", typeof(IndexOutOfRangeException))]   // no dash: no secondary colour
        [InlineData("red-blue", typeof(FormatException))]
        public void PaletteLineThatIsNotTwoColoursFails(string line, Type error)
        {
            Play("painting");
            // The first line is valid and the tested line comes second; its failure must be the
            // engine's last exception, and no colour cell may be created.
            Manager().ColorsFile = new TextAsset("230,57,70-241,250,238\n" + line);
            Type("wait 2");
            Assert.IsType(error, Engine.LastException);
            Assert.Null(Host.Find("ColorCell(Clone)"));
        }
    }
}
