/*
 * Plays the town scene Main with scripted drags and taps and checks walking, driving, traffic at
 * the crossing, unlocking road segments and the camera. TownTest supplies the lookups these tests
 * share: Get finds the first object of a type, Pos reads a named object's world position, and Cars
 * lists every VehicleAgent in the scene. Playing Main a second time within a test is how the tests
 * check what is kept between starts, such as Alfons's position and the unlocked segments.
 */
using System.Linq;
using Elnetec.Example;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Elnetec.Tests
{
    /// <summary>The town (scene Main): map A open, B and C behind road unlockers, C outside the free version.</summary>
    public abstract class TownTest : GameTest
    {
        protected static T Get<T>() where T : Object => Object.FindObjectOfType<T>();
        protected static Vector3 Pos(string name) => Host.Find(name).transform.position;
        protected static VehicleAgent[] Cars => Object.FindObjectsOfType<VehicleAgent>();
    }

    public class TownTests : TownTest
    {
        [Fact]
        public void WalksWhereDraggedStopsAtTheEdgeAndIsRestoredAtTheNextStart()
        {
            // A drag from the screen centre to the right moves Alfons to an x between 6.5 and 7.5;
            // the same drag again stops him at the edge, between 9.5 and 10.
            Play("Main", "wait 1", "drag 512,384 666,384", "wait 2");
            Assert.InRange(Pos("Alfons").x, 6.5f, 7.5f);
            Type("drag 512,384 666,384", "wait 2");
            var edge = Pos("Alfons");
            Assert.InRange(edge.x, 9.5f, 10f);
            Type("wait 1");
            // Starting Main again must put him back within half a unit of where he stopped.
            Play("Main", "wait 0.5");
            Assert.InRange(Vector3.Distance(edge, Pos("Alfons")), 0f, 0.5f);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void TappedVehicleIsDrivenByDragsUntilHopOff()
        {
            // Tapping the first car gives it to the player; the 2.5-second wait covers the switch
            // into driving.
            Play("Main", "wait 1", "tap Car(Clone)#1", "wait 2.5");
            var walking = Get<WalkingPlayerManager>();
            var car = walking.PlayerControlledVehicleAgent.transform;
            var start = car.position;
            // The drag must move the car 2.5 to 5 units along x and leave it on a road.
            Type("drag 512,300 650,384", "wait 2");
            Assert.InRange(car.position.x - start.x, 2.5f, 5f);
            Assert.True(Get<MapManager>().IsPositionOnRoad(car.position, 0));
            Type("tap HopOffButton", "wait 2");
            // The log must show each mode change passing through Transition, from walking to
            // driving and back.
            Assert.Equal(new[] { "Transition -> Walking", "Walking -> Transition", "Transition -> Driving", "Driving -> Transition", "Transition -> Walking" },
                Lines.Where(l => l.Contains("Switching mode: ")).Select(l => l.Substring(l.IndexOf(": ") + 2)));
            Assert.Null(walking.PlayerControlledVehicleAgent);
            Assert.True(walking.IsPositionAllowedForWalking(Pos("Alfons"), false));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void TrafficDrivesInUnlockedSegmentsAndWaitsForAPedestrianOnTheCrossing()
        {
            Play("Main", "wait 1");
            // Two cars drive in the open segment at the start.
            Assert.Equal(2, Cars.Length);
            // With Alfons dragged onto the crossing it is closed to vehicles, and every car waits
            // at an x between 1.5 and 8.5.
            Type("drag Alfons Crossing", "wait 4");
            var crossing = Get<Crossing>();
            Assert.False(crossing.OpenForVehicles());
            Assert.All(Cars, car => Assert.True(car.IsWaitingAtCrossing));
            Assert.All(Cars, car => Assert.InRange(car.transform.position.x, 1.5f, 8.5f));
            // Moving him off reopens the crossing, and at least one car drives on.
            Type("drag Alfons 512,500", "wait 2");
            Assert.True(crossing.OpenForVehicles());
            Assert.Contains(Cars, car => !car.IsWaitingAtCrossing);
        }

        [Fact]
        public void UnlockedSegmentShowsDecorationsClearsCoveringsOpensAreasAndStartsTraffic()
        {
            Play("Main", "wait 1");
            var walking = Get<WalkingPlayerManager>();
            var inB = new Vector3(15, 0, 9);
            Assert.False(walking.IsPositionAllowedForWalking(inB));
            Assert.Null(Host.Find("Tree#2"));
            // Unlocking B adds a third car, child index 2 of the vehicles container, near x 19.
            Get<SegmentManager>().UnlockSegment("B");
            Type("wait 0.1");
            Assert.Equal(3, Cars.Length);
            Assert.Equal(19, Get<VehicleManager>().VehiclesContainer.transform.GetChild(2).position.x, 0.5f);
            // After 1.5 more seconds B is walkable and Tree#2 stands at x 13, while Tree#3 and B's
            // unlocker are absent. No covering is left inside 10<x<20, 0<z<12, and those beyond x
            // 23 remain.
            Type("wait 1.5");
            Assert.True(walking.IsPositionAllowedForWalking(inB));
            Assert.Equal(13, Pos("Tree#2").x);
            Assert.Null(Host.Find("Tree#3"));
            Assert.Null(Host.Find("RoadUnlockerB"));
            var coverings = walking.CoveringContainer.transform.Cast<Transform>().Select(t => t.position).ToArray();
            Assert.DoesNotContain(coverings, p => p.x > 10 && p.x < 20 && p.z > 0 && p.z < 12);
            Assert.Contains(coverings, p => p.x > 23);
            // After a restart the unlocked list is A then B, and B's tree is there at once.
            Play("Main", "wait 0.5");
            Assert.Equal(new[] { "A", "B" }, Get<SegmentManager>().UnlockedSegments);
            Assert.NotNull(Host.Find("Tree#2"));
        }

        [Fact]
        public void TappedUnlockerPlaysRoadBuildingWhoseSuccessUnlocksItsSegmentOrShowsTheGatePanelOutsideTheVersion()
        {
            // Ten back-and-forth legs between x 600 and 800 on y 444, all added to a single drag
            // of the stirrer.
            var stir = string.Concat(Enumerable.Repeat(" 600,444 800,444", 10));
            // Unlocker B opens road building, and its scripted play unlocks B and closes the
            // minigame. Unlocker C then shows the small gate panel instead, so road building
            // starts only once.
            Play("Main", "wait 1", "tap RoadUnlockerB", "wait 4", "tap Bottle1", "wait 2", "tap Bottle2", "wait 2.5",
                "drag Stirrer" + stir, "wait 3", "drag Truck 60,154", "wait 4", "drag Roller 1000,154", "wait 4");
            Assert.Equal(new[] { "A", "B" }, Get<SegmentManager>().UnlockedSegments);
            Assert.Null(Host.Find("RoadBuilding"));
            Type("drag 512,384 900,384", "wait 4", "tap RoadUnlockerC", "wait 1");
            Assert.NotNull(Host.Find("SmallPanel"));
            Assert.False(Get<SegmentManager>().IsSegmentUnlocked("C"));
            Assert.Equal(1, Count("[Elnetec.MinigameManager] Starting minigame: roadbuilding"));
            AssertFinishedWithSuccess();
        }

        [Fact]
        public void CameraFollowsItsTargetAndComesBackFromTheGate()
        {
            // After walking right the camera centres on Alfons in x and z at size 10; tapping the
            // gate moves it to x 19.5 at size 12, and tapping the small panel background brings
            // back the earlier position and size.
            Play("Main", "wait 1", "drag 512,384 800,384", "wait 3");
            var camera = Camera.main;
            var alfons = Pos("Alfons");
            Assert.Equal(alfons.x, camera.transform.position.x, 0.1f);
            Assert.Equal(alfons.z, camera.transform.position.z, 0.1f);
            Assert.Equal(10, camera.orthographicSize, 0.1f);
            Type("tap LimitedVersionGate", "wait 1.5");
            Assert.Equal(19.5f, camera.transform.position.x, 0.1f);
            Assert.Equal(12, camera.orthographicSize, 0.1f);
            Type("tap SmallPanelBackground", "wait 1.5");
            Assert.Equal(alfons.x, camera.transform.position.x, 0.1f);
            Assert.Equal(10, camera.orthographicSize, 0.1f);
        }
    }
}
