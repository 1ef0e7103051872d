// Stand-in for Unity IAP (UnityEngine.Purchasing): the product catalogue the game configures before initializing.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        private ConfigurationBuilder()
        {
        }

        /// <summary>
        /// The module argument is ignored here, while Unity IAP sets up its stores from the module
        /// it is given.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            return AddProduct(id, type, null);
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string storeSpecificId = id;
            // Only a GooglePlay entry is used, so ids given for other stores have no effect, and
            // without one the generic id serves as the store id.
            if (storeIDs != null && storeIDs.ids.ContainsKey(GooglePlay.Name))
            {
                storeSpecificId = storeIDs.ids[GooglePlay.Name];
            }
            products.Add(new ProductDefinition(id, storeSpecificId));
            return this;
        }
    }

    public class StandardPurchasingModule
    {
        private StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    // Store-specific product ids, keyed by store name.
    public class IDs : IEnumerable
    {
        internal readonly Dictionary<string, string> ids = new Dictionary<string, string>();

        public void Add(string id, string store)
        {
            ids[store] = id;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ids.GetEnumerator();
        }
    }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    // The store of this stand-in's device: store-specific ids are taken for it.
    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }
}
