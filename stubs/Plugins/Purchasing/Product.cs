// Stand-in for Unity IAP (UnityEngine.Purchasing): products, their definitions, and the purchase event.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }

        internal ProductDefinition(string id, string storeSpecificId)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }

        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }

        /// <summary>
        /// Always true here, unlike Unity IAP, where it is false for a product the store did not
        /// offer.
        /// </summary>
        public bool availableToPurchase
        {
            get { return true; }
        }

        // Only a product that a test marked bought has a receipt.
        public bool hasReceipt
        {
            get { return LocalStoreController.IsBought(definition.id); }
        }
    }

    public class ProductCollection
    {
        private readonly List<Product> all = new List<Product>();

        internal ProductCollection(IEnumerable<ProductDefinition> definitions)
        {
            foreach (ProductDefinition definition in definitions)
            {
                all.Add(new Product(definition));
            }
        }

        public Product WithID(string id)
        {
            foreach (Product product in all)
            {
                if (product.definition.id == id)
                {
                    return product;
                }
            }
            return null;
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }
}
