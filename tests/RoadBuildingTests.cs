using System.Linq;
using Elnetec.Example;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Elnetec.Tests
{
    public class RoadBuildingTests : GameTest
    {
        static float LiquidHeight => ((RectTransform)Host.Find("TruckForMixingLiquidMask").transform).rect.height;

        [Fact]
        public void PlayedThroughFinishesWithSuccess()
        {
            var stir = string.Concat(Enumerable.Repeat(" 600,444 800,444", 10));
            Play("roadbuilding", "wait 3", "tap Bottle1", "wait 2", "tap Bottle2", "wait 2.5", "drag Stirrer" + stir,
                "wait 3", "drag Truck 60,154", "wait 4", "drag Roller 1000,154", "wait 4");
            Assert.Equal(2, Count("sound: roadbuilding_bottle_emptying"));
            Assert.Equal(3, Count("sound: reward_small"));
            Assert.Equal("finished success=True", Lines.Last(l => l.StartsWith("finished") || l.StartsWith("closed")));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void FirstBottleFillsHalfSecondBottleFullHeight()
        {
            Play("roadbuilding", "wait 3", "tap Bottle1", "tap Bottle1", "wait 2");
            Assert.Equal(115, LiquidHeight, 3);
            Assert.Equal(1, Count("sound: roadbuilding_bottle_emptying"));
            Type("tap Bottle2", "wait 2");
            Assert.Equal(230, LiquidHeight, 3);
        }
    }
}
