/*
 * Plays the assembly minigame through typed host commands and checks the printed sound lines and
 * part layout: a full recorded run, part sizes taken from sprites, and a part dropped away from
 * its place. Each test feeds commands with Play or Type and tallies exact sound lines with Count.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Elnetec.Tests
{
    public class AssemblyTests : GameTest
    {
        [Fact]
        public void PlayedThroughFinishesWithSuccess()
        {
            // The relative path is resolved from the current working directory, four levels up to
            // the example folder, unlike PlayExample, which searches upward.
            Play("assembly", File.ReadAllLines("../../../../example/plays/assembly.txt"));
            Assert.Equal(3, Count("sound: assembly_placed_generic"));
            Assert.Equal(2, Count("sound: assembly_level_finished"));
            AssertFinishedWithSuccess();
        }

        [Fact]
        public void PartSizesComeFromTheirSprites()
        {
            // The wall's placeholder sprite is 400x280 pixels at 100 per unit; PartScale halves it.
            Play("assembly", "wait 1.5");
            Assert.Equal(new UnityEngine.Vector2(200, 140), ((UnityEngine.RectTransform)Example.Host.Find("Wall").transform).rect.size);
        }

        [Fact]
        public void PartDroppedFarFromItsPlaceGoesBack()
        {
            // 900,700 is far from the wall's place, so the wall must stay unplaced under PartArea;
            // the later drag to 512,404 then finishes the level once.
            Play("assembly", "wait 2", "drag Wall 900,700", "wait 1");
            Assert.Equal(0, Count("sound: assembly_placed_generic"));
            Assert.Equal("PartArea", Example.Host.Find("Wall").transform.parent.name);
            Type("drag Wall 512,404", "wait 1");
            Assert.Equal(1, Count("sound: assembly_level_finished"));
        }
    }
}
