/*
 * Tests houses, residents and debug switches in the town scene through the TownTest helpers Pos,
 * Get and Cars. Saved writes the GameState keys an earlier start would have left, before Play
 * loads the town, so each test starts from a chosen saved state; Key builds the same key names the
 * assertions read back. The tests cover building a house through the assembly and painting
 * minigames and reloading it, residents walking between two houses, the debug scene, a saved
 * config that no longer exists, picture downscaling on low memory, and a lone house.
 */
using System;
using System.IO;
using System.Linq;
using Elnetec.Example;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.StandIn;
using Xunit;

namespace Elnetec.Tests
{
    /// <summary>Houses, residents and debug switches in the town (Main): house lots LotA1 (north), LotA2 (south), LotB1.</summary>
    public class HouseTests : TownTest
    {
        static Lot Lot(string name) => Host.Find(name).GetComponent<Lot>();
        /// <summary>
        /// For example, Key("LotA2", "Config") gives "Map-Town-HouseLot-LotA2-Config".
        /// </summary>
        static string Key(string lot, string part) => "Map-Town-HouseLot-" + lot + "-" + part;

        /// <summary>What an earlier start saved for a lot: its config and, if sized, a picture.</summary>
        static void Saved(string lot, string config, int size = 0)
        {
            GameState.SetString(Key(lot, "Config"), config);
            // TextureSaved is true only when a size is given, so Saved("LotA1", "HouseBlue")
            // records a config without a picture.
            GameState.SetBool(Key(lot, "TextureSaved"), size > 0);
            if (size > 0)
            {
                GameState.SetTexture(Key(lot, "Texture"), new Texture2D(size, size));
            }
        }

