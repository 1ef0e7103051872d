// Stand-in for Unity IAP (UnityEngine.Purchasing): the store of this stand-in, which answers unpaid unless a test marked a product bought.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class LocalStoreController : IStoreController
    {
        private static readonly HashSet<string> bought = new HashSet<string>();

        private readonly IStoreListener listener;

        internal LocalStoreController(IStoreListener listener, IEnumerable<ProductDefinition> definitions)
        {
            this.listener = listener;
            products = new ProductCollection(definitions);
        }

        public ProductCollection products { get; private set; }

        // For tests only: marks a product id bought (it then has a receipt and its purchase goes through), or unmarks it.
        public static void MarkBoughtForTest(string productId, bool isBought = true)
        {
            if (isBought)
            {
                bought.Add(productId);
            }
            else
            {
                bought.Remove(productId);
            }
        }

        internal static bool IsBought(string productId)
        {
            return bought.Contains(productId);
        }

        public void InitiatePurchase(Product product)
        {
            if (IsBought(product.definition.id))
            {
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
            else
            {
                Debug.Log("Store: " + product.definition.id + " is not paid");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }

    internal class LocalExtensionProvider : IExtensionProvider
    {
        public T GetExtension<T>()
        {
            object extension = new LocalAppleExtensions();
            return extension is T ? (T)extension : default(T);
        }
    }

    // Restoring succeeds at once: a bought product already shows its receipt.
    internal class LocalAppleExtensions : IAppleExtensions
    {
        public void RestoreTransactions(Action<bool> callback)
        {
            callback(true);
        }
    }
}
