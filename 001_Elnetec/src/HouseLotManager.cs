/*
 * Specializes LotManager for house lots: picking a house config runs an assembly minigame and then
 * a painting minigame, and the painted texture becomes the sprite placed on the lot. Saved lots
 * are kept in MapManager under keys built from "HouseLot-" plus the lot's unique identifier. Those
 * keys hold the config identifier, a flag for whether a texture was saved, and the texture itself.
 * On low-memory devices textures are downscaled when turned into sprites, and a loaded texture
 * that had to be downscaled is saved back. Placing content also spawns walking NPCs for
 * residential houses, handles the lot's entry animator and adds two random decorations.
 */
using UnityEngine;
using System.Linq;
using System;

namespace Elnetec
{
    /// <summary>
    /// Controls the gameplay and game world for the lots with houses/businesses.
    /// </summary>
    public class HouseLotManager : LotManager
    {
        #region Inspector Properties

        [Header("House Lot Manager")]
        public float HouseImagePixelsPerUnit = 32;
        public string AssemblyMinigameIdentifier = "Assembly";
        public string PaintingMinigameIdentifier = "Painting";
        public WalkingNPCManager WalkingNPCManager;
        public LotContentType ResidentialType;
        public GameObject[] LotContentDecorationPrefabs;
        public float LotContentDecorationXOffset = 0.5f;
        public float[] LotContentDecorationZCoordinates;

        public int LowMemThreshold = 512;
        public int LowMemMaxTextureSize = 256;
        public int OriginalTextureSize = 512;
        [Header("Low Mem Scaling")]
        public bool DebugForceLowMem;

        #endregion

        #region LotManager Overrides

        protected override GameObject GetLotContainerFromMap(Map map)
        {
            return map.HouseLotContainer;
        }

        #endregion

        #region LotManagerMethods

        private Sprite CreateHouseSpriteFromTexture(Texture2D texture, Action callbackIfScaled = null)
        {

            var didScale = false;
            // systemMemorySize is in megabytes. A value of 0 is treated as unknown and never
            // triggers scaling, while DebugForceLowMem always forces the low-memory path.
            if (DebugForceLowMem || SystemInfo.systemMemorySize > 0 && SystemInfo.systemMemorySize <= LowMemThreshold)
            {
                // Only textures wider than the limit are scaled, and they become square
                // LowMemMaxTextureSize textures in place.
                if (texture.width > LowMemMaxTextureSize)
                {
                    if (DebugForceLowMem || DebugOutput)
                    {
                        Debug.Log("Scaling texture from " + texture.width + " to: " + LowMemMaxTextureSize + ", Device Memory: " + SystemInfo.systemMemorySize);
                    }
                    TextureScale.Bilinear(texture, LowMemMaxTextureSize, LowMemMaxTextureSize);
                    if (DebugForceLowMem || DebugOutput)
                    {
                        Debug.Log("New texture size: " + texture.width);
                    }
                    didScale = true;
                }
            }

            // Our house sprites have the origin at the bottom center, instead of center center.
            var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0), HouseImagePixelsPerUnit * (1f * texture.width / OriginalTextureSize));
            // Pixels per unit are scaled by width over OriginalTextureSize so a house keeps its
            // world size after scaling. A 256-pixel texture with OriginalTextureSize 512 and
            // HouseImagePixelsPerUnit 32 gets 16, spanning the same 16 units as the full image.
            // The callback runs synchronously, and only when a resize happened.
            if (didScale && callbackIfScaled != null)
            {
                callbackIfScaled();
            }

