/*
 * Extension helpers that read and change a PlayerProfile. They cover wallet currencies, lookups of
 * dinos and weapons, config binding, store-driven level and pilot purchases, and regeneration and
 * upgrade timers. Timer stamps are kept as Unix seconds and compared with an ITimeProvider's
 * current time. Lookups search the hangar dinos first, then the storage dinos, then the loose
 * storage weapons, and the first match wins. Apart from UnixEpoch the class holds no state, so
 * every change lands on the profile or instance passed in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FullMetalMonsters.Configs;
using Newtonsoft.Json;
using RSG;
using UnityEngine;

namespace FullMetalMonsters.Meta.Shared
{
    public static class PlayerProfileUtils
    {
        public const string StoreId = "rpc-client-store";
        public const string GooglePlay = "GP";
        public const string AppStore = "AppStore";
        public const string SecretKeyId = "rpc-secret-id";
        public const string ClientVersionKeyId = "rpc-client-ver";
        public const string ErrorCodeKeyId = "rpc-error-code-bin";
        public const string ErrorMsgKeyId = "rpc-error-message";
        public const string DefaultPlayerProfileId = "ID_DEFAULT_PLAYER_PROFILE";
        public const string DefaultPlayerProfileVersionId = "ID_DEFAULT_PLAYER_PROFILE_VERSION";
        public const string PlayerExpId = "ID_PRIMARY_EXP";
        public const string SoftCurrencyId = "ID_SOFT_CURRENCY";
        public const string HardCurrencyId = "ID_HARD_CURRENCY";
        public const string PilotsCurrencyId = "ID_PILOTS_COUNT";
        public const string VideoViewsCurrency = "ADS_TOKEN";
        public const string FreeGoldCurrency = "ID_FREE_VIDEO_GOLD";
        public const string ForceUpdateAndroidId = "AndroidForceUpdateStoreLink";
        public const string ForceUpdateIosId = "IosForceUpdateStoreLink";
        public const string PlayerMarkerMinSizePixels = "PlayerMarkerMinSizePixels";
        public const string PlayerMarkerMaxSizePixels = "PlayerMarkerMaxSizePixels";
        public const string PlayerMarkerMinSizeDistance = "PlayerMarkerMinSizeDistance";
        public const string PlayerMarkerMaxSizeDistance = "PlayerMarkerMaxSizeDistance";
        public const string ShowFakeBonus = "ShowFakeBonus";

	    /// <summary>
	    /// Reads the first wallet entry with a matching key; a currency with no entry counts as 0.
	    /// </summary>
	    public static int GetCurrency(this PlayerProfile profile, string currencyId)
        {
            return profile.Wallet.Find(u => u.Key == currencyId)?.Value ?? 0;
        }

        /// <summary>
        /// A negative count subtracts. The call refuses and changes nothing if the balance would
        /// drop below zero, so 5 plus -7 returns false. A missing currency gets a new entry only
        /// for a count of zero or more, which means a count of 0 creates an entry holding 0.
        /// </summary>
        public static bool AddCurrency(this PlayerProfile profile, string currencyId, int count)
        {
            PlayerCountable playerCountable = profile.Wallet.Find(u => u.Key == currencyId);
			if (playerCountable != null)
			{
				int result = playerCountable.Value + count;
				if (result < 0)
					return false;
				playerCountable.Value = result;
			}
			else
			{
				if (count < 0)
					return false;
				profile.Wallet.Add(new PlayerCountable { Key = currencyId, Value = count });
			}

            return true;
        }

		public static int GetExp(this PlayerProfile profile)
        {
            return profile.GetCurrency(PlayerExpId);
        }

        public static int GetPilotsCount(this PlayerProfile profile)
        {
            // Reports at least 1 pilot, even when the wallet has no pilot entry or holds 0.
            return Mathf.Max(profile.GetCurrency(PilotsCurrencyId), 1);
        }
		
        /// <summary>
        /// Returns the first store item that grants pilots and requires exactly the current pilot
        /// count. With no pilot entry the count is 1, so an item requiring 1 pilot matches. Returns
        /// null when no item matches.
        /// </summary>
        public static StoreCurrencyConfigData GetNextPilotStoreItem(this PlayerProfile profile, ConfigService configService)
        {
	        int pilotsCount = profile.GetPilotsCount();
	        foreach (StoreCurrencyConfigData storeCurrencyConfigData in configService.GetAll<StoreCurrencyConfigData>())
	        {
		        if (storeCurrencyConfigData.Items.HasCurrency(PilotsCurrencyId))
		        {
			        var maybeItem = storeCurrencyConfigData.Requirements.Currency.Find(u => u.Key == PilotsCurrencyId);
			        if (maybeItem?.Value == pilotsCount)
			        {
				        return storeCurrencyConfigData;
			        }
		        }
	        }
	        return null;
        }
        
        public static IPromise<bool> TryUpdateLevel(
	        this PlayerProfile profile, 
	        IProfileEditor profileEditor,
	        ConfigService configService,
	        string screenId)
        {
	        StoreCurrencyConfigData upgradeStoreItem = GetNextProfileUpgrade(profile, configService);
	        // Resolves false without touching the editor when no upgrade applies or the balance in
	        // the price currency is below the price. Otherwise it resolves true once
	        // GetNextLevel's promise resolves.
	        if (upgradeStoreItem == null || upgradeStoreItem.Price > profile.GetCurrency(upgradeStoreItem.PriceCurrency))
	        {
		        return Promise<bool>.Resolved(false);
	        }
	        return profileEditor.GetNextLevel(screenId).Then(() => Promise<bool>.Resolved(true));
        }

        public static StoreCurrencyConfigData GetNextProfileUpgrade(this PlayerProfile profile, ConfigService configService)
        {
	        int playerLvl = profile.GetLvl();
	        List<StoreCurrencyConfigData> profileUpgrades = configService.GetAll<StoreCurrencyConfigData>();
	        // Picks the first available store item priced in experience that grants ID_PRIMARY_LVL
	        // and whose ID_PRIMARY_LVL requirement equals the current level. Items without that
	        // requirement are skipped.
	        return profileUpgrades.Find(configData =>
	        {
		        if (configData.IsAvailable &&
		            configData.PriceCurrency == PlayerExpId &&
		            configData.Items.HasCurrency("ID_PRIMARY_LVL"))
		        {
			        var requirement = configData.Requirements.Currency.Find(u => u.Key == "ID_PRIMARY_LVL");
			        if (requirement == null)
				        return false;
			        return requirement.Value == playerLvl;
		        }
		        return false;
	        });
        }

		/// <summary>
		/// Binds Data on hangar dinos, storage dinos and loose storage weapons, and SetConfigs
		/// reaches the weapons mounted on dinos. A null UpgradesTimers is replaced with an empty
		/// list, which IsItemUpgrating and AddUpgrade rely on.
		/// </summary>
		public static void UpdateConfigReferences(this PlayerProfile profile, ConfigService configService)
        {
            SetConfigs(profile.Hangar, configService);
            SetConfigs(profile.Storage.Dinos, configService);
            SetConfigs(profile.Storage.Weapons, configService);
            if (profile.UpgradesTimers == null)
                profile.UpgradesTimers = new List<UpgradeInfo>();
        }

        public static void SetConfigs(this IEnumerable instances, ConfigService configService)
        {
            // OfType drops nulls and non-entity items, so the null weapon slots added during
            // profile updates are left untouched.
            foreach (EntityInstance entityInstance in instances.OfType<EntityInstance>())
            {
                entityInstance.Data = configService.Get(entityInstance.DataId);
                DinoInstance dinoInstance = entityInstance as DinoInstance;
                if (dinoInstance != null)
                {
                    SetConfigs(dinoInstance.Weapons, configService);
                }
            }
        }

        /// <summary>
        /// Matches on Uid in the fixed search order and skips null dinos and null weapon slots. A
        /// uid can therefore match a dino or a weapon, whichever comes first.
        /// </summary>
        public static EntityInstance GetItemByUid(this PlayerProfile profile, string uid)
        {
            //hangar
            foreach (DinoInstance dino in profile.Hangar)
            {
                if (dino == null)
                    continue;
                if (dino.Uid == uid)
                    return dino;
                foreach (WeaponInstance weaponInstance in dino.Weapons)
                {
                    if (weaponInstance != null && weaponInstance.Uid == uid)
                        return weaponInstance;
                }
            }
            //Storage
            foreach (DinoInstance dino in profile.Storage.Dinos)
            {
                if (dino == null)
                    continue;
                if (dino.Uid == uid)
                    return dino;
                foreach (WeaponInstance weaponInstance in dino.Weapons)
                {
                    if (weaponInstance != null && weaponInstance.Uid == uid)
                        return weaponInstance;
                }
            }
            foreach (WeaponInstance weaponInstance in profile.Storage.Weapons)
            {
                if (weaponInstance != null && weaponInstance.Uid == uid)
                    return weaponInstance;
            }
            return null;
        }

        /// <summary>
        /// Same search order as GetItemByUid but keyed on DataId. Several instances can share a
        /// DataId, so only the first one found is returned.
        /// </summary>
        public static EntityInstance GetItemByDataId(this PlayerProfile profile, string dataId)
        {
            //hangar
            foreach (DinoInstance dino in profile.Hangar)
            {
                if (dino == null)
                    continue;
                if (dino.DataId == dataId)
                    return dino;
                foreach (WeaponInstance weaponInstance in dino.Weapons)
                {
                    if (weaponInstance != null && weaponInstance.DataId == dataId)
                        return weaponInstance;
                }
            }
            //Storage
            foreach (DinoInstance dino in profile.Storage.Dinos)
            {
                if (dino == null)
                    continue;
                if (dino.DataId == dataId)
                    return dino;
                foreach (WeaponInstance weaponInstance in dino.Weapons)
                {
                    if (weaponInstance != null && weaponInstance.DataId == dataId)
                        return weaponInstance;
                }
            }
            foreach (WeaponInstance weaponInstance in profile.Storage.Weapons)
            {
                if (weaponInstance != null && weaponInstance.DataId == dataId)
                    return weaponInstance;
            }
            return null;
        }

		public static DinoInstance GetDinoByUid(this PlayerProfile profile, string Uid)
        {
            // Hangar first, with the storage dinos as fallback; the ?. makes null list entries
            // simply fail to match.
            return profile.Hangar.Find(dino => dino?.Uid == Uid) ?? profile.Storage.Dinos.Find(dino => dino?.Uid == Uid);
        }

        public static DinoInstance GetDinoByDataId(this PlayerProfile profile, string dataId)
        {
            return profile.Hangar.Find(dino => dino?.DataId == dataId) ?? profile.Storage.Dinos.Find(dino => dino?.DataId == dataId);
        }

        public static DinoInstance GetDinoByBaseId(this PlayerProfile profile, string baseId)
        {
            // Compares each non-null dino's config BaseId, so the dino's data must be reachable
            // through GetData.
            return profile.Hangar.Find(dino => dino?.GetData().BaseId == baseId) ?? profile.Storage.Dinos.Find(dino => dino?.GetData().BaseId == baseId);
        }
        
        public static bool IsEquipped(this PlayerProfile profile, WeaponInstance weaponInstance)
        {
	        // Only the weapon lists of hangar and storage dinos are checked, so a weapon sitting
	        // loose in Storage.Weapons counts as not equipped.
	        return GetDinos(profile).Any(dino => dino.Weapons.Contains(weaponInstance));
        }

        /// <summary>
        /// Same order as GetItemByUid, except that dino uids themselves are never matched.
        /// </summary>
        public static WeaponInstance GetWeaponByUid(this PlayerProfile profile, string Uid)
        {
            foreach (DinoInstance dino in profile.Hangar)
            {
	            if (dino == null)
		            continue;
				foreach (WeaponInstance weaponInstance in dino.Weapons)
                {
                    if (weaponInstance != null && weaponInstance.Uid == Uid)
                        return weaponInstance;
                }
            }
            //Storage
            foreach (DinoInstance dino in profile.Storage.Dinos)
            {
	            if (dino == null)
		            continue;
				foreach (WeaponInstance weaponInstance in dino.Weapons)
                {
                    if (weaponInstance != null && weaponInstance.Uid == Uid)
                        return weaponInstance;
                }
            }
            foreach (WeaponInstance weaponInstance in profile.Storage.Weapons)
            {
                if (weaponInstance != null && weaponInstance.Uid == Uid)
                    return weaponInstance;
            }
            return null;
        }

        public static WeaponInstance GetWeaponByDataId(this PlayerProfile profile, string dataId)
		{
			foreach (DinoInstance dino in profile.Hangar)
			{
				if (dino == null)
					continue;
				foreach (WeaponInstance weaponInstance in dino.Weapons)
				{
					if (weaponInstance != null && weaponInstance.DataId == dataId)
						return weaponInstance;
				}
			}
			//Storage
			foreach (DinoInstance dino in profile.Storage.Dinos)
			{
				if (dino == null)
					continue;
				foreach (WeaponInstance weaponInstance in dino.Weapons)
				{
					if (weaponInstance != null && weaponInstance.DataId == dataId)
						return weaponInstance;
				}
			}
			foreach (WeaponInstance weaponInstance in profile.Storage.Weapons)
			{
				if (weaponInstance != null && weaponInstance.DataId == dataId)
					return weaponInstance;
			}
			return null;
		}

		/// <summary>
		/// Searches only the loose storage weapons, the ones not mounted on a dino. The Contains
		/// check keeps each instance once even if the list holds the same reference twice.
		/// </summary>
		public static List<WeaponInstance> GetWeaponsByDataIdForEquip(this PlayerProfile profile, string dataId)
        {
            List<WeaponInstance> weaponInstances = new List<WeaponInstance>();
            foreach (WeaponInstance weaponInstance in profile.Storage.Weapons)
            {
                if (weaponInstance != null &&
                    weaponInstance.DataId == dataId &&
                    !weaponInstances.Contains(weaponInstance))
                    weaponInstances.Add(weaponInstance);
            }
            return weaponInstances;
        }
        
		public static bool IsItemUpgrating(this PlayerProfile profile, string itemUid)
        {
            // Linear scan of the timers, which expects UpgradesTimers to be non-null, as
            // UpdateConfigReferences ensures.
            foreach (UpgradeInfo upgradeInfo in profile.UpgradesTimers)
            {
                if (upgradeInfo.ItemUid == itemUid)
                    return true;
            }
            return false;
        }

        public static IEnumerable<WeaponInstance> GetWeapons(this PlayerProfile profile)
        {
			// Lazy enumeration: a null profile yields nothing. Null weapon slots are filtered out,
			// and the order matches the lookups.
			if (profile == null) yield break;

			foreach (DinoInstance instance in profile.Hangar)
			foreach (WeaponInstance weapon in instance.Weapons)
			{
				if (weapon != null)
					yield return weapon;
			}

			foreach (DinoInstance instance in profile.Storage.Dinos)
			foreach (WeaponInstance weapon in instance.Weapons)
			{
				if (weapon != null)
					yield return weapon;
			}

			foreach (WeaponInstance weapon in profile.Storage.Weapons)
			{
				if (weapon != null)
					yield return weapon;
			}
		}

		public static IEnumerable<DinoInstance> GetDinos(this PlayerProfile profile)
		{
			// Yields hangar dinos, then storage dinos, passing null entries through.
			if (profile == null) yield break;

			foreach (DinoInstance instance in profile.Hangar)
				yield return instance;

			foreach (DinoInstance instance in profile.Storage.Dinos)
				yield return instance;
		}

		/// <summary>
		/// CreateInstance may fill uid through the ref. The new instance goes to the end of its
		/// storage list and its index is returned, so with 3 stored weapons a new weapon returns 3.
		/// Types other than dino or weapon throw and nothing is added.
		/// </summary>
		public static int AddItem(this PlayerProfile profile, EntityWithId data, ref string uid)
        {
			int index = -1;
			EntityInstance instance = data.CreateInstance(ref uid);
            if (instance is DinoInstance)
            {
				index = profile.Storage.Dinos.Count;
                profile.Storage.Dinos.Add((DinoInstance)instance);
            }
            else if (instance is WeaponInstance)
            {
				index = profile.Storage.Weapons.Count;
				profile.Storage.Weapons.Add((WeaponInstance)instance);
            }
            else
            {
                throw new NotImplementedException();
            }
			return index;
        }
		
		public static TimeSpan VideoRewardTimer(this PlayerProfile profile, ITimeProvider timeProvider)
		{
			// Time left until the video-token regeneration stamp: negative once the stamp has
			// passed, zero when no timer exists.
			return profile.GetRegenerationTimeSpan(timeProvider, VideoViewsCurrency);
		}
		
		public static bool CanCatchAdditionalVideoViews(this PlayerProfile profile, ITimeProvider timeProvider)
		{
			return profile.VideoRewardTimer(timeProvider).TotalSeconds > 0;
		}
		
		public static bool IsVideoRewardTimerActive(this PlayerProfile profile, ITimeProvider timeProvider)
		{
			// Active only while the regeneration stamp is still in the future and no video tokens
			// remain.
			return profile.CanCatchAdditionalVideoViews(timeProvider) && profile.GetCurrency(VideoViewsCurrency) == 0;
		}
		
		public static bool HasRegenerationTimer(this PlayerProfile profile, string currencyId)
		{
			var list = profile.CurrencyRegenerationTS;
			return list?.Find(u => u.Key == currencyId) != null;
		}

		public static float GetRegenerationTime(this PlayerProfile profile, ITimeProvider timeProvider, string currencyId)
		{
			float time = (float)GetRegenerationTimeSpan(profile, timeProvider, currencyId).TotalSeconds;
			// Returns seconds left, or -1 when there is no timer or the stamp is not in the
			// future.
			return time > 0 ? time : -1f;
		}
		
		public static TimeSpan GetRegenerationTimeSpan(this PlayerProfile profile, ITimeProvider timeProvider, string currencyId)
		{
			if (profile?.CurrencyRegenerationTS == null || string.IsNullOrEmpty(currencyId))
				return TimeSpan.Zero;
			var info = profile.CurrencyRegenerationTS.Find(u => u.Key == currencyId);
			if (info == null)
				return TimeSpan.Zero;

			// The stored value is Unix seconds turned into UTC. A stamp 90 seconds ahead of GetNow
			// gives a span of 90 seconds.
			DateTime dateTime = info.Value.ToDateTime();
			return dateTime - timeProvider.GetNow();
		}

		//--- upgrade

		public static UpgradableEntityConfigData GetUpgradeInfo(this EntityInstance instance)
		{
			// Casts Data to an upgradable config and returns its next step; instance data must be
			// bound first.
			return (instance.Data as UpgradableEntityConfigData).NextUpgrade;
		}
		
		public static void AddUpgrade(this PlayerProfile profile, ITimeProvider time, EntityInstance upgradableInstance)
		{
			var upgradeInfo = upgradableInstance.GetUpgradeInfo();
			// Only timed upgrades create a timer. The end stamp is now plus UpgradeTime in Unix
			// seconds, and the skip price is the full speed-up cost in hard currency. An upgrade
			// with zero time adds nothing here.
			if (upgradeInfo.UpgradeTime > 0)
			{
				profile.UpgradesTimers.Add(new UpgradeInfo
				{
					ItemUid = upgradableInstance.Uid,
					untilStamp = time.GetNow().AddSeconds(upgradeInfo.UpgradeTime).ToLongTime(),
					SkipPrice = new PlayerCountable {Key = PlayerProfileUtils.HardCurrencyId, Value = upgradeInfo.SpeedUpFullCost}
				});
			}
		}
		
		/// <summary>
		/// Switches both DataId and Data to the next upgrade config straight away, with no timer
		/// involved.
		/// </summary>
		public static void InstantUpgrade(this PlayerProfile profile, EntityInstance upgradableInstance)
		{
			var upgradeInfo = upgradableInstance.GetUpgradeInfo();
			upgradableInstance.DataId = upgradeInfo.Id;
			upgradableInstance.Data = upgradeInfo;
		}

		public static float GetUpgradeTimeNormalized(this PlayerProfile profile, ITimeProvider timeProvider, EntityInstance instance)
		{
			// Fraction of the upgrade still remaining: 30 seconds left of 120 gives 0.25. With no
			// timer, GetUpgradeTime's -1 makes the result negative.
			return profile.GetUpgradeTime(timeProvider, instance) / instance.GetUpgradeInfo().UpgradeTime;
		}

		public static bool IsDuringUpgrade(this PlayerProfile profile, ITimeProvider timeProvider, EntityInstance instance)
		{
			return profile.GetUpgradeTime(timeProvider, instance) > 0;
		}

		public static int GetSpeedupCost(this PlayerProfile profile, ITimeProvider timeProvider, EntityInstance instance)
		{
			// The cost scales with the remaining fraction and is rounded up, so a full cost of 10
			// at 0.25 gives 2.5 and then 3.
			return Mathf.CeilToInt(instance.GetUpgradeInfo().SpeedUpFullCost * profile.GetUpgradeTimeNormalized(timeProvider, instance));
		}
		
		/// <summary>
		/// Returns -1 for a null argument, a null timer list or no timer for the uid. Otherwise it
		/// returns seconds left, which turn negative after the stamp passes.
		/// </summary>
		public static float GetUpgradeTime(this PlayerProfile profile, ITimeProvider timeProvider, EntityInstance instance)
		{
			if (profile == null || profile.UpgradesTimers == null || instance == null)
				return -1f;
			var info = profile.UpgradesTimers.Find(timer => timer.ItemUid == instance.Uid);
			return info == null ? -1f : (float) (info.untilStamp.ToDateTime() - timeProvider.GetNow()).TotalSeconds;
		}

		/// <summary>
		/// Same lookup as GetUpgradeTime, but missing data gives TimeSpan.Zero instead of -1.
		/// </summary>
		public static TimeSpan GetUpgradeTimeSpan(this PlayerProfile profile, ITimeProvider timeProvider, EntityInstance instance)
		{
			if (profile == null || profile.UpgradesTimers == null || instance == null)
				return TimeSpan.Zero;
			var info = profile.UpgradesTimers.Find(timer => timer.ItemUid == instance.Uid);
			return info == null ? TimeSpan.Zero : info.untilStamp.ToDateTime() - timeProvider.GetNow();
		}
		
		//--- Date Convertation

		public static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public static DateTime ToDateTime(this long date)
		{
			return UnixEpoch.AddSeconds(date);
		}
		
		public static long ToLongTime(this DateTime date)
		{
			// The cast drops fractional seconds, so 10.9 seconds after the epoch becomes 10.
			return (long)(date - UnixEpoch).TotalSeconds;
		}

		public static long ToLongTimeMilliseconds(this DateTime date)
		{
			return (long)(date - UnixEpoch).TotalMilliseconds;
		}

		public static void Apply(PlayerProfile profile, ConfigService configService, UpgradeInfo upgradeInfo)
		{
			// Looks for a dino with the timer's uid, then a weapon. The item is expected to exist,
			// because instance is used below without a null check.
			EntityInstance entity = profile.GetDinoByUid(upgradeInfo.ItemUid);
			if (entity == null)
				entity = profile.GetWeaponByUid(upgradeInfo.ItemUid);

			EntityInstance instance = entity;
			
			UpgradableEntityConfigData oldData = configService.Get<UpgradableEntityConfigData>(instance.DataId);
			// The next config is the first one sharing the old BaseId at one level higher; First
			// throws if there is none. The timer itself is not removed here.
			UpgradableEntityConfigData newData = configService.GetAll<UpgradableEntityConfigData>().First(u => u.Level == oldData.Level+1 && u.BaseId == oldData.BaseId);

			instance.DataId = newData.Id;
			// Wraps the instance in an array so SetConfigs can rebind its Data to the new DataId.
			SetConfigs(new []{instance}, configService);
		}

		public static EntityInstance JsonToEntityInstance(this ConfigService config, string json)
		{
			// The JSON is always read as a DinoInstance first. If its data turns out to be a
			// weapon config, a fresh instance from CreateInstance replaces it and keeps only the
			// Uid, so any other fields from the JSON are dropped.
			EntityInstance instance = JsonConvert.DeserializeObject<DinoInstance>(json);
			instance.Data = config.Get<UpgradableEntityConfigData>(instance.DataId);
			if (instance.Data is WeaponConfigData)
			{
				string oldUid = instance.Uid;
				instance = instance.Data.CreateInstance();
				instance.Uid = oldUid;
			}
			return instance;
		}
		
		public static bool IsAvailable(this OfferConfigData offerConfig, PlayerProfile profile)
        {
            // A null config counts as unavailable; otherwise the offer must be active and its
            // filter must match the profile.
            return offerConfig != null && offerConfig.IsActive && offerConfig.FilterInstance.IsMatch(profile);
        }
        
		public static float GetInterstitalChance(this ConfigService config, PlayerProfile profile)
		{
			// The checks run in order, and any of them can force a chance of 0. The first is a
			// level at or above a positive disable level. The second is revenue, Cents times 0.01,
			// reaching a positive threshold, where 1250 cents is 12.5 and meets a threshold of 10.
			// The third is a level below the minimum. The revenue threshold defaults to
			// float.MaxValue, so the second check does nothing unless it is configured.
			int disableLvl = config.GetDesignInt("InterstitialLevelDisable", 0);
			int minLvl = config.GetDesignInt("InterstitialVideoAdMinLvl", 0);
			if (disableLvl > 0 && profile.GetLvl() >= disableLvl)
				return 0;
			float disableRevenue = config.GetDesignFloat("InterstitialRevenueDisable", float.MaxValue);
			if (disableRevenue > 0 && disableRevenue <= profile.Cents * 0.01f)
				return 0;
			if (profile.GetLvl() < minLvl)
				return 0;
			return config.GetDesignFloat("InterstitialVideoAdChance", 0);
		}
    }
}
