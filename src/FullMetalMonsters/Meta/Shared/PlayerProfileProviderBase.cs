/*
 * Keeps the current player profile, builds it from JSON through ProfileUpdater, then fans the
 * result out. Subclasses implement GetProfile and call CreateDefault or UpdatePlayerProfile, and
 * each of those ends in TriggerUpdate. TriggerUpdate rebinds config data and pads weapon slots. It
 * then writes the profile to settings storage as a CachedProfile and raises ProfileUpdated. Each
 * of these stages sits in its own try/catch, so a failing stage is logged and the later stages
 * still run.
 */
using System;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.Network;
using Newtonsoft.Json;
using RSG;
using UnityEngine;
using Zenject;

namespace FullMetalMonsters.Meta.Shared
{
	public abstract class PlayerProfileProviderBase : IProfileProvider
	{
		/// <summary>
		/// Storage record written by TriggerUpdate, pairing the profile with the version number it
		/// was saved under.
		/// </summary>
		[Serializable]
		public class CachedProfile
		{
			public int			Version;
			public PlayerProfile Profile;
		}

		[Serializable]
		public class CachedSecretKey
		{
			public string Key;
		}

		/// <summary>
		/// Stays null until UpdatePlayerProfile assigns a parsed profile; Profile hands out this
		/// same instance.
		/// </summary>
		private PlayerProfile		_playerProfile	= null;


		public PlayerProfile		Profile			{ get { return _playerProfile; } }

		public ConfigService		ConfigService	{ get; private set; }
		protected ISettingsStorage	SettingsStorage	{ get; }
		public TemporaryProfileData TemporaryData { get; } = new TemporaryProfileData();

		public event System.Action<PlayerProfile>	ProfileUpdated;
		public event System.Action<string>			BoughtItem;

		public abstract IPromise<PlayerProfile> GetProfile(bool forceRebindConfigs, bool forceReload);


		[Inject]
		public PlayerProfileProviderBase(ConfigService configService, ISettingsStorage settingsStorage)
		{
			ConfigService = configService;
			SettingsStorage = settingsStorage;
		}

		protected void CreateDefault()
		{
			// Both the default profile JSON and its version number come from design variable
			// configs, so the starting profile is driven by config data.
			UpdatePlayerProfile(ConfigService.Get<DesignVariableConfigData>(PlayerProfileUtils.DefaultPlayerProfileId).Value, ConfigService.Get<DesignVariableConfigData>(PlayerProfileUtils.DefaultPlayerProfileVersionId).GetInt(0));
		}

		protected void UpdatePlayerProfile(string jsonProfile, int version)
		{
			NamedLogger.Log(nameof(PlayerProfileProviderBase), $"parsing profile v {version}");
			// The parsed profile replaces the old one before TriggerUpdate runs, so every stage
			// below works on the new instance.
			_playerProfile = ProfileUpdater.Update(jsonProfile, version);
			TriggerUpdate();
		}
		
		public void UpdateProfile(string jsonProfile)
		{
			// Always parses with version 2, the same number TriggerUpdate stores with the cached
			// copy.
			UpdatePlayerProfile(jsonProfile, 2);
		}

		public virtual void TriggerUpdate()
		{
			try {
				NamedLogger.Log(nameof(PlayerProfileProviderBase), "Updating config references");
				_playerProfile.UpdateConfigReferences(ConfigService);
				NamedLogger.Log(nameof(PlayerProfileProviderBase), $"Config references updated");
			}
			catch (Exception e) {
				NamedLogger.Error(nameof(PlayerProfileProviderBase), e, $"Config references updated with errors");
			}
			try
			{
				NamedLogger.Log(nameof(PlayerProfileProviderBase), "Patching missing data");
				// Pads each dino's weapon list with null entries up to its slot count, so code
				// that indexes slots finds one entry per slot; for example, 3 slots holding 1
				// weapon gets 2 nulls added. Lists longer than the slot count are left as they
				// are.
				foreach (DinoInstance dinoInstance in _playerProfile.GetDinos())
				{
					while (dinoInstance.Weapons.Count < dinoInstance.GetData().WeaponSlots.Count)
						dinoInstance.Weapons.Add(null);
				}

				// Dumps the whole profile as JSON at warning level on every update.
				Debug.LogWarning(JsonConvert.SerializeObject(_playerProfile));
				NamedLogger.Log(nameof(PlayerProfileProviderBase), $"Patching missing data finished");
			}
			catch (Exception e)
			{
				NamedLogger.Error(nameof(PlayerProfileProviderBase), e, $"Patching missing data FAILED");
			}
			
			try {
				NamedLogger.Log(nameof(PlayerProfileProviderBase), "Save profile to local cash");
				PlayerPrefsUtils.Set(SettingsStorage,
									 new CachedProfile
									 {
										 Profile	= _playerProfile,
										 Version	= 2
									 });
				NamedLogger.Log(nameof(PlayerProfileProviderBase), $"Save profile to local cash finished");
			}
			catch (Exception e) {
				NamedLogger.Error(nameof(PlayerProfileProviderBase), e, $"Save profile to local cash finished errors");
			}
			
			try {
				NamedLogger.Log(nameof(PlayerProfileProviderBase), "Handle profile update event start");
				// Subscribers receive the same instance held in _playerProfile; an exception
				// thrown by a handler is caught and logged here.
				ProfileUpdated?.Invoke(_playerProfile);
				NamedLogger.Log(nameof(PlayerProfileProviderBase), $"Handle profile update event finish");
			}
			catch (Exception e) {
				NamedLogger.Error(nameof(PlayerProfileProviderBase), e, $"Handle profile update event finish with errors");
			}
		}

		/// <summary>
		/// Null or empty uids are ignored. BoughtItem fires only when GetItemByUid finds the uid in
		/// the hangar or storage; otherwise an error is logged and no event is raised.
		/// </summary>
		public void InvokeBoughtItem(string uid)
		{
			if (string.IsNullOrEmpty(uid)) {
				return;
			}
			if (PlayerProfileUtils.GetItemByUid(_playerProfile, uid) != null) {
				BoughtItem?.Invoke(uid);
			}
			else {
				NamedLogger.Error(nameof(PlayerProfileProviderBase), new Exception("Can't find new Item with Uid: " + uid), $"Handle profile update event finish with errors");
			}
		}

		/// <summary>
		/// Two keys are deleted straight from PlayerPrefsUtils.Storage, while the cached profile,
		/// match settings and saved language are deleted through SettingsStorage.
		/// </summary>
		public virtual void CleanLocalSave()
		{
			PlayerPrefsUtils.Storage.Delete("CurrentTutorialStep");
			PlayerPrefsUtils.Storage.Delete("TermsAccepted");
			PlayerPrefsUtils.Delete<CachedProfile>(SettingsStorage);
			PlayerPrefsUtils.Delete<MatchSettings>(SettingsStorage);
			PlayerPrefsUtils.Delete<Localization.SavedLanguage>(SettingsStorage);
		}
	}
}
