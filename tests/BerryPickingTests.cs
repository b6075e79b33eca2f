/*
 * Tests the berry picking minigame: a recorded run, a bush layout with too little room for every
 * berry, and a berry dropped away from both characters. Picks holds the picking phase so that this
 * class and the drag tests can step to the feeding phase the same way.
 */
using System.Linq;
using Elnetec.Example;
using UnityEngine;
using Xunit;

namespace Elnetec.Tests
{
    public class BerryPickingTests : GameTest
    {
        /// <summary>
        /// Eight rounds of a tap and a one-second wait, flattened by SelectMany, then a closing
        /// two-second wait: 17 commands in all.
        /// </summary>
        public static readonly string[] Picks = Enumerable.Repeat(new[] { "tap Berry(Clone)", "wait 1" }, 8)
            .SelectMany(c => c).Append("wait 2").ToArray();

        [Fact]
        public void PlayedThroughFinishesWithSuccess()
        {
            PlayExample("berrypicking");
            Assert.Equal(8, Count("sound: berry_pick_bush"));
            Assert.Equal(4, Count("sound: alfons_satisfied"));
            Assert.Equal(4, Count("sound: milla_satisfied"));
            AssertFinishedWithSuccess();
        }

        [Fact]
        public void BushesWithRoomForFewerBerriesStillBringTheCharactersIn()
        {
            // Spots 80 and 90 apart, so at most three of each bush's four berries find room.
            BerryPickingScene.Build();
            // Set after Build and before any typed wait steps the engine.
            Object.FindObjectOfType<BerryPickingManager>().MinDistance = 100;
            Type("wait 2");
            Type(Picks);
            // One hello sound shows Alfons came in although fewer than eight berries were there to
            // pick.
            Assert.Equal(1, Count("sound: alfons_hello"));
        }

        [Fact]
        public void BerryDroppedFarFromEveryCharacterGoesBackToTheStalk()
        {
            Play("berrypicking", "wait 2");
            Type(Picks);
            Type("drag Berry(Clone) 500,700", "wait 1");
            var berry = (RectTransform)Host.Find("Berry(Clone)").transform;
            Assert.Equal(1, Count("sound: berry_back_to_stalk"));
            Assert.Equal(0, Count("sound: berry_character_eating"));
            // Back on the stalk means under its Slot with an anchored position below one unit, so
            // at the slot's anchor.
            Assert.Equal("Slot", berry.parent.name);
            Assert.True(berry.anchoredPosition.magnitude < 1);
        }
    }
}
