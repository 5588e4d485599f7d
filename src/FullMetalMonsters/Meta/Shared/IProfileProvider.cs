/*
 * Holds the current PlayerProfile and temporary data, updates the profile from JSON, and fetches
 * it asynchronously with optional config-rebind and reload flags. It raises events for profile
 * updates and bought items, and can clean the local save.
 */
using FullMetalMonsters.Matchmaking.Protocol;
using FullMetalMonsters.Meta.Protocol;
using RSG;

namespace FullMetalMonsters.Meta.Shared
{
    public interface IProfileProvider
    {
        PlayerProfile Profile { get; }

        TemporaryProfileData TemporaryData { get; }

        void UpdateProfile(string jsonProfile);
        IPromise<PlayerProfile> GetProfile(bool forceRebindConfigs = false, bool forceReload = false);

        event System.Action<PlayerProfile> ProfileUpdated;
        event System.Action<string> BoughtItem;

        void TriggerUpdate();

        void InvokeBoughtItem(string uid);

        void CleanLocalSave();
    }
}
