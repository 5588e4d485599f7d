using System;
using System.Collections.Generic;

namespace FullMetalMonsters.Configs
{
    /// <summary>
    /// An entity with levels. Every level is its own entry sharing BaseId; the prices and timings
    /// of an entry are what it costs to upgrade to it.
    /// </summary>
    [Serializable]
    public abstract class UpgradableEntityConfigData : EntityWithPrice
    {
        [MustExist]
        public string BaseId;
        public int Level = 1;
        public string IconPath;
        public int UpgradeTime;
        [OtherEntity]
        public string InstantUpgradePriceCurrency;
        public int InstantUpgradePrice;
        [OtherEntity]
        public string SpeedUpFullCostCurrency;
        public int SpeedUpFullCost;

        [NonSerialized]
        public UpgradableEntityConfigData NextUpgrade;

        public override void PostParse(Dictionary<string, EntityWithId> configData)
        {
            base.PostParse(configData);
            NextUpgrade = null;
            foreach (var entity in configData.Values)
            {
                if (entity is UpgradableEntityConfigData next && next.GetType() == GetType() &&
                    next.BaseId == BaseId && next.Level == Level + 1)
                {
                    NextUpgrade = next;
                    return;
                }
            }
        }
    }
}
