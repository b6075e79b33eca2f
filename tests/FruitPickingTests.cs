using System.Linq;
using Xunit;

namespace Elnetec.Tests
{
    public class FruitPickingTests : GameTest
    {
        [Fact]
        public void PlayedThroughFinishesWithSuccess()
        {
            PlayExample("fruitpicking");
            Assert.Equal(6, Count("sound: fruit_pick_tree"));
            Assert.Equal(3, Count("sound: alfons_satisfied"));
            Assert.Equal(3, Count("sound: milla_satisfied"));
            AssertFinishedWithSuccess();
        }
    }
}