            return sprite;
        }

        #endregion

        #region Private Methods

        private void StartPainting(Lot lot, HouseConfig houseConfig)
        {
            // The painting finish handler is attached in the setup callback, once the minigame
            // instance exists; the finished texture is placed as new content.
            MinigameManager.StartMinigame(PaintingMinigameIdentifier, () => false, (minigame) =>
            {
                var paintingManager = (PaintingManager)minigame;
                paintingManager.AssembledObjectPrefab = houseConfig.AssembledObjectPrefab;
                paintingManager.OnPaintingFinished = (texture) =>
                {
                    PlaceLotContent(lot, houseConfig, CreateHouseSpriteFromTexture(texture), true);
                    // The count refresh waits one second longer than DelayBeforePlacingLotContent.
                    this.CallAfterDelay(DelayBeforePlacingLotContent + 1f, TrackNumbers);
                };
            });
        }

        #endregion

        #region LotManager Overrides

        protected override void OnLotContentConfigSelected(Lot lot, LotContentConfig config)
        {
            // A missing lot or config, or a config that is not a HouseConfig, is ignored.
            if (!lot || !config) return;

            var houseConfig = config as HouseConfig;
            if (!houseConfig) return;
            if (DebugSkipBuildingMinigame)
            {
                // The debug shortcut skips both minigames and places the config's preview image
                // directly.
                PlaceLotContent(lot, houseConfig, houseConfig.PreviewImage, true);
                return;
            }
            DebugLog(houseConfig.name + " was selected.", houseConfig);

            // When building a house while the player was walking, the player will walk to that position and stop walking.
            var targetPosition = lot.transform.position + new Vector3(0, 0, -1);
            // The mode is captured now, before the minigame starts, so the completion callback
            // knows whether to reposition the walking player.
            var wasWalking = GameModeManager.CurrentMode == GameMode.Walking;
            // The walk lasts exactly as long as the fade into the minigame.
            if (wasWalking)
            {
                // Walk to the position
                WalkingPlayerManager.StartWalkingThenStop(targetPosition, MinigameManager.FadeOutToMinigameCurveAndDuration.Duration);
            }

            // For all new buildings, start assembly.
            MinigameManager.StartMinigame(AssemblyMinigameIdentifier, null, (minigame) =>
            {
                // The setup callback casts to AssemblyManager, so the minigame registered under
                // AssemblyMinigameIdentifier must be one.
                var assemblyManager = (AssemblyManager)minigame;

                // Actually assemble the house of what was chosen
                // Set the prefab with what will be colored.
                assemblyManager.AssembledObjectPrefab = houseConfig.AssembledObjectPrefab;
            }, (success) =>
            {
                if (success)
                {
                    if (wasWalking)
                    {
                        // After a successful assembly, the walking player is warped to an allowed
                        // spot within 10 units of the point in front of the lot. If none is found,
                        // the player stays put.
                        var desiredPosition = WalkingPlayerManager.GetAllowedWalkingPositionNearPosition(targetPosition, 10f, false);
                        if (desiredPosition.HasValue)
                        {
                            WalkingPlayerManager.WalkingPlayerAgent.Warp(desiredPosition.Value);
                        }
                    }

                    // Start the paint scene.
                    StartPainting(lot, houseConfig);

                    // Don't let the pid button be shown.
                    return false;
                }

                // An unsuccessful assembly returns true, and no painting starts.
                return true;
            }, null, 3);
        }

        protected override LotContentConfig[] GetSelectableConfigs()
        {
            return GetConfigsForType(ResidentialType);
        }

        protected override void LotContentWasPlaced(Lot lot, bool isNew)
        {
            // Spawn new walking NPCs
            if (lot.PlacedContent.Config.Type == ResidentialType)
            {
                // NPCs are spawned only for residential content.
                WalkingNPCManager.CreateNewWalkingNPCs(lot);
            }

            // Remove the temporary animator that was just hiding this house's stairs
            var animator = lot.GetComponentInChildren<Animator>(true);
            // The search includes inactive objects. Only the Animator component is destroyed, not
            // its GameObject. New houses get it enabled for 5 seconds to play the entry animation,
            // while loaded ones lose it at once.
            if (animator)
            {
                // If this is a new house being built, run the enter animation. Otherwise, just skip.
                if (isNew)
                {
                    animator.enabled = true;
                    Destroy(animator, 5f);
                }
                else
                {
                    Destroy(animator);
                }
            }

            // Place decorations on the lot.
            var lotSize = lot.PlacedContent.Config.Width;
            // Two decorations sit just inside the lot's left and right edges, each at a random z;
            // width 4 with offset 0.5 gives x = -1.5 and 1.5.
            var decorationPositions = new[] {
                new Vector3(-lotSize / 2f + LotContentDecorationXOffset, 0, LotContentDecorationZCoordinates.RandomElement()),
                new Vector3(lotSize / 2f - LotContentDecorationXOffset, 0, LotContentDecorationZCoordinates.RandomElement())
            };
            foreach (var position in decorationPositions)
            {
                var prefab = LotContentDecorationPrefabs.RandomElement();
                var decoration = prefab.InstantiateAsChild(lot.LotContentContainer);
                decoration.transform.localPosition = position;
                // Each decoration prefab needs an AdjustYBasedOnZ in its children, and Adjust runs
                // only after the local position is set.
                decoration.GetComponentInChildren<AdjustYBasedOnZ>().Adjust();
            }
        }

        protected override void SaveLotContent(Lot lot, Sprite sprite)
        {
            var lotIdentifier = "HouseLot-" + lot.gameObject.GetUniqueIdentifier();
            // An empty config string marks a lot with no content, which LoadLotContent reads as
            // nothing to load.
            MapManager.SetString(lotIdentifier + "-Config", lot.PlacedContent == null ? string.Empty : lot.PlacedContent.Config.Identifier);
            // Textures of atlas-packed sprites are not written; the flag records false, and
            // loading then falls back to the config's preview image.
            var textureIsSaved = sprite && !sprite.packed;
            MapManager.SetBool(lotIdentifier + "-TextureSaved", textureIsSaved);
            if (textureIsSaved)
            {
                MapManager.SetTexture(lotIdentifier + "-Texture", sprite.texture);
            }
            DebugLog("Saved lot: " + lotIdentifier, lot);
        }

        protected override bool LoadLotContent(Lot lot)
        {
            // Create key strings.
            var lotIdentifier = "HouseLot-" + lot.gameObject.GetUniqueIdentifier();
            var configIdentifier = MapManager.GetString(lotIdentifier + "-Config", string.Empty);
            if (configIdentifier == string.Empty)
            {
                // False means no content was loaded, both for lots never saved and for identifiers
                // that no current config matches.
                return false;
            }
            var config = GetConfigByIdentifier(configIdentifier);
            if (!config)
            {
                return false;
            }

            // Load texture if possible.
            var loadedSprite = config.PreviewImage;
            var needsToBeSavedBack = false;
            var textureIsSaved = MapManager.GetBool(lotIdentifier + "-TextureSaved", false);
            if (textureIsSaved)
            {
                var loadedTexture = MapManager.GetTexture(lotIdentifier + "-Texture");
                if (loadedTexture)
                {
                    // The callback runs synchronously inside CreateHouseSpriteFromTexture, so
                    // needsToBeSavedBack is final by the check below.
                    loadedSprite = CreateHouseSpriteFromTexture(loadedTexture, () =>
                    {
                        needsToBeSavedBack = true;
                    });
                }
            }
            DebugLog("Loaded lot: " + lotIdentifier, lot);

            // Place house on lot.
            PlaceLotContent(lot, config, loadedSprite, false);

            // Make sure we save back any texture that was scaled down on this device.
            if (needsToBeSavedBack)
            {
                // The downscaled texture is written back three frames later, so later loads read
                // the already-reduced size.
                this.CallAfterFrames(3, () => SaveLotContent(lot, loadedSprite));
            }

            return true;
        }

        protected override void LotContentWasRemovedFromLot(Lot lot)
        {
            WalkingNPCManager.RemoveWalkingNPCs(lot);
        }

        protected override bool ShouldShowSelectionUIForLot(Lot lot)
        {
            // Matching is by type name against the lot's allowed type names.
            return lot.AllowedTypes.Contains(ResidentialType.Name);
        }

        protected override void TrackNumbers()
        {
            // Every placed content whose type is not ResidentialType counts as institutional; only
            // unlocked lots are counted.
            AnalyticsTracker.NumberOfResidentialHouses = GetUnlockedLots().Count(lot => lot.PlacedContent && lot.PlacedContent.Config.Type == ResidentialType);
            AnalyticsTracker.NumberOfInstitutionalHouses = GetUnlockedLots().Count(lot => lot.PlacedContent && lot.PlacedContent.Config.Type != ResidentialType);
        }

        #endregion
    }
}
