/*
 * Tests DragAndDropRectTransform on its own and inside the berry picking game. Item builds a bare
 * canvas with one 80 by 80 item and counts OnBack calls in backs; the berry tests step the game to
 * feeding through BerryPickingTests.Picks and then drive Pointer and Engine directly to check
 * multi-touch and already placed items.
 */
using Elnetec.Example;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Elnetec.Tests
{
    public class DragAndDropRectTransformTests : GameTest
    {
        /// <summary>
        /// Counts OnBack calls; xUnit makes a new instance for each test, so it starts at zero.
        /// </summary>
        int backs;

        /// <summary>An item in the middle of a bare canvas; with a target, it is placed 300 pixels to its right.</summary>
        DragAndDropRectTransform Item(bool withTarget)
        {
            var canvas = SceneKit.MinigameRoot<RectTransform>("Canvas");
            var item = SceneKit.Ui<DragAndDropRectTransform>("Item", canvas, 0, 0, 80, 80);
            // With a target, the place is 300 to the right of the target's pivot; without one, the
            // null target leaves placement to GetPlacePosition or to a return.
            item.Target = withTarget ? SceneKit.Ui("Target", canvas, 0, 0, SceneKit.Width, SceneKit.Height, false) : null;
            item.FixedPositionInTarget = new Vector2(300, 0);
            item.MinimumDistance = 100;
            item.OnBack.AddListener(_ => backs++);
            // A 0.1 s wait steps the engine so the new objects are set up before any drag.
            Type("wait 0.1");
            return item;
        }

        [Fact]
        public void DropBeyondMinimumDistanceGoesBack()
        {
            var item = Item(true);
            // Dropped at 512,300, the item is more than MinimumDistance 100 from its place, so it
            // returns to anchored position zero and OnBack fires once.
            Type("drag Item 512,300", "wait 1");
            Assert.Equal(1, backs);
            Assert.True(item.anchoredPosition.magnitude < 1);
        }

        [Fact]
        public void NullPlacePositionRefusesTheDrop()
        {
            var item = Item(false);
            // A null place position means the item has nowhere to go, so the drop counts as a
            // return.
            item.GetPlacePosition = _ => null;
            item.OnPlaced.AddListener(_ => Assert.Fail("placed"));
            Type("drag Item 300,300", "wait 1");
            Assert.Equal(1, backs);
        }

        [Fact]
        public void ItemWithoutTargetGoesBackToItsSiblingIndex()
        {
            var item = Item(false);
            item.KeepTrackOfSiblingPosition = true;
            SceneKit.Ui("Other", item.transform.parent, 0, 0, 10, 10, false);
            // Item starts at index 0 and Other is added at 1; moving Item last gives it index 1,
            // which the return must restore.
            item.transform.SetAsLastSibling();
            Type("drag Item 300,300", "wait 1");
            Assert.Equal(1, backs);
            Assert.Equal(1, item.transform.GetSiblingIndex());
        }

        /// <summary>The berry on the top slot of the stalk once feeding has begun.</summary>
        Transform FeedingBerry()
        {
            Play("berrypicking", "wait 2");
            Type(BerryPickingTests.Picks);
            return Host.Find("Berry(Clone)").transform;
        }

        [Fact]
        public void SecondPointerIsIgnoredWhileTheFirstDrags()
        {
            var berry = FeedingBerry();
            Vector2 start = berry.position, alfons = Host.ScreenPoint("AlfonsFeedingTarget");
            // Pointer id defaults to the first finger; the one-frame step lets it take the berry
            // before the second finger arrives.
            Pointer.Down(start);
            Engine.Step(Host.FrameTime);
            // A second finger takes the berry to Alfons and lets go there; the first holds on.
            Pointer.Down(berry.position, 1);
            Pointer.Move(alfons, 1);
            Pointer.Up(alfons, 1);
            Type("wait 0.5");
            // No return yet: the first pointer still holds the berry, so the second pointer's
            // release did nothing.
            Assert.Equal(0, Count("sound: berry_back_to_stalk"));
            Pointer.Up(start);
            Type("wait 1");
            Assert.Equal(0, Count("sound: berry_character_eating"));
            Assert.Equal(1, Count("sound: berry_back_to_stalk"));
            // One pick sound shows the second pointer's press never counted as another pick.
            Assert.Equal(1, Count("sound: berry_pick_stalk"));
        }

        [Fact]
        public void PlacedBerryIgnoresPointers()
        {
            var berry = FeedingBerry();
            Type("drag Berry(Clone) AlfonsFeedingTarget");
            // berry.position is read after the first drag, so this drag starts on the placed berry
            // and must not move it.
            Type($"drag {berry.position.x},{berry.position.y} 800,500", "wait 1");
            Assert.Equal(1, Count("sound: berry_pick_stalk"));
            Assert.Equal(0, Count("sound: berry_back_to_stalk"));
            Assert.True(Vector2.Distance(Host.ScreenPoint("AlfonsFeedingTarget"), berry.position) < 1);
        }
    }
}
