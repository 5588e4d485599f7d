using System.Collections.Generic;
using FullMetalMonsters.Configs;

namespace FullMetalMonsters.Store
{
    /// <summary>
    /// Store order: the entries' own order (priority, then price), then the sold item's level, then
    /// id, so equal entries always come out the same way.
    /// </summary>
    internal class StoreItemComparer<TStore> : IComparer<TStore> where TStore : StoreItemConfigData
    {
        private readonly ConfigService _config;

        public StoreItemComparer(ConfigService config)
        {
            _config = config;
        }

        public int Compare(TStore x, TStore y)
        {
            var result = x.CompareTo(y);
            if (result != 0)
                return result;
            result = GetLevel(x) - GetLevel(y);
            return result != 0 ? result : string.CompareOrdinal(x.Id, y.Id);
        }

        private int GetLevel(TStore storeItem)
        {
            return string.IsNullOrEmpty(storeItem.ItemId) ? 0 : _config.Get<UpgradableEntityConfigData>(storeItem.ItemId)?.Level ?? 0;
        }
    }
}
