// Stand-in for Unity IAP's Product (UnityEngine.Purchasing): a store product on sale, never paid, so it has no receipt.
namespace UnityEngine.Purchasing
{
    public class Product
    {
        public ProductMetadata metadata { get; } = new ProductMetadata();

        public bool availableToPurchase
        {
            get { return true; }
        }

        public string receipt
        {
            get { return null; }
        }
    }
}
