/*
 * Tests the fire fighting minigame: a recorded run that must put out every fire, water held under
 * the left fire, and water swept beside the fires. Fires reads the manager's array each time so
 * the assertions see current Percentage and done state.
 */
using System.Linq;
using Elnetec.Example;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Elnetec.Tests
{
    public class FireFightingTests : GameTest
    {
        /// <summary>Sweeps the hose to and fro below the fire at screen x, the stream going up through it.</summary>
        static string Under(int x)
        {
            // A leading space lets this be appended to "drag HoseHead"; Under(560) gives " 530,150
            // 590,150" three times, a sweep 60 pixels wide on row 150.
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
        public void WaterOnAFireRaisesTheHitSound()
        {
            // The hose is held still under the left fire while its flames fall.
            Play("firefighting", "wait 5", "drag Helmet Alfons", "wait 1.5");
            // The hose is grabbed by hand, with one frame stepped, so it can be moved and then
            // held without letting go.
            Pointer.Down(Host.ScreenPoint("HoseHead"));
            Engine.Step(Host.FrameTime);
            Pointer.Move(new Vector2(662, 150));
            Type("wait 0.7");
            // Any drop below 1 shows the water reached the first fire.
            Assert.True(Fires()[0].Percentage < 1);
            Assert.True(Host.Find("fire_fighting_fire_hit_with_water").GetComponent<AudioSource>().volume > 0);
        }

        [Fact]
        public void WaterBesideTheFiresPutsNothingOut()
        {
            Play("firefighting", "wait 5", "drag Helmet Alfons", "wait 1.5", "drag HoseHead" + Under(560), "wait 3");
            // A Percentage of exactly 1 means no fire was touched by the sweep.
            Assert.All(Fires(), fire => Assert.Equal(1f, fire.Percentage));
            Assert.DoesNotContain(Lines, l => l.StartsWith("finished"));
        }
    }
}
