using UnityEngine;

namespace Elnetec
{
    /// <summary>
    /// Offers the full version a little after the town opens, unless it is already unlocked.
    /// </summary>
    public class IntroManager : DebuggableMonoBehaviour
    {
        public LimitedVersionManager LimitedVersionManager;
        public float DelayBeforeIntroPanel = 2f;

        Coroutine showIntroPanel;

        void Start()
        {
            if (!LimitedVersionManager.IsFullVersion())
            {
                showIntroPanel = this.CallAfterDelay(DelayBeforeIntroPanel, LimitedVersionManager.ShowIntroPanel);
            }
        }

        public void FullVersionWasUnlocked()
        {
            this.StopCoroutineIfNotNull(showIntroPanel);
        }
    }
}
