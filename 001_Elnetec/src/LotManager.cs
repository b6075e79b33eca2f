/*
 * Keeps the lots of the loaded map in an array, with the unlocked segment names beside it.
 * DidLoadMap and OnUnlockedSegmentsChanged fill them, and WillUnloadMap clears them. A tap on a
 * lot reaches LotWasTapped, which fills the selection panel with buttons. A button hands the
 * chosen config to the subclass, which usually ends in PlaceLotContent. PlaceLotContent and
 * RemoveLotContent keep four things in step: the lot's content, its lot sprite, the walking
 * player's disallowed area and the placed and removed hooks.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Elnetec
{
    /// <summary>
    /// Runs the lots of the map's lot container (one child per segment, lots below it): loads what
    /// was built on them, lets the player pick what to build on a tapped lot, and places, saves and
    /// removes lot contents. The subclasses say which lots and configs they handle and how the
    /// content is built, saved and loaded.
    /// </summary>
    public abstract class LotManager : DebuggableMonoBehaviour, IMapLoadingListener, IUnlockedSegmentsChangedListener
    {
        [Header("Lot Manager")]
        public GameObject LotContentPrefab;
        /// <summary>
        /// Seconds between picking new content and seeing it built; saved content ignores it.
        /// </summary>
        public float DelayBeforePlacingLotContent = 1f;
        /// <summary>
        /// Depth of the area the walking player may not enter, passed along with the config's
        /// width.
        /// </summary>
        public float LotContentDepth = 2f;
        [Header("Selection")]
        public GameObject SelectionPanel;
        public RectTransform SelectionButtonContainer;
        public Button SelectionButtonPrefab;
        public Button SelectionBackgroundButton;
        [Header("Managers")]
        public GameModeManager GameModeManager;
        public WalkingPlayerManager WalkingPlayerManager;
        public MapManager MapManager;
        public MinigameManager MinigameManager;
        [Header("Debug")]
        public bool DebugPlaceAllContentAtStart;
        public bool DebugSkipBuildingMinigame;

        /// <summary>
        /// Set by DidLoadMap. OnUnlockedSegmentsChanged walks its children, so a map must be loaded
        /// first.
        /// </summary>
        GameObject lotContainer;
        /// <summary>
        /// Both start empty, so GetUnlockedLots and HideSelection work before any map loads.
        /// </summary>
        Lot[] lots = new Lot[0];
        string[] unlockedSegments = new string[0];

        protected abstract GameObject GetLotContainerFromMap(Map map);
        protected abstract void OnLotContentConfigSelected(Lot lot, LotContentConfig config);
        protected abstract LotContentConfig[] GetSelectableConfigs();
        protected abstract void SaveLotContent(Lot lot, Sprite sprite);
        /// <summary>Places the saved content of the lot; false when nothing was saved.</summary>
        protected abstract bool LoadLotContent(Lot lot);
        protected abstract bool ShouldShowSelectionUIForLot(Lot lot);

        // Hooks for what a kind of content brings with it; nothing by default.
        protected virtual void LotContentWasPlaced(Lot lot, bool isNew) { }
        protected virtual void LotContentWasRemovedFromLot(Lot lot) { }
        protected virtual void TrackNumbers() { }

        void Start()
        {
            SelectionPanel.SetActive(false);
            SelectionBackgroundButton.onClick.AddListener(HideSelection);
        }

        /// <summary>
        /// A lot counts as unlocked when the name of its parent, its segment object, is in the
        /// unlocked set.
        /// </summary>
        public IEnumerable<Lot> GetUnlockedLots()
        {
            return lots.Where(lot => unlockedSegments.Contains(lot.transform.parent.name));
        }

        protected LotContentConfig[] GetConfigsForType(LotContentType type)
        {
            return type.GetComponentsInChildren<LotContentConfig>();
        }

        /// <summary>
        /// Searches every config under this manager, whatever its type. With a duplicate identifier
        /// the first in hierarchy order wins, and no match gives null.
        /// </summary>
        protected LotContentConfig GetConfigByIdentifier(string identifier)
        {
            return GetComponentsInChildren<LotContentConfig>().FirstOrDefault(c => c.Identifier == identifier);
        }

        /// <summary>
        /// Content leaves only the scene here, through the removal hook. Nothing is saved, so the
        /// store still holds it for the next load.
        /// </summary>
        public void WillUnloadMap(Map map)
        {
            HideSelection();
            foreach (var lot in lots.Where(l => l.PlacedContent))
            {
                RemoveLotContent(lot);
            }
            lots = new Lot[0];
            unlockedSegments = new string[0];
        }

        public void DidLoadMap(Map map)
        {
            lotContainer = GetLotContainerFromMap(map);
            // Inactive lots are included, because the lots of locked segments are hidden.
            lots = lotContainer.GetComponentsInChildren<Lot>(true);
            foreach (var lot in lots)
            {
                // Each lambda gets its own lot, since the foreach variable is fresh in every
                // iteration.
                lot.OnClick = () => LotWasTapped(lot);
                // With the debug flag, a lot with nothing saved gets the first selectable config
                // whose type it allows. As isNew is true, that content appears after the delay and
                // is saved like a player's pick.
                if (!LoadLotContent(lot) && DebugPlaceAllContentAtStart)
                {
                    var config = GetSelectableConfigs().FirstOrDefault(c => lot.AllowedTypes.Contains(c.Type.Name));
                    if (config)
                    {
                        PlaceLotContent(lot, config, config.PreviewImage, true);
                    }
                }
            }
            // Runs once every lot has been loaded. Debug placements may still be waiting for their
            // delay at this point.
            TrackNumbers();
        }

        /// <summary>
        /// The lots of locked segments are hidden.
        /// </summary>
        public void OnUnlockedSegmentsChanged(string[] newUnlockedSegments)
        {
            unlockedSegments = newUnlockedSegments;
            // A segment is shown only when its name is in the new set; with {"A"}, segment "A"
            // shows and "B" hides.
            foreach (var segment in lotContainer.GetChildren())
            {
                segment.SetActive(unlockedSegments.Contains(segment.name));
            }
        }

        void LotWasTapped(Lot lot)
        {
            // Ignored when the lot is built on, when the subclass refuses it, or when the player
            // is not walking.
            if (lot.PlacedContent || !ShouldShowSelectionUIForLot(lot) || GameModeManager.CurrentMode != GameMode.Walking)
            {
                return;
            }
            DebugLog("Lot tapped: " + lot, lot);
            // Buttons are rebuilt on every tap, so configs unlocked since the last tap appear.
            SelectionButtonContainer.gameObject.DestroyChildren();
            // A config is offered when it is unlocked by default or when its game state flag is
            // set.
            var configs = GetSelectableConfigs().Where(c => c.UnlockedByDefault || GameState.GetBool(c.GameStateKey, false));
            foreach (var config in configs)
            {
                var button = SelectionButtonPrefab.gameObject.InstantiateAsChild(SelectionButtonContainer).GetComponent<Button>();
                button.name = config.Identifier;
                button.GetComponent<Image>().sprite = config.PreviewImage;
                // The panel closes before the subclass acts on the choice.
                button.onClick.AddListener(() =>
                {
                    HideSelection();
                    OnLotContentConfigSelected(lot, config);
                });
            }
            SetHighlight(lot, true);
            SelectionPanel.SetActive(true);
        }

        void HideSelection()
        {
            SelectionPanel.SetActive(false);
            // Every lot is cleared, since the highlighted one is not tracked.
            foreach (var lot in lots)
            {
                SetHighlight(lot, false);
            }
        }

        static void SetHighlight(Lot lot, bool highlighted)
        {
            if (lot.Highlight)
            {
                lot.Highlight.SetActive(highlighted);
            }
        }

        /// <summary>
        /// Builds the content on the lot after DelayBeforePlacingLotContent; the player cannot walk
        /// through it. New content is saved.
        /// </summary>
        protected void PlaceLotContent(Lot lot, LotContentConfig config, Sprite image, bool isNew)
        {
            System.Action place = () =>
            {
                // Content may have arrived during the delay. Placing replaces it, and its removal
                // hook runs first.
                if (lot.PlacedContent)
                {
                    RemoveLotContent(lot);
                }
                var content = LotContentPrefab.InstantiateAsChild(lot.LotContentContainer).GetComponent<LotContent>();
                content.Config = config;
                content.LotContentImage.sprite = image;
                lot.PlacedContent = content;
                if (lot.LotSprite)
                {
                    lot.LotSprite.SetActive(false);
                }
                // The blocked area is made at the lot's position, with the config's width and
                // LotContentDepth.
                lot.DisallowedArea = WalkingPlayerManager.AddDisallowedArea(lot.transform.position, config.Width, LotContentDepth);
                DebugLog("Placed " + config.Identifier + " on " + lot, lot);
                // The hook runs before the save, so it already sees the content in place.
                LotContentWasPlaced(lot, isNew);
                if (isNew)
                {
                    SaveLotContent(lot, image);
                }
            };
            // Saved content is placed at once while the map loads.
            if (isNew)
            {
                this.CallAfterDelay(DelayBeforePlacingLotContent, place);
            }
            else
            {
                place();
            }
        }

        void RemoveLotContent(Lot lot)
        {
            // Expects content on the lot; both callers check PlacedContent first.
            Destroy(lot.PlacedContent.gameObject);
            lot.PlacedContent = null;
            if (lot.DisallowedArea)
            {
                WalkingPlayerManager.RemoveDisallowedArea(lot.DisallowedArea);
            }
            if (lot.LotSprite)
            {
                lot.LotSprite.SetActive(true);
            }
            LotContentWasRemovedFromLot(lot);
        }
    }
}
