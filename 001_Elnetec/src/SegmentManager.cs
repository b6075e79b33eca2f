/*
 * Holds the current map's unlocked segment names, saves them per map through the map manager as
 * one comma-joined string, and pushes the full array to each listed listener that implements
 * IUnlockedSegmentsChangedListener. On map load it reads the saved string, which falls back to the
 * map's start segments, or takes every allowed-area child name in debug mode. Each later unlock
 * appends one name, saves and broadcasts again.
 */
using System.Linq;
using UnityEngine;

namespace Elnetec
{
    /// <summary>
    /// Keeps which segments of the current map are unlocked (saved per map) and tells the listeners
    /// the full set whenever it changes. A map's segments are the children of its allowed area
    /// container.
    /// </summary>
    public class SegmentManager : DebuggableMonoBehaviour, IMapLoadingListener
    {
        public MapManager MapManager;
        [Header("Unlocked Segments Changed Listeners")]
        public MonoBehaviour[] Listeners;
        public bool DebugPretendAllSegmentsAreUnlocked;

        const string UnlockedSegmentsKey = "UnlockedSegments";
        string[] unlockedSegments = new string[0];

        public string[] UnlockedSegments { get { return unlockedSegments; } }

        public bool IsSegmentUnlocked(string segment)
        {
            return unlockedSegments.Contains(segment);
        }

        public void UnlockSegment(string segment)
        {
            // A duplicate unlock neither saves nor notifies.
            if (IsSegmentUnlocked(segment))
            {
                return;
            }
            unlockedSegments = unlockedSegments.Appending(segment);
            // Saved before the listeners are told; for example, {"a","b"} plus "c" is stored as
            // "a,b,c".
            MapManager.SetString(UnlockedSegmentsKey, string.Join(",", unlockedSegments));
            TellListeners();
        }

        void TellListeners()
        {
            DebugLogEnumerable("Unlocked segments:", unlockedSegments);
            // Entries that don't implement the interface are skipped without notice.
            foreach (var listener in Listeners.OfType<IUnlockedSegmentsChangedListener>())
            {
                listener.OnUnlockedSegmentsChanged(unlockedSegments);
            }
        }

        public void WillUnloadMap(Map map)
        {
            unlockedSegments = new string[0];
        }

        public void DidLoadMap(Map map)
        {
            var saved = MapManager.GetString(UnlockedSegmentsKey, string.Join(",", map.SegmentsUnlockedAtStart));
            // The debug flag ignores the saved string but doesn't overwrite it. RemoveEmptyEntries
            // turns an empty saved string into an empty set rather than one empty name.
            unlockedSegments = DebugPretendAllSegmentsAreUnlocked
                ? map.AllowedAreaContainer.GetChildren().Select(s => s.name).ToArray()
                : saved.Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
            TellListeners();
        }
    }
}
