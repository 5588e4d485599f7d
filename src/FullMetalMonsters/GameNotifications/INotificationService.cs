/*
 * Shows timed notifications with an icon, a lidText and extra args, in meta or gameplay variants,
 * each with its own enabled flag.
 */
namespace FullMetalMonsters.GameNotifications
{
    public interface INotificationService
    {
        bool MetaEnabled { get; set; }
        bool GameplayEnabled { get; set; }

        void ShowMeta(float time, string iconPath, string lidText, params object[] args);
        void ShowGameplay(float time, string iconPath, string lidText, params object[] args);
    }
}
