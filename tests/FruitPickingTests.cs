/*
 * Tests the fruit picking minigame: a recorded run counted by its sounds, and a tree whose layout
 * leaves room for fewer fruits, after which the characters must still arrive.
 */
using System.Linq;
using Elnetec.Example;
using UnityEngine;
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

        [Fact]
        public void TreeWithRoomForFewerFruitsStillBringsTheCharactersIn()
        {
            // Spots 80 and 90 apart, so at most four of the six fruits find room on the tree.
            FruitPickingScene.Build();
            Object.FindObjectOfType<FruitPickingManager>().MinDistance = 100;
            Type("wait 2");
            // Four taps, each followed by half a second, one per fruit that can fit, then a
            // two-second wait for the characters.
            Type(Enumerable.Repeat(new[] { "tap Apple(Clone)", "wait 0.5" }, 4).SelectMany(c => c).Append("wait 2").ToArray());
            Assert.Equal(1, Count("sound: alfons_hello"));
        }
    }
}
