// Stand-in for the profile server's view of one player: the profile that the shared commands change, with its secret key.
using System;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Meta.Shared;
using Newtonsoft.Json;
using RSG;

namespace Servers
{
    internal class StoredProfile : IProfileProvider
    {
        private readonly ConfigService _config;

        public StoredProfile(string secret, ConfigService config)
        {
            Secret = secret;
            _config = config;
        }

        public string Secret { get; }

        public PlayerProfile Profile { get; private set; }

        public TemporaryProfileData TemporaryData { get; } = new TemporaryProfileData();

        public event Action<PlayerProfile> ProfileUpdated;
        public event Action<string> BoughtItem;

        public string Json => JsonConvert.SerializeObject(Profile);

        public void UpdateProfile(string jsonProfile, int version)
        {
            Profile = ProfileUpdater.Update(jsonProfile, version);
            Profile.UpdateConfigReferences(_config);
            // Every weapon slot of a monster has an entry, as the client's profile has.
            foreach (var dino in Profile.GetDinos())
            {
                while (dino.Weapons.Count < dino.GetData().WeaponSlots.Count)
                {
                    dino.Weapons.Add(null);
                }
            }
        }

        public void UpdateProfile(string jsonProfile)
        {
            UpdateProfile(jsonProfile, ProfileUpdater.WorkedVersion);
        }

        public IPromise<PlayerProfile> GetProfile(bool forceRebindConfigs = false, bool forceReload = false)
        {
            return Promise<PlayerProfile>.Resolved(Profile);
        }

        public void TriggerUpdate()
        {
        }

        public void InvokeBoughtItem(string uid)
        {
        }

        public void CleanLocalSave()
        {
        }
    }
}
