// Stand-in for Unity IAP's UnityPurchasing (UnityEngine.Purchasing): a store that answers on the next frame and never takes payment.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        // Answers the listener on the next frame: OnInitialized with the builder's products and the
        // metadata the host gave to Store, or OnInitializeFailed when no product was configured.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (listener == null)
            {
                throw new ArgumentNullException("listener");
            }
            if (builder == null)
            {
                throw new ArgumentNullException("builder");
            }
            List<ProductDefinition> definitions = builder.OrderedProducts();
            if (definitions.Count == 0)
            {
                Store.Answer(listener, () => listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable));
                return;
            }
            Product[] products = new Product[definitions.Count];
            for (int i = 0; i < products.Length; i++)
            {
                products[i] = new Product(definitions[i], Store.MetadataFor(definitions[i].id));
            }
            StandInStoreController controller = new StandInStoreController(listener, new ProductCollection(products));
            Store.Answer(listener, () => listener.OnInitialized(controller, controller));
        }
    }

    // The store's controller and extensions: every purchase is answered unpaid (PaymentDeclined) unless a
    // test switched Store.AnswerPaidForTestsOnly on; restoring finds nothing.
    internal sealed class StandInStoreController : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener listener;
        readonly ProductCollection productCollection;
        Product pending;

        internal StandInStoreController(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            productCollection = products;
        }

        public ProductCollection products
        {
            get { return productCollection; }
        }

        public void InitiatePurchase(Product product)
        {
            InitiatePurchase(product, string.Empty);
        }

        public void InitiatePurchase(string productId)
        {
            InitiatePurchase(productId, string.Empty);
        }

        public void InitiatePurchase(string productId, string payload)
        {
            Product product = productCollection.WithID(productId);
            if (product == null)
            {
                Debug.LogWarning("Unable to purchase unknown product with id: " + productId);
                return;
            }
            InitiatePurchase(product, payload);
        }

        public void InitiatePurchase(Product product, string payload)
        {
            if (product == null)
            {
                Debug.LogWarning("Trying to purchase null Product");
                return;
            }
            // No availableToPurchase check here; Unity fails such a product with
            // ProductUnavailable before starting the purchase.
            if (pending != null)
            {
                Store.Answer(listener, () => listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending));
                return;
            }
            pending = product;
            bool paid = Store.PaidForTests;
            Store.Answer(listener, () =>
            {
                pending = null;
                if (!paid)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                string transaction = Store.NextTransactionId();
                product.transactionID = transaction;
                product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + transaction + "\",\"Payload\":\"\"}";
                // The returned PurchaseProcessingResult is ignored and no purchase stays pending;
                // Unity keeps a Pending result open until ConfirmPendingPurchase.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            });
        }

        /// <summary>
        /// Resolves only interfaces this controller implements, so any other store extension gives
        /// default(T), whereas Unity returns each store's registered extensions.
        /// </summary>
        public T GetExtension<T>() where T : IStoreExtension
        {
            object self = this;
            return self is T ? (T)self : default(T);
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            if (callback != null)
            {
                Store.Answer(listener, () => callback(true));
            }
        }
    }
}
