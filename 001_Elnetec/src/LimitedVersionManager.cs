/*
 * Splits play between a limited and a full version and runs the purchase flow that unlocks the
 * rest. The unlocked flag comes from GameState and is cached on first read. On each map load the
 * manager picks up the map's allowed segment names, its allowed-area collider and its gates.
 * Tapping a gate or a road unlocker opens a small panel focused on a gate, and that panel's button
 * opens the big purchase panel. Buy and Restore go through the in-app purchase controller, or a
 * one-second fake, while the `purchasing` flag blocks overlapping requests. A successful purchase,
 * or the polling coroutine seeing one, unlocks the full version: it stores the flag, fades and
 * removes the gates, and tells other managers.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

namespace Elnetec
{
    public class LimitedVersionManager : DebuggableMonoBehaviour, IMapLoadingListener
    {
        /// <summary>
        /// When true, Buy and Restore skip the store and report success after one second. Start
        /// also sets this when there is no purchase controller.
        /// </summary>
        public bool DebugFakePurchase;
        /// <summary>
        /// When true, Buy and Restore take the faked path even if DebugFakePurchase is off, and
        /// that path reports failure.
        /// </summary>
        public bool DebugFakePurchaseFailure;

        [Header("UI")]
        public LimitedVersionUI UI;

        [Header("Unlocking")]
        public CurveAndDuration SpriteFadeCurveAndDuration;

        [Header("Sounds")]
        public string PurchasedSound;

        [Header("Managers")]
        public CameraTargetManager CameraTargetManager;
        public WalkingPlayerManager WalkingPlayerManager;
        public RoadTileManager RoadTileManager;
        public IntroManager IntroManager;

        /// <summary>
        /// Taken from InAppPurchaseController.StaticInstance in Start. When that is null, fake
        /// purchases are switched on instead of the polling coroutine.
        /// </summary>
        InAppPurchaseController iap;

        /// <summary>
        /// Segment names the current map allows in the limited version. An empty array means every
        /// segment is allowed.
        /// </summary>
        string[] limitedVersionSegments = new string[0];
        /// <summary>
        /// Null until a map is loaded or when the map gives none, and then every position counts as
        /// allowed.
        /// </summary>
        Collider limitedVersionAllowedArea;

        /// <summary>
        /// Parent of the current map's gate objects; RemoveGatesAndFences fades and destroys what
        /// is under it.
        /// </summary>
        GameObject limitedVersionGateContainer;
        LimitedVersionGate[] limitedVersionGates = new LimitedVersionGate[0];

        Action restoreCamera;

        public Collider GetLimitedVersionAllowedArea()
        {
            return limitedVersionAllowedArea;
        }

        /// <summary>
        /// Cache of GameState.FullVersionWasUnlocked, filled on the first read. After that the
        /// setter keeps the cache, GameState and AnalyticsTracker in step.
        /// </summary>
        bool? _fullVersionWasUnlocked;
        bool fullVersionWasUnlocked
        {
            get
            {
                if (!_fullVersionWasUnlocked.HasValue)
                {
                    _fullVersionWasUnlocked = GameState.FullVersionWasUnlocked;
                }
                return _fullVersionWasUnlocked.Value;
            }
            set
            {
                _fullVersionWasUnlocked = value;
                GameState.FullVersionWasUnlocked = value;
                AnalyticsTracker.FullVersionWasUnlocked = value;
            }
        }

        /// <summary>
        /// Context-menu reset. Because of the isPlaying guard, it only changes the flag outside
        /// play mode.
        /// </summary>
        [ContextMenu("Lock Full Version")]
        public void LockFullVersion()
        {
            if (Application.isPlaying)
            {
                return;
            }

            fullVersionWasUnlocked = false;
        }

        public bool IsFullVersion()
        {
            return fullVersionWasUnlocked;
        }

        /// <summary>
        /// True from a Buy or Restore press until its callback runs. While true, it blocks a second
        /// request and stops the big panel from being dismissed.
        /// </summary>
        bool purchasing;

        /// <summary>
        /// Returns at once if the version is already unlocked, so the message, sound and gate
        /// removal happen only once. Outside play mode only the flag is stored. The three managers
        /// are each notified only if assigned.
        /// </summary>
        public void UnlockFullVersion()
        {
            if (IsFullVersion())
            {
                return;
            }

            fullVersionWasUnlocked = true;

            if (Application.isPlaying)
            {
                UI.ShowFullVersionUnlockedMessage();
                PurchasedSound.PlaySoundGroup();

                RemoveGatesAndFences();

                if (WalkingPlayerManager)
                {
                    WalkingPlayerManager.AdjustCoveringObjects();
                }

                if (RoadTileManager)
                {
                    RoadTileManager.AdjustRoadUnlockers();
                }

                if (IntroManager)
                {
                    IntroManager.FullVersionWasUnlocked();
                }
            }
        }

        [ContextMenu("Unlock Full Version")]
        public void UnlockFullVersionContextMenu()
        {
            UnlockFullVersion();
        }

        /// <summary>
        /// Checks the controller once a second and ends when the full version is unlocked by any
        /// path, since the loop condition is tested before each check.
        /// </summary>
        IEnumerator PeriodicPurchaseCheck()
        {
            while (!IsFullVersion())
            {
                if (iap.AnyPurchaseWasSuccessful)
                {
                    UnlockFullVersion();
                }

                yield return new WaitForSeconds(1);
            }
        }

        void Start()
        {
            iap = InAppPurchaseController.StaticInstance;

            if (iap != null)
            {
                StartCoroutine(PeriodicPurchaseCheck());
            }
            else
            {
                Debug.Log("There is no InAppPurchaseController.StaticInstance, turning on DebugFakePurchase");
                DebugFakePurchase = true;
            }

            // Hides the message panels so none shows at startup.
            UI.FullVersionUnlockedPanel.SetActive(false);
            UI.NoPreviousPurchasePanel.SetActive(false);
            UI.PurchaseFailedPanel.SetActive(false);

            // Routes the UI's button actions to this manager. LimitedVersionUI checks these fields
            // each time a button is pressed.
            UI.OnBuyButtonPressed = BuyButtonPressed;
            UI.OnRestoreButtonPressed = RestoreButtonPressed;
            UI.OnSmallPanelButtonPressed = SmallPanelButtonWasPressed;
            UI.OnDismissSmallPanelPressed = DismissSmallPanel;
            UI.OnDismissBigPanelPressed = DismissBigPanel;
        }

        /// <summary>
        /// Sets the point's height to zero and casts a ray straight down for 10 units against the
        /// allowed-area collider only. For example, (5, 3, 2) is tested with a ray from (5, 0, 2)
        /// down to (5, -10, 2).
        /// </summary>
        public bool IsPositionWithinTheLimitedVersionAllowedArea(Vector3 position)
        {
            if (limitedVersionAllowedArea)
            {
                var ray = new Ray();

                position.y = 0;
                ray.origin = position;
                ray.direction = new Vector3(0, -1, 0);

                RaycastHit hit;
                return limitedVersionAllowedArea.Raycast(ray, out hit, 10);
            }
            return true;
        }

        /// <summary>
        /// In the limited version, a segment is allowed if it is listed, or if the map lists no
        /// segments at all.
        /// </summary>
        public bool IsSegmentInThisVersion(string segment)
        {
            if (IsFullVersion())
                return true;
            return limitedVersionSegments.Contains(segment) || limitedVersionSegments.Length == 0;
        }

        public LimitedVersionGate[] GetLimitedVersionGates()
        {
            return limitedVersionGates;
        }

        /// <summary>
        /// Clears only the segments and gates. The allowed area and gate container stay until the
        /// next DidLoadMap replaces them.
        /// </summary>
        public void WillUnloadMap(Map map)
        {
            limitedVersionSegments = new string[0];
            limitedVersionGates = new LimitedVersionGate[0];
        }

        /// <summary>
        /// Returns when no map has been loaded. Without a current gate that has a camera target,
        /// all gate children are destroyed at once. Otherwise the camera shows that gate while
        /// every sprite under the container fades to transparent.
        /// </summary>
        void RemoveGatesAndFences()
        {
            if (limitedVersionGateContainer == null)
                return;

            // currentGate is set only by ShowSmallPanel. When a map loads already unlocked it is
            // usually unset, and the gates then vanish without animation.
            if (!currentGate || !currentGate.CameraTarget)
            {
                limitedVersionGateContainer.DestroyChildren();
                return;
            }

            // The returned delegate puts the camera back, and it is run once the fade duration has
            // passed.
            var restoreCamera = CameraTargetManager.SetTemporaryCameraTarget(currentGate.CameraTarget);

            this.CallAfterDelay(SpriteFadeCurveAndDuration.Duration, restoreCamera);

            foreach (var childGate in limitedVersionGateContainer.GetChildren())
            {
                foreach (var spriteRenderer in childGate.GetComponentsInChildren<SpriteRenderer>())
                {
                    StartCoroutine(spriteRenderer.AnimateColor(new Color(1, 1, 1, 0), SpriteFadeCurveAndDuration));
                }
            }

            // The extra half second lets the fade coroutines finish before the gate objects are
            // destroyed.
            this.CallAfterDelay(SpriteFadeCurveAndDuration.Duration + 0.5f, () =>
            {
                foreach (var gate in limitedVersionGates)
                {
                    Destroy(gate.gameObject);
                }
            });
        }

        /// <summary>
        /// Segments and gates are read before the unlock check because RemoveGatesAndFences uses
        /// the container and the gates array.
        /// </summary>
        public void DidLoadMap(Map map)
        {
            limitedVersionSegments = map.LimitedVersionSegments;
            limitedVersionGateContainer = map.LimitedVersionGateContainer;
            limitedVersionGates = limitedVersionGateContainer.GetComponentsInChildren<LimitedVersionGate>();

            if (IsFullVersion())
            {
                RemoveGatesAndFences();
            }
            else
            {
                for (int i = 0; i < limitedVersionGates.Length; i++)
                {
                    var gate = limitedVersionGates[i];
                    // `gate` is declared inside the loop, so each lambda captures its own gate
                    // rather than the last one.
                    gate.OnClick = () => ShowSmallPanel(gate);
                }
            }

            limitedVersionAllowedArea = map.LimitedVersionAllowedArea;
        }

        /// <summary>
        /// The controller may not have a localized price yet. This retries every frame until the
        /// price string is not empty, then shows it.
        /// </summary>
        void AdjustPrice()
        {
            var localizedPriceString = iap.GetLocalizedPrice();
            if (localizedPriceString.IsEmpty())
            {
                this.CallNextFrame(AdjustPrice);
                return;
            }

            UI.PriceLabel.text = localizedPriceString;
        }

        public void ShowIntroPanel()
        {
            ShowBigPanel();
        }

        /// <summary>
        /// If the controller is not initialized, only the timed no-internet message appears. The
        /// price lookup is skipped when faking, and the Restore button is hidden each time the
        /// panel opens.
        /// </summary>
        void ShowBigPanel()
        {
            if (!iap.IsInitialized)
            {
                UI.ShowNoInternetPanel();
                return;
            }

            if (!DebugFakePurchase)
            {
                AdjustPrice();
            }

            UI.BigPanel.SetActive(true);
            UI.RestoreButton.gameObject.SetActive(false);
        }

        LimitedVersionGate currentGate;
        Action restoreCameraForSmallPanel;
        /// <summary>
        /// Remembers the gate so a later unlock can point the camera at it. Stores the
        /// camera-restore delegate for DismissSmallPanel, anchors the panel to the gate, and
        /// records an add-to-cart event under that object's name.
        /// </summary>
        void ShowSmallPanel(LimitedVersionGate gate)
        {
            currentGate = gate;

            restoreCameraForSmallPanel = CameraTargetManager.SetTemporaryCameraTarget(currentGate.CameraTarget);

            UI.SmallPanelFollowingRectTransform.TransformToFollow = currentGate.TransformToFollow;
            UI.SmallPanel.SetActive(true);

            AnalyticsTracker.TrackAddToCart(UI.SmallPanelFollowingRectTransform.TransformToFollow.gameObject.name);
        }

        /// <summary>
        /// Closes the small panel first, which restores its camera, and then opens the big panel.
        /// </summary>
        void SmallPanelButtonWasPressed()
        {
            DismissSmallPanel();
            ShowBigPanel();
        }

        /// <summary>
        /// Picks the gate nearest on the ground plane, ignoring height. For example, with an
        /// unlocker at (0, 5, 0) and gates at (3, 0, 4) and (1, 9, 1), the squared distances are 25
        /// and 2, so the second gate is chosen. With no gates nothing is shown.
        /// </summary>
        public void RoadUnlockerWasTapped(RoadUnlocker roadUnlocker)
        {
            var closestGate = (from gate in limitedVersionGates orderby (new Vector3(gate.transform.position.x - roadUnlocker.transform.position.x, 0, gate.transform.position.z - roadUnlocker.transform.position.z)).sqrMagnitude select gate).FirstOrDefault();

            if (closestGate)
            {
                ShowSmallPanel(closestGate);
            }
        }

        /// <summary>
        /// Ignored while a purchase or restore is pending, so the big panel stays open until the
        /// callback.
        /// </summary>
        void DismissBigPanel()
        {
            if (purchasing)
            {
                return;
            }

            UI.BigPanel.SetActive(false);
        }

        /// <summary>
        /// Runs the restore delegate captured by the most recent ShowSmallPanel.
        /// </summary>
        void DismissSmallPanel()
        {
            UI.SmallPanel.SetActive(false);
            restoreCameraForSmallPanel();
        }

        /// <summary>
        /// Shared result handler. On success it unlocks the full version; on failure it shows the
        /// timed purchase-failed message.
        /// </summary>
        void PurchaseFinished(bool success)
        {
            if (success)
            {
                UnlockFullVersion();
            }
            else
            {
                UI.ShowPurchaseFailedPanel();
            }
        }

        /// <summary>
        /// Dismisses the big panel before the pending check, so a second press during a purchase
        /// changes nothing. The purchasing flag and the please-wait panel are cleared only in the
        /// completion callback, after PurchaseFinished.
        /// </summary>
        public void BuyButtonPressed()
        {
            DismissBigPanel();

            if (purchasing)
            {
                return;
            }

            purchasing = true;
            UI.ShowPleaseWaitPanel();

            // Faked path: after one second it reports success, or failure when
            // DebugFakePurchaseFailure is set.
            if (DebugFakePurchase || DebugFakePurchaseFailure)
            {
                this.CallAfterDelay(1f, () =>
                {
                    PurchaseFinished(!DebugFakePurchaseFailure);
                    purchasing = false;
                    UI.HidePleaseWaitPanel();
                });
            }
            else
            {
                AnalyticsTracker.TrackBeginCheckout();

                iap.Buy(delegate(bool success)
                {
                    PurchaseFinished(success);
                    purchasing = false;
                    UI.HidePleaseWaitPanel();
                });
            }
        }

        public void RestoreButtonPressed()
        {
            DismissBigPanel();

            if (purchasing)
            {
                return;
            }

            purchasing = true;
            UI.ShowPleaseWaitPanel();

            if (DebugFakePurchase || DebugFakePurchaseFailure)
            {
                this.CallAfterDelay(1f, () =>
                {
                    PurchaseFinished(!DebugFakePurchaseFailure);
                    purchasing = false;
                    UI.HidePleaseWaitPanel();
                });
            }
            else
            {
                // PurchaseFinished is passed as the first callback. The second runs when the
                // restore completes and handles the overall result.
                iap.Restore(PurchaseFinished, delegate(bool success)
                {
                    if (success)
                    {
                        DebugLog("RestoreTransactions done.");

                        // The no-previous-purchase message appears only when the restore succeeded
                        // but the full version is still locked at that moment.
                        if (!IsFullVersion())
                        {
                            UI.ShowNoPreviousPurchasePanel();
                        }
                    }
                    else
                    {
                        DebugLogError("RestoreTransactions failed!");
                        UI.ShowPurchaseFailedPanel();
                    }

                    purchasing = false;
                    UI.HidePleaseWaitPanel();
                });
            }
        }
    }
}
