/*
 * Keeps road tiles and road unlockers in step with the set of unlocked segments, and turns a tap
 * on an unlocker into the road building minigame. On map load it collects every unlocker under the
 * road tile container, gives each a reference back to this manager and reapplies the set it holds.
 * The segment manager then pushes each new set through OnUnlockedSegmentsChanged, which switches
 * the tiles of each segment child by that child's name and then shows or hides the unlockers. A
 * won minigame unlocks the segment, and the new set comes back here.
 */
using System.Linq;
using UnityEngine;

namespace Elnetec
{
    /// <summary>
    /// Follows the unlocked segments on the road tiles (children of the map's road tile container,
    /// grouped under one object per segment) and on the road unlockers, and plays the road building
    /// minigame for a tapped unlocker.
    /// </summary>
    public class RoadTileManager : DebuggableMonoBehaviour, IMapLoadingListener, IUnlockedSegmentsChangedListener
    {
        /// <summary>
        /// Passed to the minigame manager to choose which minigame runs when an unlocker is tapped.
        /// </summary>
        public string RoadBuildingMinigameIdentifier = "roadbuilding";
        [Header("Managers")]
        public SegmentManager SegmentManager;
        public MinigameManager MinigameManager;
        public LimitedVersionManager LimitedVersionManager;

        GameObject roadTileContainer;
        RoadUnlocker[] roadUnlockers = new RoadUnlocker[0];
        /// <summary>
        /// Last set received; AdjustRoadUnlockers reads it, and it is emptied on unload.
        /// </summary>
        string[] unlockedSegments = new string[0];

        public void WillUnloadMap(Map map)
        {
            roadTileContainer = null;
            roadUnlockers = new RoadUnlocker[0];
            unlockedSegments = new string[0];
        }

        public void DidLoadMap(Map map)
        {
            roadTileContainer = map.RoadTileContainer;
            // Inactive unlockers are included, since hidden unlockers must reappear if their
            // segment is locked again.
            roadUnlockers = roadTileContainer.GetComponentsInChildren<RoadUnlocker>(true);
            foreach (var roadUnlocker in roadUnlockers)
            {
                roadUnlocker.RoadTileManager = this;
            }
            // Applies the held set to the new map's tiles, so tiles and unlockers start in a known
            // state before the next change arrives.
            OnUnlockedSegmentsChanged(unlockedSegments);
        }

        public void OnUnlockedSegmentsChanged(string[] newUnlockedSegments)
        {
            unlockedSegments = newUnlockedSegments;
            foreach (var segment in roadTileContainer.GetChildren())
            {
                foreach (var tile in segment.GetComponentsInChildren<RoadTile>(true))
                {
                    // Membership is decided by the segment object's name, not by the tile. For
                    // example, with the set {"a"}, every tile under a child named "a" unlocks and
                    // tiles under "b" lock.
                    tile.SetUnlocked(unlockedSegments.Contains(segment.name));
                }
            }
            AdjustRoadUnlockers();
        }

        public Crossing[] GetUnlockedCrossings()
        {
            if (!roadTileContainer)
            {
                return new Crossing[0];
            }
            // Only active tiles are searched here. A tile counts only in UnlockedWithCrossing,
            // which SetUnlocked gives only to unlocked tiles that have crossings.
            return roadTileContainer.GetComponentsInChildren<RoadTile>()
                .Where(t => t.CurrentState == RoadTile.State.UnlockedWithCrossing)
                .SelectMany(t => t.Crossings)
                .ToArray();
        }

        /// <summary>
        /// An unlocker shows while its segment is locked, with the lock while the segment is
        /// outside this version.
        /// </summary>
        public void AdjustRoadUnlockers()
        {
            foreach (var roadUnlocker in roadUnlockers)
            {
                // Shown while its segment is locked, hidden once the segment is in the set.
                roadUnlocker.gameObject.SetActive(!unlockedSegments.Contains(roadUnlocker.SegmentName));
                if (roadUnlocker.LimitedVersionLock)
                {
                    roadUnlocker.LimitedVersionLock.SetActive(!LimitedVersionManager.IsSegmentInThisVersion(roadUnlocker.SegmentName));
                }
            }
        }

        public void RoadUnlockerWasTapped(RoadUnlocker roadUnlocker)
        {
            // A segment outside this version never starts the minigame; the limited version
            // manager handles the tap instead.
            if (!LimitedVersionManager.IsSegmentInThisVersion(roadUnlocker.SegmentName))
            {
                LimitedVersionManager.RoadUnlockerWasTapped(roadUnlocker);
                return;
            }
            DebugLog("Building the road of segment " + roadUnlocker.SegmentName);
            MinigameManager.StartMinigame(RoadBuildingMinigameIdentifier, null, null, success =>
            {
                if (success)
                {
                    // Unlocking goes through the segment manager, which saves the new set and
                    // sends it back to OnUnlockedSegmentsChanged.
                    SegmentManager.UnlockSegment(roadUnlocker.SegmentName);
                }
                // Returns true for both a win and a loss.
                return true;
            });
        }
    }
}
