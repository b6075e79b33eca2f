/*
 * Copies inspector debug switches onto the game's managers and UI objects in Awake. Each reference
 * is optional and is skipped when unset, so a scene can wire only some managers.
 */
using UnityEngine;

namespace Elnetec
{
    public class DebugMode : MonoBehaviour
    {
        [Header("References")]
        public SegmentManager SegmentManager;
        public HouseLotManager HouseLotManager;
        public ParkLotManager ParkLotManager;
        public CollectibleManager CollectibleManager;
        public VehicleManager VehicleManager;
        public GameObject DebugLabels;
        public GameObject MinigameButton;

        public bool UnlockAllSegments;
        public bool UnlockAllHouses;
        public bool UnlockAllParks;
        public bool BuildAllHouses;
        public bool BuildAllParks;
        public bool ShowDebugLabels;
        public bool ShowMinigameButton;
        public bool AlwaysUnlockable;
        public GameObject ForceVehiclePrefab;
        public Color ForceVehicleColor = Color.white;

        void Awake()
        {
            if (SegmentManager)
            {
                // This flag is assigned whatever its value, so a false switch also clears the
                // manager's flag. The unlock loops below, by contrast, only ever set configs to
                // true.
                SegmentManager.DebugPretendAllSegmentsAreUnlocked = UnlockAllSegments;
            }
            if (HouseLotManager)
            {
                HouseLotManager.DebugPlaceAllContentAtStart = BuildAllHouses;
                if (UnlockAllHouses)
                {
                    // Only HouseConfigs on active objects under the manager are found, because
                    // GetComponentsInChildren skips inactive ones by default. Each found config
                    // has UnlockedByDefault forced to true.
                    HouseConfig[] houseConfigs = HouseLotManager.GetComponentsInChildren<HouseConfig>();
                    foreach (HouseConfig candidateConfig in houseConfigs)
                    {
                        candidateConfig.UnlockedByDefault = true;

                    }
                }
            }
            if (ParkLotManager)
            {
                ParkLotManager.DebugPlaceAllContentAtStart = BuildAllParks;
                if (UnlockAllParks)
                {
                    // Parks follow the same rule as houses: only active ParkConfigs are found and
                    // each is forced to be unlocked by default.
                    ParkConfig[] parkConfigs = ParkLotManager.GetComponentsInChildren<ParkConfig>();
                    foreach (ParkConfig candidateConfig in parkConfigs)
                    {
                        candidateConfig.UnlockedByDefault = true;

                    }
                }
            }
            if (DebugLabels)
            {
                // SetActive follows the switch both ways, so the labels and the minigame button
                // are hidden when their switch is off.
                DebugLabels.SetActive(ShowDebugLabels);
            }
            if (MinigameButton)
            {
                MinigameButton.SetActive(ShowMinigameButton);
            }

            if (VehicleManager)
            {
                // The prefab and the colour are copied together, whether or not a prefab is set.
                VehicleManager.DebugForceVehiclePrefab = ForceVehiclePrefab;
                VehicleManager.DebugForceVehicleColor = ForceVehicleColor;
            }
            if (CollectibleManager)
            {
                CollectibleManager.DebugAlwaysUnlockable = AlwaysUnlockable;
            }
        }
    }
}
