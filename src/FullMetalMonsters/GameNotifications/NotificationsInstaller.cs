/*
 * Registers INotificationService with Zenject as a single component taken from a new instance of
 * the Resources prefab at _canvasServicePath. NonLazy makes it get created at install time.
 */
using UnityEngine;
using Zenject;

namespace FullMetalMonsters.GameNotifications
{
    public class NotificationsInstaller : MonoInstaller
    {
        [SerializeField]
        string _canvasServicePath = "Notifications/Root";
        [SerializeField]
        string _textNotificationPath = "Notifications/TextNotification";

        public override void InstallBindings() {
            Container.Bind<INotificationService>()
                .FromComponentInNewPrefabResource(_canvasServicePath)
                .AsSingle()
                .NonLazy();
        }
    }
}
