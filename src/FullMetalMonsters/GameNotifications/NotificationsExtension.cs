/*
 * Extension methods on INotificationService that turn game events into notifications, each pairing
 * an icon resource path with a localization key and its format arguments. Shop, equip and upgrade
 * events go to the hangar area through ShowMeta; spawn failures and kills go to the gameplay area
 * through ShowGameplay. Every call passes -1 as the time, which NotificationsService replaces with
 * the configured default duration.
 */
using UnityEngine;

namespace FullMetalMonsters.GameNotifications
{
    public static class NotificationsExtension
    {
        /// <summary>
        /// The icon paths are resource paths handed to the notification view model for loading; the
        /// Lid constants below are localization keys for the message text.
        /// </summary>
        public const string CompleteIconPath = "Notifications/notifications_complete_icon"; 
        public const string ErrorSpawnIconPath = "Notifications/icn_alert_notification";
        public const string KillNotificationIconPath = "Notifications/icn_killed_notification";

        public const string DinoBoughtLid = "notification_dino_buy";
        public const string OfferBoughtLid = "notification_offer_buy";
        public const string DinoUpgradedLid = "notification_dino_upgrade";
        public const string WeaponBoughtLid = "notification_weapon_buy";
        public const string WeaponUpgradedLid = "notification_weapon_upgrade";
        public const string WeaponEquippedLid = "notification_weapon_equip";
        public const string PilotBoughtLid = "notification_pilot_buy";
        public const string SpawnErrorLid = "notification_error_spawn";
        public const string KillerVictimNotificationLid = "notification_killer_victim_text";
        public const string KillerNotificationLid = "notification_killer_text";
        public const string VictimNotificationLid = "notification_victim_text";

        public static void OfferBought(this INotificationService notificationService,
            Configs.OfferConfigData offerInfo) {
            // The config's LidName is passed as an argument; the view model localizes each
            // argument as a key before formatting the message.
            notificationService.ShowMeta(-1, CompleteIconPath, OfferBoughtLid, offerInfo.LidName);
        }

        public static void DinoBought(this INotificationService notificationService, Configs.DinoConfigData instance) {
            notificationService.ShowMeta(-1, CompleteIconPath, DinoBoughtLid, instance.LidName);
        }

        public static void WeaponBought(this INotificationService notificationService,
            Configs.WeaponConfigData instance) {
            notificationService.ShowMeta(-1, CompleteIconPath, WeaponBoughtLid, instance.LidName);
        }

        public static void PilotBought(this INotificationService notificationService) {
            notificationService.ShowMeta(-1, CompleteIconPath, PilotBoughtLid);
        }

        /// <summary>
        /// Reached only through ShowUpgraded. The entity's data is cast to the upgradable config to
        /// read its name key and level, and both are passed as format arguments.
        /// </summary>
        static void DinoUpgraded(this INotificationService notificationService, Meta.Shared.DinoInstance instance) {
            var settings = (Configs.UpgradableEntityConfigData) instance.Data;
            notificationService.ShowMeta(-1, CompleteIconPath, DinoUpgradedLid, settings.LidName, settings.Level);
        }

        static void WeaponUpgraded(this INotificationService notificationService, Meta.Shared.WeaponInstance instance) {
            var settings = (Configs.UpgradableEntityConfigData) instance.Data;
            notificationService.ShowMeta(-1, CompleteIconPath, WeaponUpgradedLid, settings.LidName, settings.Level);
        }

        public static void WeaponEquipped(this INotificationService notificationService,
            Meta.Shared.WeaponInstance newWeapon, Meta.Shared.WeaponInstance oldWeapon) {
            // A null new or old weapon contributes an empty string argument, so the message still
            // formats when either slot is empty.
            notificationService.ShowMeta(-1, CompleteIconPath, WeaponEquippedLid, newWeapon?.GetData().LidName ?? string.Empty, oldWeapon?.GetData().LidName ?? string.Empty);
        }

        public static void ShowUpgraded(this INotificationService notificationService,
            Meta.Shared.EntityInstance instance) {
            // Anything that is not a DinoInstance is cast to WeaponInstance, so callers must pass
            // one of those two types.
            if (instance is Meta.Shared.DinoInstance)
                DinoUpgraded(notificationService, (Meta.Shared.DinoInstance) instance);
            else
                WeaponUpgraded(notificationService, (Meta.Shared.WeaponInstance) instance);
        }

        public static void ShowCouldNotSpawnOnSlot(this INotificationService notificationService) {
            notificationService.ShowGameplay(-1, ErrorSpawnIconPath, SpawnErrorLid);
        }

        /// <summary>
        /// Picks the message key by which names are non-empty: both, victim only, or killer only;
        /// with neither, no notification is shown.
        /// </summary>
        public static void ShowKilledNotification(this INotificationService notificationService, string victimName, string killerName) {
            var hasVictim = !string.IsNullOrEmpty(victimName);
            var hasKiller = !string.IsNullOrEmpty(killerName);
            if (hasVictim && hasKiller) {
                notificationService.ShowGameplay(-1f, KillNotificationIconPath, KillerVictimNotificationLid, victimName, killerName);
            } else if (hasVictim) {
                notificationService.ShowGameplay(-1f, KillNotificationIconPath, VictimNotificationLid, victimName);
            } else if (hasKiller) {
                notificationService.ShowGameplay(-1f, KillNotificationIconPath, KillerNotificationLid, killerName);
            }
        }
    }
}
