using System.Linq;
using UnityEngine.StandIn;
using Xunit;

namespace Elnetec.Tests
{
    public class FruitPickingTests : GameTest
    {
        [Fact]
        public void PlayedThroughFinishesWithSuccess()
        {
            Play("fruitpicking", "wait 2");
            for (var i = 0; i < 6; i++)
            {
                Type("tap Apple(Clone)", "wait 0.5");
            }
            Type("wait 2");
            for (var i = 0; i < 3; i++)
            {
                Type("drag Apple(Clone) AlfonsFeedingTarget", "wait 0.5", "drag Apple(Clone) MillaFeedingTarget", "wait 0.5");
            }
            Type("wait 3");
            Assert.Equal(6, Count("sound: fruit_pick_tree"));
            Assert.Equal(3, Count("sound: alfons_satisfied"));
            Assert.Equal(3, Count("sound: milla_satisfied"));
            Assert.Equal("finished success=True", Lines.Last(l => l.StartsWith("finished") || l.StartsWith("closed")));
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }
}
