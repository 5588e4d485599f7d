/*
 * Notification context, with Undefined as the zero default.
 */
namespace FullMetalMonsters.GameNotifications
{
    public enum NotificationVariant
    {
        Undefined,
        Meta,
        Gameplay
    }
}
