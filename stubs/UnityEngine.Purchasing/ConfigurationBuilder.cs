// Stand-in for Unity IAP's ConfigurationBuilder (UnityEngine.Purchasing): the products to ask the store for; plain.
namespace UnityEngine.Purchasing
{
    public class ConfigurationBuilder
    {
        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            return this;
        }
    }
}
