// Stand-in for Unity IAP's ConfigurationBuilder and StandardPurchasingModule (UnityEngine.Purchasing): the products to initialise with.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ConfigurationBuilder
    {
        readonly List<ProductDefinition> ordered = new List<ProductDefinition>();
        readonly HashSet<ProductDefinition> definitions = new HashSet<ProductDefinition>();

        ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        // Adding an id twice keeps the first definition, as a set of products does.
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            ProductDefinition definition = new ProductDefinition(id, type);
            if (definitions.Add(definition))
            {
                ordered.Add(definition);
            }
            return this;
        }

        // The definitions in the order they were added.
        internal List<ProductDefinition> OrderedProducts()
        {
            return ordered;
        }
    }

    public abstract class AbstractPurchasingModule : IPurchasingModule
    {
    }

    public class StandardPurchasingModule : AbstractPurchasingModule
    {
        static StandardPurchasingModule instance;

        StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            if (instance == null)
            {
                instance = new StandardPurchasingModule();
            }
            return instance;
        }
    }
}
