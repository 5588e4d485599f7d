/*
 * Grants the contents of a completed purchase to the profile held by the profile provider.
 * ApplyItems adds each currency and reports it to analytics. It then turns each item's JSON into
 * an entity, adds it to the hangar if it is a dino and to weapon storage otherwise, and announces
 * its uid. FinishTransaction fetches the profile from the provider.
 */
using System;
using System.Collections.Generic;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.Protocol;
using FullMetalMonsters.Meta.Shared;
using RSG;
using UnityEngine;

namespace FullMetalMonsters.IAPs
{
  class InAppApplyer
  {
    private readonly IProfileProvider _profileProvider;
    private readonly ConfigService _config;
    private readonly AnalyticsDataProvider _analyticsData;

    public InAppApplyer(IProfileProvider profileProvider, ConfigService config, AnalyticsDataProvider analyticsData)
    {
      _profileProvider = profileProvider;
      _config = config;
      _analyticsData = analyticsData;
    }
    
    public void ApplyItems(string iapId, string screen, IEnumerable<string> items, IEnumerable<CurrencyDto> currencies)
    {
      // Any exception is only logged. Grants made before it stay applied, and the remaining ones
      // are skipped.
      try
      {
        foreach (var cur in currencies)
        {
          PlayerProfileUtils.AddCurrency(_profileProvider.Profile, cur.CurrencyId, cur.Count);
          // The level is read after the currency is added, so analytics gets the level as it
          // stands after this grant.
          var lvl = _profileProvider.Profile.GetLvl();
          _analyticsData.OnCurrencyChanged(cur.CurrencyId, AnalyticsDataProvider.CurrencySpentReason.iap, iapId, cur.Count, screen, lvl);
        }
        foreach (var item in items)
        {
          var instance = PlayerProfileUtils.JsonToEntityInstance(_config, item);
          if (instance is DinoInstance dino)
          {
            _profileProvider.Profile.Hangar.Add(dino);
          }
          else
          {
            // Every non-dino instance is cast to WeaponInstance. Any other type throws here and is
            // caught below.
            _profileProvider.Profile.Storage.Weapons.Add((WeaponInstance) instance);
          }
          _profileProvider.InvokeBoughtItem(instance.Uid);
        }
      }
      catch (Exception e)
      {
        Debug.LogException(e);
      }
    }

    public IPromise FinishTransaction()
    {
      // The fetched profile is dropped. The returned promise only signals that the fetch finished.
      return _profileProvider.GetProfile(true, true).Then(profile => Promise.Resolved());
    }
  }
}
