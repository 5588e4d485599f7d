/*
 * Advertising features: checks for free gold, lists currency ads, shows post-match reward ads for
 * a battle result, and gives the restore time for each currency. It also claims free currency or
 * an upgrade reduction for an entity and placement and checks whether a placement is available;
 * the claim actions return promises.
 */
using System;
using System.Collections.Generic;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Matchmaking.Protocol;
using FullMetalMonsters.Meta.Shared;
using RSG;

namespace FullMetalMonsters.Meta.Advertisement
{
    public interface IAdManager
    {
        bool HasFreeGold();
        IEnumerable<StoreCurrencyConfigData> GetCurrencyAds(string currencyId);
        IPromise ShowPostMatchReward(CalculatedBattleResultDto battleResult);
        DateTime RestoreDateTime(string currencyId);
        IPromise TakeFreeCurrency(StoreCurrencyConfigData cfg);
        IPromise TakeUpgradeReduce(EntityInstance entityInstance, Placements placements);

        bool IsAvaialble(Placements placements);
    }
}
