/*
 * Promise-based profile cheats: add currency or an item, randomize the profile, or apply a
 * delegate that maps one PlayerProfile to another.
 */
using System;
using RSG;

namespace FullMetalMonsters.Meta.Shared
{
    public interface ICheatProfileEditor
    {
        IPromise AddCurrency(string currencyId, int count);
        IPromise AddItem(string itemId);
        IPromise RandomizeProfile();
        IPromise CheatProfile(Func<PlayerProfile, PlayerProfile> profileUpdaterDelegate);
    }
}
