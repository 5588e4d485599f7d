// Stand-in for Unity IAP's IStoreController (UnityEngine.Purchasing): the initialized store.
namespace UnityEngine.Purchasing
{
    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(Product product);

        void ConfirmPendingPurchase(Product product);
    }
}
