/*
 * Wraps one store purchase of an Iap in a promise. Start asks the store controller to begin buying
 * the product and returns a promise. When the store reports back for that same product,
 * ProcessPurchase resolves the promise, or OnPurchaseFailed rejects it with a PurchaseException.
 */
using System;
using FullMetalMonsters.Meta.Network;
namespace FullMetalMonsters.IAPs
{
  using RSG;
  using UnityEngine.Purchasing;

  class PurchaseException : Exception
  {
    public PurchaseFailureReason FailureReason { get; }
    public Iap Iap { get; }

    public PurchaseException(string message, PurchaseFailureReason failureReason, Iap iap) : base(message)
    {
      this.FailureReason = failureReason;
      this.Iap = iap;
    }

    public override string ToString() => $"Purchasing of {Iap} failed with reason: {FailureReason}";
  }
  
  class IapPurchaseListener : IPurchaseListener
  {
    private const string Tag = nameof(IapPurchaseListener);

    public Iap Iap { get; }

    private readonly IStoreController _controller;
    /// <summary>
    /// Created once per listener, so every call to Start returns this same promise, and one
    /// listener covers one purchase attempt.
    /// </summary>
    private readonly Promise _storePurchasePromise = new Promise();

    public IapPurchaseListener(Iap iap, IStoreController controller)
    {
      Iap = iap;
      _controller = controller;
      NamedLogger.Log(Tag, $"Create {Tag} for {Iap}");
    }

    public bool ProcessPurchase(PurchaseEventArgs e)
    {
      var product = e.purchasedProduct;
      // An event for any other product returns false and leaves the promise pending.
      if (Iap.Product != product) return false;
      var msg = $"Purchase {Iap} from store, receipt:" + product.receipt;
      NamedLogger.Log(Tag, msg);
      _storePurchasePromise.Resolve();
      return true;
    }

    public bool OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
      if (Iap.Product != product) return false;
      _storePurchasePromise.Reject(new PurchaseException($"Purchasing of {Iap} failed with reason: {reason}", reason, Iap));
      return true;
    }

    public IPromise Start()
    {
      // The purchase is started before the promise is returned. Its outcome arrives later through
      // ProcessPurchase or OnPurchaseFailed.
      _controller.InitiatePurchase(Iap.Product);
      return _storePurchasePromise;
    }
  }
}
