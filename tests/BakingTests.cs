/*
 * Drives the baking minigame with typed commands. One test plays the recorded example and counts
 * its sounds. The other replays the shared ToEating prefix and then drops a pie slice where no
 * character is, checking that the slice returns and nothing ends the game.
 */
using System.Linq;
using Elnetec.Example;
using UnityEngine;
using Xunit;

namespace Elnetec.Tests
{
    public class BakingTests : GameTest
    {
        /// <summary>
        /// Every step up to feeding: the whisk drag swings between x 300 and 700 on one row, and
        /// the knife drag visits FruitContainer four times, one visit per cut sound that the full
        /// run counts.
        /// </summary>
        static readonly string[] ToEating =
        {
            "wait 2", "tap WaterBottle", "wait 2.5", "tap FlourBag", "wait 2",
            "drag Whisk 300,300 700,300 300,300 700,300 300,300 700,300 300,300 700,300 300,300", "wait 1.5",
            "drag Knife FruitContainer Knife FruitContainer Knife FruitContainer Knife FruitContainer Knife", "wait 2",
            "drag Bowl BowlTargetInOven", "wait 6", "tap Bowl", "wait 4",
        };

        [Fact]
        public void PlayedThroughFinishesWithSuccess()
        {
            PlayExample("baking");
            Assert.Equal(4, Count("sound: baking_knife_cuts_fruit"));
            Assert.Equal(1, Count("sound: baking_pie_place_in_oven"));
            Assert.Equal(4, Count("sound: baking_eating_pie"));
            AssertFinishedWithSuccess();
        }

        [Fact]
        public void SliceDroppedFarFromEveryCharacterGoesBack()
        {
            Play("baking", ToEating);
            var slice = Host.Find("PieSlice#1").transform;
            // Taken before the drag, so the return can be measured against it.
            var start = slice.position;
            Type("drag PieSlice#1 512,600", "wait 1");
            Assert.Equal(1, Count("sound: baking_pie_slice_drop_slice"));
            Assert.Equal(0, Count("sound: baking_eating_pie"));
            // Within one unit of the start counts as back, so the return need not land on the
            // exact position.
            Assert.True(Vector3.Distance(start, slice.position) < 1f);
            Assert.True(slice.GetComponent<BakingPieSlice>().FrontImage.activeSelf);
            // A refused drop must not end the minigame.
            Assert.DoesNotContain(Lines, l => l.StartsWith("finished"));
        }
    }
}
