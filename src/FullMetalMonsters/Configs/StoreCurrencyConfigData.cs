using System;
using System.Collections.Generic;
using System.Linq;

namespace FullMetalMonsters.Configs
{
    /// <summary>
    /// A store entry that grants currencies and store items (Items) when its Requirements are met:
    /// currency packs, pilots, level-ups, ad rewards.
    /// </summary>
    [Serializable]
    [ConfigCategory("CommonConfigCategory")]
    public class StoreCurrencyConfigData : StoreItemConfigData
    {
        public StoreComplexData Items = new StoreComplexData();
        public StoreComplexData Requirements = new StoreComplexData();

        /// <summary>
        /// Items resolved to their configs: currencies, then store items.
        /// </summary>
        [NonSerialized]
        public List<KeyValuePair<EntityWithId, int>> Rewards = new List<KeyValuePair<EntityWithId, int>>();

        public int GetRewardItemCount(string itemId)
        {
            return Rewards.Where(u => u.Key.Id == itemId).Sum(u => u.Value);
        }

        public CurrencyConfigData GetCurrencyConfig()
        {
            return Rewards.Select(u => u.Key).OfType<CurrencyConfigData>().FirstOrDefault(u => u.Id == ItemId);
        }

        public override void PostParse(Dictionary<string, EntityWithId> configData)
        {
            base.PostParse(configData);
            Rewards = Items.Currency.Concat(Items.Shop)
                .Where(u => configData.ContainsKey(u.Key))
                .Select(u => new KeyValuePair<EntityWithId, int>(configData[u.Key], u.Value))
                .ToList();
        }
    }
}
