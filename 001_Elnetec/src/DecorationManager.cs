/*
 * Shows and hides per-segment map decorations as segments unlock. DidLoadMap caches the map's
 * decoration container and deactivates every variant under it. OnUnlockedSegmentsChanged then
 * activates the variants of each segment container whose name is in the unlocked list and
 * deactivates the rest. It also hands the RectangularArea components of unlocked segments to
 * WalkingPlayerManager as disallowed areas. DidLoadMap must run before the first change
 * notification, since the container is null until then.
 */
using UnityEngine;
using System.Linq;

namespace Elnetec
{
    /// <summary>
    /// Handles dynamic decorations in the map.
    /// </summary>
    public class DecorationManager : DebuggableMonoBehaviour, IUnlockedSegmentsChangedListener, IMapLoadingListener
    {
        #region Inspector Properties

        [Header("Managers")]
        public WalkingPlayerManager WalkingPlayerManager;

        #endregion

        #region Private Properties

        private GameObject decorationContainer;

        #endregion

        # region IMapLoadingListener

        public void WillUnloadMap(Map map)
        {
            decorationContainer = null;
        }

        public void DidLoadMap(Map map)
        {
            decorationContainer = map.DecorationContainer;
            foreach (var segmentDecorationContainer in decorationContainer.GetChildren())
            {
                foreach (var variant in segmentDecorationContainer.GetChildren())
                {
                    variant.SetActive(false);
                }
            }
        }

        #endregion

        #region IUnlockedSegmentsChangedListener

        public void OnUnlockedSegmentsChanged(string[] newUnlockedSegments)
        {
            foreach (var segmentDecorationContainer in decorationContainer.GetChildren())
            {
                // Segment containers are matched to unlocked segment identifiers purely by
                // GameObject name.
                var segmentIsUnlocked = newUnlockedSegments.Contains(segmentDecorationContainer.name);
                foreach (var variant in segmentDecorationContainer.GetChildren())
                {
                    variant.SetActive(segmentIsUnlocked);
                }
                if (segmentIsUnlocked)
                {
                    // The variants are activated just above, which matters because
                    // GetComponentsInChildren without includeInactive skips inactive objects.
                    foreach (var area in segmentDecorationContainer.GetComponentsInChildren<RectangularArea>())
                    {
                        WalkingPlayerManager.AddDisallowedArea(area);
                    }
                }
            }
        }
        
        #endregion
    }
}