        [Fact]
        public void ChosenHouseIsAssembledPaintedAndStandsOnTheLotWithDecorationsAndResidentsAlsoAtTheNextStart()
        {
            // Tapping the lot and then HouseBlue starts the minigames whose recorded plays follow,
            // assembly first and painting second.
            Play("Main", "wait 1", "tap LotA2", "wait 0.5", "tap HouseBlue");
            Type(File.ReadAllLines("../../../../example/plays/assembly.txt"));
            Type(File.ReadAllLines("../../../../example/plays/painting.txt"));
            Type("wait 3");
            // Two finished lines, one for each minigame.
            Assert.Equal(2, Count("finished success=True"));
            // Alfons stands on the strip in front of the house and walks from there to the path west of it.
            Assert.InRange(Pos("Alfons").z, 0f, 0.4f);
            Type("drag 512,384 454,384", "wait 2");
            Assert.InRange(Pos("Alfons").x, 0f, 1f);
            var lot = Lot("LotA2");
            Assert.Equal("HouseBlue", lot.PlacedContent.Config.Identifier);
            // The placed house shows the 512-pixel-wide picture the painting left.
            Assert.Equal(512, lot.PlacedContent.LotContentImage.sprite.texture.width);
            Assert.Equal(2, lot.LotContentContainer.GetComponentsInChildren<AdjustYBasedOnZ>().Length);
            Assert.Contains(Get<WalkingNPCManager>().WalkingNPCs, npc => npc.Home == lot);
            Assert.Equal("HouseBlue", GameState.GetString(Key("LotA2", "Config"), ""));
            Assert.True(GameState.GetBool(Key("LotA2", "TextureSaved"), false));
            Assert.Equal(512, GameState.GetTexture(Key("LotA2", "Texture")).width);
            // Playing Main again without resetting checks that the saved config and picture bring
            // the house back while LotA1 stays empty.
            Play("Main", "wait 0.5");
            Assert.Equal("HouseBlue", Lot("LotA2").PlacedContent.Config.Identifier);
            Assert.Equal(512, Lot("LotA2").PlacedContent.LotContentImage.sprite.texture.width);
            Assert.Null(Lot("LotA1").PlacedContent);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void ResidentsWalkBetweenTwoHousesAndWaitAtACrossingHeldByAVehicle()
        {
            Saved("LotA1", "HouseBlue");
            Saved("LotA2", "HouseBlue");
            Play("Main", "wait 1");
            var crossing = Get<Crossing>();
            var waited = false;
            // At most 300 steps of 0.1 s, 30 seconds, waiting for the crossing to be closed while
            // some enabled resident agent has speed 0.
            for (var i = 0; i < 300 && !waited; i++)
            {
                Type("wait 0.1");
                waited = !crossing.OpenForPedestrians() && Get<WalkingNPCManager>().WalkingNPCs.Any(npc =>
                    npc.GetComponent<NavMeshAgent>().enabled && npc.GetComponent<NavMeshAgent>().speed == 0);
            }
            Assert.True(waited);
            // Twenty more seconds let a resident cross and reach the other house.
            Type("wait 20");
            Assert.Contains(Lines, l => l.StartsWith("[Elnetec.Crossing] Pedestrian entered: Resident(Clone)"));
            Assert.Contains("sound: resident_enter_house", Lines);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void EachDebugSwitchReachesItsManager()
        {
            Play("MainDebug", "wait 2");
            // The debug switches must unlock exactly segments A, B and C in that order.
            Assert.Equal(new[] { "A", "B", "C" }, Get<SegmentManager>().UnlockedSegments);
            Assert.All(new[] { "LotA1", "LotA2", "LotB1", "ParkLotA" }, name => Assert.NotNull(Lot(name).PlacedContent));
            // Four vehicles, each a bus clone.
            Assert.Equal(4, Cars.Length);
            Assert.All(Cars, car => Assert.Equal("Bus(Clone)", car.name));
            Assert.NotNull(Host.Find("MinigameButton"));
            Type("tap CollectibleButton", "wait 0.5", "tap Collectible(Clone)", "wait 0.5");
            Assert.Equal(1, Count("sound: collectible_collected"));
            Assert.All(Get<HouseLotManager>().GetComponentsInChildren<HouseConfig>(), c => Assert.True(c.UnlockedByDefault));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void SavedLotWhoseConfigNoLongerExistsStaysEmpty()
        {
            // Castle names a config the town does not have, with a 64-pixel picture saved for it.
            Saved("LotA1", "Castle", 64);
            Play("Main", "wait 0.5");
            Assert.Null(Lot("LotA1").PlacedContent);
            // The empty lot still shows its LotSprite.
            Assert.NotNull(Host.Find("LotSprite"));
        }

        [Fact]
        public void SavedPictureIsScaledDownAndSavedBackOnALowMemoryDevice()
        {
            Saved("LotA1", "HouseBlue", 512);
            Environment.SetEnvironmentVariable("ELNETEC_MEMORY_MB", "256");
            try
            {
                Play("Main", "wait 0.5");
            }
            finally
            {
                Environment.SetEnvironmentVariable("ELNETEC_MEMORY_MB", null);
            }
            // On 256 MB the 512-pixel picture is halved to 256 for display, and the smaller one is
            // written back to GameState.
            Assert.Equal(256, Lot("LotA1").PlacedContent.LotContentImage.sprite.texture.width);
            Assert.Equal(256, GameState.GetTexture(Key("LotA1", "Texture")).width);
        }

        [Fact]
        public void ResidentOfTheOnlyHouseHasNowhereToGo()
        {
            Saved("LotA1", "HouseBlue");
            Play("Main", "wait 8");
            // With only LotA1 built, asking from LotA1 gives null, while asking from LotA2 gives
            // LotA1.
            Assert.Null(Get<WalkingNPCManager>().GetRandomHouseLot(Lot("LotA1")));
            Assert.Equal(Lot("LotA1"), Get<WalkingNPCManager>().GetRandomHouseLot(Lot("LotA2")));
            // With nowhere to go, the resident never leaves the house in eight seconds.
            Assert.DoesNotContain("sound: resident_exit_house", Lines);
        }
    }
}
