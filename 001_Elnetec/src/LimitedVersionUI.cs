/*
 * Holds the limited-version panels, buttons and price label, and turns button events into Action
 * fields that the manager assigns. Start subscribes each button once. Buy and Restore respond to a
 * press-and-hold and the rest to a click, and both the big panel's background and its close button
 * trigger the same dismiss action. Message panels are switched on and then off again after
 * MessageShowDuration seconds. The please-wait panel stays until it is hidden explicitly.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Elnetec
{
    public class LimitedVersionUI : MonoBehaviour
    {
        [Header("Panels")]
        public GameObject BigPanel;
        public GameObject SmallPanel;
        public FollowingRectTransform SmallPanelFollowingRectTransform;

        [Header("Buttons")]
        public PressAndHoldButton RestoreButton;
        public PressAndHoldButton BuyButton;
        public Button SmallPanelButton;
        public Button SmallPanelBackgroundButton;
        public Button BigPanelBackgroundButton;
        public Button BigPanelCloseButton;

        [Header("Price")]
        public Text PriceLabel;

        [Header("Messages")]
        public GameObject FullVersionUnlockedPanel;
        public GameObject NoPreviousPurchasePanel;
        public GameObject PurchaseFailedPanel;
        public GameObject NoInternetPanel;
        public GameObject PleaseWaitPanel;

        /// <summary>
        /// Seconds a message panel stays visible before its delayed hide runs.
        /// </summary>
        public float MessageShowDuration = 3;

        /// <summary>
        /// Assigned by LimitedVersionManager.Start. The wrappers read these fields at press time,
        /// so reassigning them needs no new subscription, and a press before assignment does
        /// nothing.
        /// </summary>
        public Action OnBuyButtonPressed;
        public Action OnRestoreButtonPressed;
        public Action OnSmallPanelButtonPressed;
        public Action OnDismissSmallPanelPressed;
        public Action OnDismissBigPanelPressed;

        void Start()
        {
            // A press-and-hold rather than a click is needed to start a purchase, so a plain tap
            // on Buy does nothing.
            BuyButton.OnPressAndHold.AddListener(delegate
            {
                if (OnBuyButtonPressed != null)
                {
                    OnBuyButtonPressed();
                }
            });

            RestoreButton.OnPressAndHold.AddListener(delegate
            {
                if (OnRestoreButtonPressed != null)
                {
                    OnRestoreButtonPressed();
                }
            });

            SmallPanelButton.onClick.AddListener(delegate
            {
                if (OnSmallPanelButtonPressed != null)
                {
                    OnSmallPanelButtonPressed();
                }
            });

            SmallPanelBackgroundButton.onClick.AddListener(delegate
            {
                if (OnDismissSmallPanelPressed != null)
                {
                    OnDismissSmallPanelPressed();
                }
            });

            // The background and the close button both dismiss the big panel, and the manager
            // ignores this while a purchase is pending.
            BigPanelBackgroundButton.onClick.AddListener(delegate
            {
                if (OnDismissBigPanelPressed != null)
                {
                    OnDismissBigPanelPressed();
                }
            });

            BigPanelCloseButton.onClick.AddListener(delegate
            {
                if (OnDismissBigPanelPressed != null)
                {
                    OnDismissBigPanelPressed();
                }
            });
        }

        /// <summary>
        /// Shows the panel and schedules its hide. Each call schedules its own hide, so if a panel
        /// is shown twice in a row, the first timer may hide it before the second one's full
        /// duration.
        /// </summary>
        void ShowMessagePanel(GameObject panel)
        {
            panel.SetActive(true);

            this.CallAfterDelay(MessageShowDuration, delegate
            {
                panel.SetActive(false);
            });
        }

        public void ShowFullVersionUnlockedMessage()
        {
            ShowMessagePanel(FullVersionUnlockedPanel);
        }

        public void ShowNoPreviousPurchasePanel()
        {
            ShowMessagePanel(NoPreviousPurchasePanel);
        }

        public void ShowPurchaseFailedPanel()
        {
            ShowMessagePanel(PurchaseFailedPanel);
        }

        public void ShowNoInternetPanel()
        {
            ShowMessagePanel(NoInternetPanel);
        }

        /// <summary>
        /// Not timed. The manager hides it in each purchase and restore completion callback.
        /// </summary>
        public void ShowPleaseWaitPanel()
        {
            PleaseWaitPanel.SetActive(true);
        }

        public void HidePleaseWaitPanel()
        {
            PleaseWaitPanel.SetActive(false);
        }
    }
}
