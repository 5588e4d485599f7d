// Stand-in for Unity IAP's UnityPurchasing (UnityEngine.Purchasing): the store is unavailable; like the real store it answers
// in a later frame, with OnInitializeFailed(PurchasingUnavailable), so nothing can ever be bought.
namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var host = new GameObject("UnityPurchasing");
            Object.DontDestroyOnLoad(host);
            host.AddComponent<StoreAnswer>().Listener = listener;
        }

        private class StoreAnswer : MonoBehaviour
        {
            public IStoreListener Listener;

            private void Update()
            {
                Destroy(gameObject);
                Listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
            }
        }
    }
}
