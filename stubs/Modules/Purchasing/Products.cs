// Stand-in for the Unity IAP product types (UnityEngine.Purchasing): Product, its definition and metadata, the collection, purchase arguments.
using System;

namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        /// <summary>
        /// The type argument is dropped and no type property exists; Unity's ProductDefinition
        /// keeps it as type.
        /// </summary>
        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
        }

        public ProductDefinition(string id, ProductType type) : this(id, id, type)
        {
        }

        public string id { get; private set; }
        public string storeSpecificId { get; private set; }

        public override bool Equals(object obj)
        {
            ProductDefinition other = obj as ProductDefinition;
            return other != null && other.id == id;
        }

        public override int GetHashCode()
        {
            return id == null ? 0 : id.GetHashCode();
        }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            localizedDescription = description;
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }

        public ProductMetadata() : this(string.Empty, string.Empty, string.Empty, string.Empty, 0m)
        {
        }

        public string localizedPriceString { get; internal set; }
        public string localizedTitle { get; internal set; }
        public string localizedDescription { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
        public decimal localizedPrice { get; internal set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
            availableToPurchase = true;
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }

        public bool hasReceipt
        {
            get { return !string.IsNullOrEmpty(receipt); }
        }
    }

    public class ProductCollection
    {
        readonly Product[] products;

        internal ProductCollection(Product[] products)
        {
            this.products = products;
        }

        public Product[] all
        {
            get { return products; }
        }

        public Product WithID(string id)
        {
            return Array.Find(products, p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }
}
