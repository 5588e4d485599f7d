// Stand-in for Unity IAP's InitializationFailureReason (UnityEngine.Purchasing): why the store did not initialize.
namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason
    {
        PurchasingUnavailable
    }
}
