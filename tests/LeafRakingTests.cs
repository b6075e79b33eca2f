/*
 * Plays the leaf-raking minigame from start to end with scripted input and checks sounds and
 * object counts at each stage. Three full sweeps rake the lawn, then the leaves are tapped to the
 * barrow and then to the compost, with an assertion after each stage.
 */
using System.Linq;
using Elnetec.Example;
using Xunit;

namespace Elnetec.Tests
{
    public class LeafRakingTests : GameTest
    {
        // The rake swept in rows over the whole lawn, leaves and pile alike.
        const string Sweep = "drag Rake 52,359 802,359 802,339 52,339 52,319 802,319 802,299 52,299 52,279 802,279 "
            + "802,259 52,259 52,239 802,239 802,219 52,219 52,199 802,199 802,179 52,179";

        /// <summary>
        /// Builds twelve commands by repeating the pair (tap on the area, wait 0.3) six times and
        /// flattening it, so Taps("X") gives tap X, wait 0.3, tap X, wait 0.3 and so on.
        /// </summary>
        static string[] Taps(string area)
        {
            return Enumerable.Repeat(new[] { "tap " + area, "wait 0.3" }, 6).SelectMany(c => c).ToArray();
        }

        [Fact]
        public void PlayedThroughFinishesWithSuccess()
        {
            // The rake-out sound is expected once in all, not once per sweep.
            Play("leafraking", "wait 2", Sweep, "wait 0.5", Sweep, "wait 0.5", Sweep, "wait 3");
            Assert.Equal(1, Count("sound: leafraking_rake_out"));
            Type(Taps("LeafFlyingTouch"));
            Assert.Equal(6, Host.Find("BarrowTarget").transform.childCount);
            Type("wait 4");
            Type(Taps("CompostTouch"));
            Type("wait 4");
            // Six flights to the barrow and six to the compost make the twelve flying sounds.
            Assert.Equal(12, Count("sound: leafraking_leaf_flying"));
            Assert.Equal(6, Host.Find("CompostTarget").transform.childCount);
            AssertFinishedWithSuccess();
        }
    }
}
