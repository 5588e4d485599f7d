// Stand-in for Unity IAP's PurchaseFailureReason (UnityEngine.Purchasing): why a purchase failed.
namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }
}
