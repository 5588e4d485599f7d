// Stand-in for Unity IAP's IStoreController (UnityEngine.Purchasing): the initialized store; never given out, as the store never initializes.
namespace UnityEngine.Purchasing
{
    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(Product product);

        void ConfirmPendingPurchase(Product product);
    }
}
