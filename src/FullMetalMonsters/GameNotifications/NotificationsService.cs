/*
 * Spawns a text-notification prefab for each message under the hangar or gameplay root and tracks
 * the live ones in a bound list. Show instantiates through the Zenject container so the view model
 * gets its injected fields, starts it with Init, and removes and destroys it once the promise from
 * Init resolves. MetaEnabled and GameplayEnabled are bound flags that raise change events only
 * when their value changes.
 */
using System.Collections.Generic;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Meta;
using FullMetalMonsters.UI;
using RSG;
using UnityEngine;
using UnityEngine.Serialization;
using UnityWeld.Binding;
using Zenject;

namespace FullMetalMonsters.GameNotifications
{
    [Binding]
    public class NotificationsService : ViewModelMonoBehaviour, INotificationService
    {
        [Inject] DiContainer _diContainer;
        [Inject] ConfigService _configService;

        [FormerlySerializedAs("_textNotificationsRoot")]
        [SerializeField] Transform _hangarNotificationsRoot;
        [SerializeField] Transform _gameplayNotificationsRoot;
        [SerializeField] GameObject _textPrefab;

        [Binding]
        public ObservableList<ITextNotificationViewModel> Notifications { get; } = new ObservableList<ITextNotificationViewModel>();

        bool _gameplayEnabled = true;
        [Binding]
        public bool MetaEnabled { 
            get { return _metaEnabled; } 
            set {
                if (value == _metaEnabled) return;
                _metaEnabled = value;
                OnPropertyChanged(nameof(MetaEnabled));
            }
        }

        [Binding]
        public bool GameplayEnabled { 
            get { return _gameplayEnabled; } 
            set {
                if (value == _gameplayEnabled) return;
                _gameplayEnabled = value;
                OnPropertyChanged(nameof(GameplayEnabled));
            }
        }

        bool _metaEnabled = true;

        public void ShowMeta(float time, string iconPath, string lidText, params object[] args) {
            Show(time, iconPath, lidText, args, _hangarNotificationsRoot, NotificationVariant.Meta);
        }

        public void ShowGameplay(float time, string iconPath, string lidText, params object[] args) {
            Show(time, iconPath, lidText, args, _gameplayNotificationsRoot, NotificationVariant.Gameplay);
        }

        void Show(float time, string iconPath, string lidText, object[] args, Transform root, NotificationVariant variant) {
            // Zero or negative time means the default: the design value
            // notifications_default_time, with 3 as the fallback passed to the lookup. The
            // extension helpers pass -1 to get this.
            if (time <= 0) {
                time = _configService.GetDesignFloat("notifications_default_time", 3f);
            }
            var go        = _diContainer.InstantiatePrefab(_textPrefab, root);
            var newNotification = go.GetComponent<ITextNotificationViewModel>();
            // Init returns a promise that resolves after the lifetime; the notification is then
            // dropped from the list and its GameObject destroyed. Done surfaces any rejection
            // instead of leaving it unhandled.
            newNotification
                .Init(time, iconPath, lidText, variant, args)
                .Then(() => {
                    Notifications.Remove(newNotification);
                    newNotification.Dispose();
                })
                .Done();
            Notifications.Add(newNotification);
        }
    }
}
