/*
 * Wraps Unity IAP for a single non-consumable product identified by ProductId and exposes it
 * through a static instance. Awake keeps the first instance, destroys the GameObject of any later
 * one, and starts initialization. OnInitialized then stores the store controller, extensions and
 * localized price. Buy and Restore store a completion callback in onFinished, and the store
 * answers through ProcessPurchase or OnPurchaseFailed. Both of those end in FinishPurchase, which
 * sets AnyPurchaseWasSuccessful on success and calls onFinished. A purchase counts as successful
 * only if its receipt validates and lists ProductId.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using System.Collections.Generic;

namespace Elnetec
{
    public class InAppPurchaseController : DebuggableMonoBehaviour, IStoreListener
    {
        /// <summary>
        /// Set by the first instance in Awake and never cleared in this class.
        /// </summary>
        private static InAppPurchaseController _StaticInstance;

        public static InAppPurchaseController StaticInstance
        {
            get
            {
                return _StaticInstance;
            }
        }

        [Header("IAP Product ID")]
        public string ProductId = "com.example.game.fullversion";

        [HideInInspector]
        public bool AnyPurchaseWasSuccessful;

        private IStoreController controller;
        private IExtensionProvider extensions;

        private Action<bool> onFinished;
        /// <summary>
        /// Set by Buy and cleared at the end of each ProcessPurchase; a validated purchase is
        /// reported as a transaction only while it is set.
        /// </summary>
        private bool UserInitiatedPurchase;

        /// <summary>
        /// Stays empty until the store has initialized.
        /// </summary>
        private string localizedPrice = string.Empty;

        #region Public Computed Properties

        public bool IsInitialized
        {
            get
            {
                // Only say we are initialized once the store controller is set.
                return controller != null;
            }
        }

        #endregion

        #region Public Methods

        public string GetLocalizedPrice()
        {
            return localizedPrice;
        }

        /// <summary>
        /// Called from the "Buy" button on the UI.
        /// </summary>
        public void Buy(Action<bool> callback)
        {
            // Look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = controller.products.WithID(ProductId);
            DebugLog("Buy: product = " + product);
            // WithID gives null when ProductId is not among the store's products, and the callback
            // then gets false right away.
            if (product != null)
            {
                // The product was found, so start the purchase.
                DebugLog("Buy: product.availableToPurchase = " + product.availableToPurchase);
                DebugLog("Buy: product.hasReceipt = " + product.hasReceipt);
                // The wrapper clears onFinished after the callback runs, so a later store event
                // does not repeat it.
                onFinished = (success) =>
                {
                    callback(success);
                    onFinished = null;
                };
                UserInitiatedPurchase = true;
                controller.InitiatePurchase(product);
            }
            else
            {
                // The product was not found.
                DebugLog("Buy: product was null, calling callback with false.");
                callback(false);
            }
        }

        /// <summary>
        /// Restores purchases made previously (i.e. with same apple/google account or on same device).
        /// </summary>
        public void Restore(Action<bool> onPurchaseFinished, Action<bool> onRestoreFinished)
        {
            // During a restore, onFinished is the caller's callback itself, so it runs once for
            // each purchase the store hands to ProcessPurchase, until the restore completes and
            // clears it.
            onFinished = onPurchaseFinished;
            extensions.GetExtension<IAppleExtensions>().RestoreTransactions((success) =>
            {
                onFinished = null;
                onRestoreFinished(success);
            });
        }

        #endregion

        #region MonoBehaviour Methods

        void Awake()
        {
            if (_StaticInstance != null)
            {
                Destroy(gameObject);
                // Destroy only takes effect at the end of the frame, so returning here keeps a
                // duplicate from initializing IAP a second time.
                return;
            }
            _StaticInstance = this;
            Setup();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Initializes Unity IAP with the full version product.
        /// </summary>
        void Setup()
        {
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            builder.AddProduct(ProductId, ProductType.NonConsumable);
            // Initialization is asynchronous; the result arrives in OnInitialized or
            // OnInitializeFailed.
            UnityPurchasing.Initialize(this, builder);
        }

        private void FinishPurchase(bool success)
        {
            if (success)
            {
                // Once set, AnyPurchaseWasSuccessful is never reset by this class.
                AnyPurchaseWasSuccessful = true;
            }
            if (onFinished != null)
            {
                onFinished(success);
            }
        }

        /// <summary>
        /// Lets a successful purchase be simulated from the Inspector's context menu.
        /// </summary>
        [ContextMenu("Call Finish Purchase With Success")]
        private void ContextMenuFinishPurchaseSuccess()
        {
            FinishPurchase(true);
        }

        #endregion

        #region IStoreListener Interface

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            DebugLog("ProcessPurchase: The product '" + args.purchasedProduct.definition.id + "' was purchased. Validating receipt..");
            var isSuccess = true;

            // Prepare the validator with the secrets we prepared in the Editor
            // obfuscation window.
            var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);

            // Validate throws IAPSecurityException for a receipt that fails validation. A valid
            // receipt can still list other products, so ProductId must appear among them.
            try
            {
                // If the validator doesn't throw an exception, the receipt is valid
                var result = validator.Validate(args.purchasedProduct.receipt);
                DebugLog("Receipt is valid. Contents:");
                var foundBuyPurchase = false;
                foreach (IPurchaseReceipt productReceipt in result)
                {
                    DebugLog("Product ID: " + productReceipt.productID);
                    DebugLog("Purchase date: " + productReceipt.purchaseDate);
                    DebugLog("Transaction ID: " + productReceipt.transactionID);

                    if (productReceipt.productID == ProductId)
                    {
                        foundBuyPurchase = true;
                        DebugLog("Found a match of product ID's, purchase successfully validated");
                    }
                }
                // A receipt without ProductId is treated as invalid and tracked with its own
                // reason.
                if (!foundBuyPurchase)
                {
                    // Apple: https://developer.apple.com/documentation/appstorereceipts/in-apppurchasereceipt/productid
                    // Google:  https://developers.google.com/android-publisher/api-ref/purchases/subscriptions/batchGet#acknowledgementState
                    // -> ProductId is Apple term, a "SKU" is the google term.
                    isSuccess = false;
                    AnalyticsTracker.TrackEvent("purchase_invalid_receipt", new Dictionary<string, object>() {
                        { "invalid_receipt_reason", "ProctID not found in receipt" }
                    });
                }
            }
            catch (IAPSecurityException e)
            {
                DebugLog("Invalid receipt, not unlocking content. Reason: " + e.Message);
                DebugLog("Receipt: " + args.purchasedProduct.receipt);
                isSuccess = false;
                AnalyticsTracker.TrackEvent("purchase_invalid_receipt", new Dictionary<string, object>() {
                    { "invalid_receipt_reason", e.Message }
                });
            }

            // Transaction tracking is sent only for validated purchases started through Buy.
            if (isSuccess && UserInitiatedPurchase)
            {
                AnalyticsTracker.TrackTransaction(
                    args.purchasedProduct.transactionID,
                    args.purchasedProduct.metadata.localizedTitle,
                    args.purchasedProduct.definition.storeSpecificId,
                    args.purchasedProduct.definition.id,
                    args.purchasedProduct.metadata.localizedPrice,
                    args.purchasedProduct.metadata.isoCurrencyCode,
                    args.purchasedProduct.receipt,
                    string.Empty,
                    string.Empty
                );
                DebugLog("Sending transaction tracking");
            }
            else
            {
                DebugLog("Not sending transaction tracking");
            }
            UserInitiatedPurchase = false;
            FinishPurchase(isSuccess);
            // Complete is returned even when validation fails, which tells the store the
            // transaction is finished so it is not delivered again.
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            DebugLog("OnPurchaseFailed: " + product + " - " + reason);
            // A failed purchase reports false to the pending callback, if there is one.
            FinishPurchase(false);
        }

        public void OnInitialized(IStoreController c, IExtensionProvider e)
        {
            controller = c;
            extensions = e;

            DebugLog("OnInitialized");

            foreach (var product in controller.products.all)
            {
                DebugLog("Title: " + product.metadata.localizedTitle);
                DebugLog("Description: " + product.metadata.localizedDescription);
                DebugLog("Price: " + product.metadata.localizedPriceString);
                // Only ProductId is registered in Setup, so this ends up holding that product's
                // price string.
                localizedPrice = product.metadata.localizedPriceString;
            }
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            // A failure is only logged; controller stays null, so IsInitialized stays false.
            DebugLog("OnInitializeFailed: " + error);
        }
        #endregion
    }
}
