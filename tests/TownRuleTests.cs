/*
 * Checks the town's rules directly on their managers rather than through input. It covers where
 * walking is allowed and how the nearest allowed spot is found, how the trial area limits walking,
 * how a crossing counts pedestrians and vehicles, and how game-mode listeners are called. Get
 * finds the first object of a type in the loaded scene.
 */
using UnityEngine;
using Xunit;

namespace Elnetec.Tests
{
    public class TownRuleTests : TownTest
    {
        [Fact]
        public void WalkingNeedsAnUnlockedAllowedAreaOffDisallowedOnesOnTheNavMeshAndTheSpiralFindsTheNearestSuchSpot()
        {
            Play("Main", "wait 0.5");
            var walking = Get<WalkingPlayerManager>();
            // Only (2,0,9) is accepted; each of the other points is refused, (5,0,6) when it is
            // checked with false as the second argument.
            Assert.True(walking.IsPositionAllowedForWalking(new Vector3(2, 0, 9)));
            Assert.False(walking.IsPositionAllowedForWalking(new Vector3(2, 0, 11)));
            Assert.False(walking.IsPositionAllowedForWalking(new Vector3(8, 0, 3)));
            Assert.False(walking.IsPositionAllowedForWalking(new Vector3(15, 0, 9)));
            Assert.False(walking.IsPositionAllowedForWalking(new Vector3(5, 0, 6), false));
            var grass = new Vector3(2, 0, 11);
            // From the grass at (2,0,11) the search must land on an allowed spot between 0.9 and 2
            // units away; from z 30, with 5 as the second argument, it finds nothing and returns
            // null.
            var near = walking.GetAllowedWalkingPositionNearPosition(grass).Value;
            Assert.True(walking.IsPositionAllowedForWalking(near));
            Assert.InRange(Vector3.Distance(grass, near), 0.9f, 2f);
            Assert.Null(walking.GetAllowedWalkingPositionNearPosition(new Vector3(2, 0, 30), 5));
        }

        [Fact]
        public void OutsideTheFullVersionWalkingStaysInsideTheTrialArea()
        {
            Play("Main", "wait 0.5");
            Get<SegmentManager>().UnlockSegment("B");
            Get<SegmentManager>().UnlockSegment("C");
            Assert.True(Get<WalkingPlayerManager>().IsPositionAllowedForWalking(new Vector3(15, 0, 9)));
            Assert.False(Get<WalkingPlayerManager>().IsPositionAllowedForWalking(new Vector3(25, 0, 9)));
            // The flag is set before Main is loaded again, and in that run x 25 becomes walkable.
            GameState.FullVersionWasUnlocked = true;
            Play("Main", "wait 0.5");
            Assert.True(Get<WalkingPlayerManager>().IsPositionAllowedForWalking(new Vector3(25, 0, 9)));
        }

        [Fact]
        public void CrossingIsClosedToVehiclesWhilePedestriansHoldItAndTheOtherWayRound()
        {
            var crossing = new GameObject("Crossing").AddComponent<Crossing>();
            // A pedestrian on the crossing closes it to vehicles; once the pedestrian leaves, a
            // vehicle closes it to pedestrians.
            crossing.EnterPedestrian(crossing.transform);
            Assert.False(crossing.OpenForVehicles());
            Assert.True(crossing.OpenForPedestrians());
            crossing.ExitPedestrian(crossing.transform);
            crossing.EnterVehicle(crossing.transform);
            Assert.True(crossing.OpenForVehicles());
            Assert.False(crossing.OpenForPedestrians());
            crossing.ExitVehicle(crossing.transform);
            // Exiting the vehicle a second time drives the count to -1. This is logged as an
            // error, and pedestrians are still kept out.
            crossing.ExitVehicle(crossing.transform);
            Assert.False(crossing.OpenForPedestrians());
            Assert.Contains(Lines, l => l.StartsWith("error: ") && l.EndsWith("numberOfVehicles = -1"));
        }

        [Fact]
        public void GameModeListenersAreToldOfEachChangeButNotOfTheSameMode()
        {
            Play("Main", "wait 0.5");
            var modes = Get<GameModeManager>();
            var told = 0;
            // The first listener throws; the exception is logged and the second listener is still
            // told.
            modes.RegisterGameModeChangeListener(() => throw new System.InvalidOperationException());
            modes.RegisterGameModeChangeListener(() => told++);
            // Setting the mode the manager already has tells no one.
            modes.CurrentMode = GameMode.Walking;
            Assert.Equal(0, told);
            // The debug setter accepts the mode name with surrounding spaces and records Walking
            // as the previous mode.
            modes.DebugSetCurrentMode(" Driving ");
            Assert.Equal(1, told);
            Assert.Equal(GameMode.Walking, modes.PreviousMode);
            Assert.Contains(Lines, l => l.Contains("Listener callback caused exception"));
        }
    }
}
