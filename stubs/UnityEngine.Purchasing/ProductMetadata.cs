// Stand-in for Unity IAP's ProductMetadata (UnityEngine.Purchasing): a product's store data; unpriced, as no store answers.
namespace UnityEngine.Purchasing
{
    public class ProductMetadata
    {
        public string localizedPriceString { get; private set; }
    }
}
