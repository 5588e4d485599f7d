using System;
using System.Collections.Generic;

namespace FullMetalMonsters.Configs
{
    /// <summary>
    /// A real-money product; its Id is the store product id, and entries priced in it are bought
    /// through in-app purchasing.
    /// </summary>
    [Serializable]
    [ConfigCategory("CommonConfigCategory")]
    public class IAPConfigData : CurrencyConfigData
    {
        public ProductCategory Category;
        public bool Visible = true;
        /// <summary>
        /// Reference price, shown when the store gives no localized one.
        /// </summary>
        public int Cents;
        public List<SerializableKeyValuePair<string, int>> Currency = new List<SerializableKeyValuePair<string, int>>();
    }
}
