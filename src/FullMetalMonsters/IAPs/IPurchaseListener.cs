/*
 * Internal hook for Unity IAP purchase success and failure; each method returns a bool.
 */
using UnityEngine.Purchasing;

namespace FullMetalMonsters.IAPs
{
    internal interface IPurchaseListener
    {
        bool ProcessPurchase(PurchaseEventArgs e);
        bool OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }
}
