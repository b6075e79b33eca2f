/*
 * Test screen that initializes Unity IAP with one non-consumable product and logs every store
 * callback both to a Text and to the console. Its public methods serve as button handlers.
 * OnInitialized stores the controller and extensions and lists each product's localized title,
 * description and price. Buy and Restore need that call to have happened first, since they use the
 * stored references.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Elnetec
{
    public class IAPTestManager : DebuggableMonoBehaviour, IStoreListener
    {
        public string ProductId = "com.example.game.fullversion";

        /// <summary>
        /// Both stay null until OnInitialized runs.
        /// </summary>
        IStoreController controller;
        IExtensionProvider extensions;

        public Text LogText;

        void Start()
        {
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            builder.AddProduct(ProductId, ProductType.NonConsumable);
            UnityPurchasing.Initialize(this, builder);
        }

        void Log ( string message) {
			// Appends to the text, so the on-screen log keeps growing for the life of the scene.
			LogText.text += message + "\n";
			Debug.Log (message);
		}

        public void Buy()
        {
            controller.InitiatePurchase(ProductId);
        }

        public void Restore()
        {
            // Uses the Apple store extension. The callback only logs success or failure, and any
            // restored purchases arrive through ProcessPurchase.
            extensions.GetExtension<IAppleExtensions>().RestoreTransactions((result) =>
            {
                if (result)
                {
					Log("RestoreTransactions done.");
                }
                else
                {
					Log("RestoreTransactions failed!");
                }
            });

        }

        public void BackToMain()
        {
            SceneManager.LoadScene("Main");
        }

        #region IStoreListener implementation
        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Log("OnInitializeFailed: " + error);
        }

        public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs args)
		{
			// Only logs. The purchase is not recorded through GameState or IAPValidator here.
			Log ("ProcessPurchase: The product '" + args.purchasedProduct.definition.id + "' was purchased.");
			// Return a flag indicating whether this product has completely been received, or if the application needs 
			// to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
			// saving purchased products to the cloud, and when that save is delayed. 
			return PurchaseProcessingResult.Complete;
		}

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            Log("OnPurchaseFailed: " + product + " - " + reason);
        }

        public void OnInitialized(IStoreController c, IExtensionProvider e)
        {
            controller = c;
            extensions = e;
            Log("OnInitialized\n");
            foreach (var p in controller.products.all)
            {
                Log("Title: " + p.metadata.localizedTitle);
                Log("Description: " + p.metadata.localizedDescription);
                Log("Price: " + p.metadata.localizedPriceString);
            }
        }
        #endregion
    }
}
