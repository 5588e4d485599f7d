// Stand-in for Unity IAP's PurchaseProcessingResult (UnityEngine.Purchasing): whether a purchase is still pending.
namespace UnityEngine.Purchasing
{
    public enum PurchaseProcessingResult
    {
        Pending
    }
}
