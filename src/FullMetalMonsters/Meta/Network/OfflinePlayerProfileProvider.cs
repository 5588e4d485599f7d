/*
 * Supplies the player profile from local settings storage instead of a server, and gives fixed
 * metadata for protocol calls. The first request either loads the cached profile or creates a
 * default one. Later requests can reload from the cache or rebind config references. TriggerUpdate
 * reports the profile to analytics before the base notification runs.
 */
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using Zenject;
using RSG;
using FullMetalMonsters.Meta.Shared;
using Grpc.Core;
using Newtonsoft.Json;

namespace FullMetalMonsters.Meta.Network
{
    class OfflinePlayerProfileProvider : PlayerProfileProviderBase, IProtocolMetaProvider
    {
        private AnalyticsDataProvider _analytics;

        [Inject]
        public OfflinePlayerProfileProvider(ConfigService configService, ISettingsStorage settingsStorage, AnalyticsDataProvider analytics) : base(configService, settingsStorage)
        {
            _analytics = analytics;
        }
            
        
        public override IPromise<PlayerProfile> GetProfile(bool forceRebindConfigs, bool forceReload)
        {
            NamedLogger.Log("OfflineProfileProvider", "Requesting profile profile");
            // Profile is null only before the first load, which runs synchronously before the
            // promise is created.
            if (Profile == null)
            {
                NamedLogger.Log("OfflineProfileProvider", "Initial loading profile");
                var cacheProfile = SettingsStorage.Get<CachedProfile>();
                
                NamedLogger.Log("OfflineProfileProvider", $"Profile ver {cacheProfile.Version}");
                
                if (cacheProfile.Profile != null)
                {
                    NamedLogger.Log("OfflineProfileProvider", $"Loading exist profile");
                    // The cached profile object is serialized back to JSON so that it goes through
                    // the same UpdatePlayerProfile path as a JSON profile, together with its
                    // stored version.
                    UpdatePlayerProfile(JsonConvert.SerializeObject(cacheProfile.Profile), cacheProfile.Version);
                }
                else
                {
                    NamedLogger.Log("OfflineProfileProvider", $"Creating new profile");
                    CreateDefault();
                }
            }

            return new Promise<PlayerProfile>((resolve, reject) =>
            {
                // When forceReload is set, the profile is reloaded from the cache and
                // forceRebindConfigs is ignored. In either case the promise resolves inside its
                // executor.
                if (forceReload)
                {
                    NamedLogger.Log("OfflineProfileProvider", "Force reloading profile");
                    var cacheProfile = SettingsStorage.Get<CachedProfile>();

                    UpdatePlayerProfile(JsonConvert.SerializeObject(cacheProfile.Profile), cacheProfile.Version);
                }
                else
                {
                    if (forceRebindConfigs)
                    {
                        NamedLogger.Log("OfflineProfileProvider", "Force rebinding configs");
                        Shared.PlayerProfileUtils.UpdateConfigReferences(Profile, ConfigService);    
                    }
                }
                
                NamedLogger.Log("OfflineProfileProvider", $"Returns {Profile}");
                resolve(Profile);
            });
        }

        public Metadata GetMetadata()
        {
            // Both values are fixed; the client version is the integer 2 written as a string.
            Metadata meta = new Metadata
            {
                {"rpc-secret-id", "Offline secret"},
                {"rpc-client-ver", 2.ToString()}
            };

            return meta;
        }

        public override void TriggerUpdate()
        {
            // Analytics sees the profile before the listeners notified by the base class.
            _analytics.OnProfileUpdated(Profile);
            base.TriggerUpdate();
        }
    }
}
