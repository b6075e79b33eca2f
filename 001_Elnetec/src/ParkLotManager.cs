/*
 * Parks are drawn from the configs under ParkType and offered only on lots that allow that type. A
 * pick is placed as new content, so it comes after the delay and is saved. The save stores the
 * config's identifier in the map store under a key built from the lot's unique identifier, and
 * loading looks that identifier up again.
 */
using System.Linq;
using UnityEngine;

namespace Elnetec
{
    /// <summary>
    /// The lots for parks: a chosen park is placed at once, and only its config is saved.
    /// </summary>
    public class ParkLotManager : LotManager
    {
        [Header("Park Lot Manager")]
        public LotContentType ParkType;

        protected override GameObject GetLotContainerFromMap(Map map)
        {
            return map.ParkLotContainer;
        }

        protected override void OnLotContentConfigSelected(Lot lot, LotContentConfig config)
        {
            PlaceLotContent(lot, config, config.PreviewImage, true);
        }

        protected override LotContentConfig[] GetSelectableConfigs()
        {
            return GetConfigsForType(ParkType);
        }

        protected override bool ShouldShowSelectionUIForLot(Lot lot)
        {
            return lot.AllowedTypes.Contains(ParkType.Name);
        }

        static string ConfigKey(Lot lot)
        {
            return "ParkLot-" + lot.gameObject.GetUniqueIdentifier() + "-Config";
        }

        protected override void SaveLotContent(Lot lot, Sprite sprite)
        {
            // The sprite is not stored; the preview image is used again on load.
            MapManager.SetString(ConfigKey(lot), lot.PlacedContent == null ? string.Empty : lot.PlacedContent.Config.Identifier);
        }

        protected override bool LoadLotContent(Lot lot)
        {
            // An unknown identifier finds no config, so the lot stays empty.
            var config = GetConfigByIdentifier(MapManager.GetString(ConfigKey(lot), string.Empty));
            if (!config)
            {
                return false;
            }
            PlaceLotContent(lot, config, config.PreviewImage, false);
            return true;
        }
    }
}
