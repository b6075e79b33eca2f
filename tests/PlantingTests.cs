/*
 * Checks the planting minigame in two ways. Its built-in example input plays it through, with
 * three of each step's sounds and two of the sun's. A tap on the sun during digging is turned away
 * by the host and changes nothing.
 */
using System.Linq;
using Xunit;

namespace Elnetec.Tests
{
    public class PlantingTests : GameTest
    {
        [Fact]
        public void PlayedThroughFinishesWithSuccess()
        {
            PlayExample("planting");
            Assert.Equal(3, Count("sound: planting_shovel_dig"));
            Assert.Equal(3, Count("sound: planting_plant_seed"));
            Assert.Equal(3, Count("sound: planting_shovel_fill"));
            Assert.Equal(3, Count("sound: planting_cloud_watering"));
            Assert.Equal(2, Count("sound: planting_sun_shining"));
            AssertFinishedWithSuccess();
        }

        [Fact]
        public void SunTapWhileDiggingIsOffScreenAndChangesNothing()
        {
            // The sun rests above the screen until its phase; the host refuses a touch there.
            Play("planting", "wait 2", "tap Sun", "wait 1", "tap Shovel", "wait 1");
            Assert.Contains("off screen: Sun", Lines);
            Assert.Equal(0, Count("sound: planting_sun_shining"));
            Assert.Equal(1, Count("sound: planting_shovel_dig"));
            // No line starting with "finished" may appear, since the game is only partway through.
            Assert.DoesNotContain(Lines, l => l.StartsWith("finished"));
        }
    }
}
