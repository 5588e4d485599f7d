using FullMetalMonsters.Configs;
using UnityEngine.Purchasing;

namespace FullMetalMonsters.IAPs
{
    /// <summary>
    /// A real-money product: its config and, once the platform store knows it, its store product.
    /// </summary>
    public class Iap
    {
        public Iap(IAPConfigData config)
        {
            Config = config;
        }

        public IAPConfigData Config { get; }
        public string Id => Config.Id;
        public Product Product { get; set; }
        public bool IsActive => Product != null && Product.availableToPurchase;

        public override string ToString()
        {
            return $"Iap {Id}";
        }
    }
}
