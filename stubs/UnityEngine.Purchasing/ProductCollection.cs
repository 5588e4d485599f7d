// Stand-in for Unity IAP's ProductCollection (UnityEngine.Purchasing): the store's products; never produced, as the store never initializes.
namespace UnityEngine.Purchasing
{
    public class ProductCollection
    {
        public Product WithID(string id)
        {
            return null;
        }
    }
}
