/*
 * Uppercase string tags for the source of a purchase, grouped under Constants.PurchaseSource.
 */
using FullMetalMonsters.Configs;

namespace FullMetalMonsters.Meta.Shared
{
    public static class Constants
    {
        
        public static class PurchaseSource
        {
            public const string Iap = "IAP";
            public const string Currency = "CURRENCY";
            public const string Level = "LEVEL";
            public const string Reward = "REWARD";
            public const string Lootbox = "LOOTBOX";
        }
    }
}
