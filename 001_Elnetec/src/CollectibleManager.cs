using UnityEngine;

namespace Elnetec
{
    /// <summary>
    /// Places collectibles on the map. Tapping an unlocked one collects it; a locked one stays
    /// until the debug switch makes every collectible unlockable.
    /// </summary>
    public class CollectibleManager : DebuggableMonoBehaviour
    {
        public GameObject CollectiblePrefab;
        public GameObject CollectibleContainer;
        public string CollectSound;
        public bool DebugAlwaysUnlockable;

        public void CreateNewCollectible(Vector3 position, bool unlocked)
        {
            var collectible = CollectiblePrefab.InstantiateAsChild(CollectibleContainer);
            collectible.transform.position = position;
            var trigger = collectible.GetComponent<PointerDownTrigger>();
            if (!trigger)
            {
                trigger = collectible.AddComponent<PointerDownTrigger>();
            }
            trigger.onPointerDown.AddListener(_ =>
            {
                if (unlocked || DebugAlwaysUnlockable)
                {
                    DebugLog("Collected at " + collectible.transform.position);
                    CollectSound.PlaySoundGroup();
                    Destroy(collectible);
                }
            });
        }
    }
}
