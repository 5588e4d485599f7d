// Stand-in for Unity IAP's PurchaseEventArgs (UnityEngine.Purchasing): a paid purchase; never produced, as nothing is paid.
namespace UnityEngine.Purchasing
{
    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }
    }
}
