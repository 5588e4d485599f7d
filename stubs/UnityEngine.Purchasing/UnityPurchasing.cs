// Stand-in for Unity IAP's UnityPurchasing (UnityEngine.Purchasing): a store that lists the products asked for but is never
// paid; like the real store it answers in a later frame: initialized, then each purchase fails with PaymentDeclined.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener, new ProductCollection(builder.ProductIds));
            Later(() => listener.OnInitialized(store, null));
        }

        private static void Later(System.Action answer)
        {
            var host = new GameObject("UnityPurchasing");
            Object.DontDestroyOnLoad(host);
            host.AddComponent<StoreAnswer>().Answer = answer;
        }

        private class StoreAnswer : MonoBehaviour
        {
            public System.Action Answer;

            private void Update()
            {
                Destroy(gameObject);
                Answer();
            }
        }

        private class Store : IStoreController
        {
            private readonly IStoreListener _listener;

            public Store(IStoreListener listener, ProductCollection products)
            {
                _listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(Product product)
            {
                Later(() => _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
            }

            public void ConfirmPendingPurchase(Product product)
            {
            }
        }
    }
}
