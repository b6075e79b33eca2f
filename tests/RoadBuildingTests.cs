/*
 * Checks the road-building minigame, once with its built-in example input and once by tapping the
 * two bottles. The mixer liquid's height is read from the RectTransform of
 * TruckForMixingLiquidMask.
 */
using System.Linq;
using Elnetec.Example;
using UnityEngine;
using Xunit;

namespace Elnetec.Tests
{
    public class RoadBuildingTests : GameTest
    {
        static float LiquidHeight => ((RectTransform)Host.Find("TruckForMixingLiquidMask").transform).rect.height;

        [Fact]
        public void PlayedThroughFinishesWithSuccess()
        {
            PlayExample("roadbuilding");
            Assert.Equal(2, Count("sound: roadbuilding_bottle_emptying"));
            Assert.Equal(3, Count("sound: reward_small"));
            AssertFinishedWithSuccess();
        }

        [Fact]
        public void FirstBottleFillsHalfSecondBottleFullHeight()
        {
            // The second tap on Bottle1 must count for nothing: one emptying sound and a height of
            // 115, half of the 230 reached after Bottle2.
            Play("roadbuilding", "wait 3", "tap Bottle1", "tap Bottle1", "wait 2");
            Assert.Equal(115, LiquidHeight, 3);
            Assert.Equal(1, Count("sound: roadbuilding_bottle_emptying"));
            Type("tap Bottle2", "wait 2");
            Assert.Equal(230, LiquidHeight, 3);
        }
    }
}
