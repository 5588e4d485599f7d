/*
 * Tick is called on every frame through the Zenject tickable loop. It collects the due timers from
 * the current profile and removes each one. For each timer, it applies the upgrade through
 * PlayerProfileUtils and shows an upgraded notification. It then triggers a single profile update
 * for the whole batch.
 */
using FullMetalMonsters.Configs;
using FullMetalMonsters.GameNotifications;
using FullMetalMonsters.Meta.Shared;
using Zenject;

namespace FullMetalMonsters.Meta.Services
{
    /// <summary>
    /// Once begun, finishes every timed upgrade whose time has come: the item moves to its next
    /// level, its timer is dropped and the profile is announced as changed.
    /// </summary>
    public class TimersUpdateService : Service, ITickable
    {
        private readonly IProfileProvider _profileProvider;
        private readonly ConfigService _config;
        private readonly ITimeProvider _timeProvider;
        private readonly INotificationService _notificationService;

        public TimersUpdateService(IProfileProvider profileProvider, ConfigService config, ITimeProvider timeProvider,
            INotificationService notificationService)
        {
            _profileProvider = profileProvider;
            _config = config;
            _timeProvider = timeProvider;
            _notificationService = notificationService;
        }

        public void Tick()
        {
            var profile = _profileProvider.Profile;
            // Nothing happens before the service runs, or while there is no profile or no timer
            // list.
            if (!IsRunning || profile?.UpgradesTimers == null)
                return;

            var now = _timeProvider.GetNow().ToLongTime();
            // The due timers are copied into a separate list so that the loop below can remove
            // them from UpgradesTimers without disturbing its own iteration. A stamp equal to now
            // counts as due.
            var finished = profile.UpgradesTimers.FindAll(u => u.untilStamp <= now);
            if (finished.Count == 0)
                return;

            foreach (var upgradeInfo in finished)
            {
                profile.UpgradesTimers.Remove(upgradeInfo);
                var item = profile.GetItemByUid(upgradeInfo.ItemUid);
                // A timer whose item is gone is still dropped, but nothing is applied to the
                // profile and no notification is shown.
                if (item == null)
                    continue;
                PlayerProfileUtils.Apply(profile, _config, upgradeInfo);
                _notificationService.ShowUpgraded(item);
            }

            // Fires once per tick that finds at least one due timer, even if every item was
            // missing.
            _profileProvider.TriggerUpdate();
        }
    }
}
