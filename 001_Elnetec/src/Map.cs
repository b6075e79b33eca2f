/*
 * Holds only inspector-set references and settings for one map, grouped under the headers below;
 * it has no methods of its own.
 */
using UnityEngine;

namespace Elnetec
{
    /// <summary>
    /// The root of a map. Its containers hold one child per segment, named after the segment.
    /// </summary>
    public class Map : MonoBehaviour
    {
        [Header("Segments")]
        public string[] SegmentsUnlockedAtStart;
        public GameObject AllowedAreaContainer;
        public GameObject RoadTileContainer;
        public GameObject DecorationContainer;
        public GameObject WaypointContainer;

        [Header("Lots")]
        public GameObject HouseLotContainer;
        public GameObject ParkLotContainer;

        [Header("Walking")]
        public Transform AlfonsStartingPosition;
        public GameObject StaticDecorationContainer;
        public GameObject SidewalkFootstepSoundAreaContainer;
        public Biome Biome;

        [Header("Limited Version")]
        public string[] LimitedVersionSegments;
        public GameObject LimitedVersionGateContainer;
        public Collider LimitedVersionAllowedArea;
    }
}
