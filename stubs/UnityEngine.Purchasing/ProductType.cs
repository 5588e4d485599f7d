// Stand-in for Unity IAP's ProductType (UnityEngine.Purchasing): the kind of a store product.
namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable
    }
}
