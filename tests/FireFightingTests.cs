using System.Linq;
using UnityEngine;
using Xunit;

namespace Elnetec.Tests
{
    public class FireFightingTests : GameTest
    {
        /// <summary>Sweeps the hose to and fro below the fire at screen x, the stream going up through it.</summary>
        static string Under(int x)
        {
            return string.Concat(Enumerable.Repeat($" {x - 30},150 {x + 30},150", 3));
        }

        static FireFightingFire[] Fires()
        {
            return Object.FindObjectOfType<FireFightingManager>().Fires;
        }

        [Fact]
        public void PlayedThroughFinishesWithSuccess()
        {
            PlayExample("firefighting");
            Assert.Equal(1, Count("sound: fire_fighting_helmet_place_on_head"));
            Assert.All(Fires(), fire => Assert.True(fire.IsDone && !fire.gameObject.activeSelf));
            AssertFinishedWithSuccess();
        }

        [Fact]
        public void WaterBesideTheFiresPutsNothingOut()
        {
            Play("firefighting", "wait 5", "drag Helmet Alfons", "wait 1.5", "drag HoseHead" + Under(560), "wait 3");
            Assert.All(Fires(), fire => Assert.Equal(1f, fire.Percentage));
            Assert.DoesNotContain(Lines, l => l.StartsWith("finished"));
        }
    }
}
