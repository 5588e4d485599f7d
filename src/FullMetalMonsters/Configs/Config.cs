/*
 * Base classes for config entities. The first adds a LidName string; the second adds a price,
 * given as an amount and a currency id that the validator checks against existing entities.
 */
using System;
using UnityEngine;

namespace FullMetalMonsters.Configs
{
    [Serializable]
    public abstract class NamedEntityConfigData : EntityWithId
    {
        public string LidName;
    }

    [Serializable]
    public abstract class EntityWithPrice : NamedEntityConfigData
    {
        /// <summary>
        /// Currency name
        /// </summary>
        [OtherEntity]
        public string PriceCurrency;
        /// <summary>
        /// Item price
        /// </summary>
        public int Price;
    }
}
