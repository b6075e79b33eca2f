using System.Linq;
using Xunit;

namespace Elnetec.Tests
{
    public class PlantingTests : GameTest
    {
        static string[] Phase(string prop, string wait)
        {
            return Enumerable.Repeat(new[] { "tap " + prop, "wait " + wait }, 3).SelectMany(c => c).ToArray();
        }

        [Fact]
        public void PlayedThroughFinishesWithSuccess()
        {
            Play("planting", "wait 2");
            Type(Phase("Shovel", "1"));
            Type(Phase("SeedBag", "1"));
            Type(Phase("Shovel", "1"));
            Type(Phase("Cloud", "3"));
            Type("tap Sun", "wait 1", "tap Sun", "wait 7");
            Assert.Equal(3, Count("sound: planting_shovel_dig"));
            Assert.Equal(3, Count("sound: planting_plant_seed"));
            Assert.Equal(3, Count("sound: planting_shovel_fill"));
            Assert.Equal(3, Count("sound: planting_cloud_watering"));
            Assert.Equal(2, Count("sound: planting_sun_shining"));
            Assert.Equal("finished success=True", Lines.Last(l => l.StartsWith("finished") || l.StartsWith("closed")));
        }

        [Fact]
        public void SunTapWhileDiggingChangesNothing()
        {
            Play("planting", "wait 2", "tap Sun", "wait 1", "tap Shovel", "wait 1");
            Assert.Equal(0, Count("sound: planting_sun_shining"));
            Assert.Equal(1, Count("sound: planting_shovel_dig"));
            Assert.DoesNotContain(Lines, l => l.StartsWith("finished"));
        }
    }
}
