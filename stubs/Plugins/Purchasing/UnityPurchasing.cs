// Stand-in for Unity IAP (UnityEngine.Purchasing): initialization, which succeeds at once with the configured products.
namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            LocalStoreController controller = new LocalStoreController(listener, builder.products);
            listener.OnInitialized(controller, new LocalExtensionProvider());
        }
    }
}
