/*
 * View model behind one text-notification prefab. Init records whether it belongs to the meta or
 * gameplay area, then sets the lifetime, icon and localized text. It returns a timer promise that
 * resolves after the lifetime; NotificationsService waits on that promise and then calls Dispose
 * to destroy the object. Each bound property raises a change event only when its value actually
 * changes.
 */
using System;
using FullMetalMonsters.Localization;
using FullMetalMonsters.Meta;
using FullMetalMonsters.UI;
using RSG;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;
using Object = UnityEngine.Object;

namespace FullMetalMonsters.GameNotifications
{
    [Binding]
    class TextNotificationViewModel : ViewModelMonoBehaviour, ITextNotificationViewModel {
        [Inject] CoroutineRunner _coroutineRunner;
        Sprite _icon;
        float _lifeTime;
        string _text;
        NotificationVariant _prefabVariant;

        public IPromise Init(float lifeTime, string iconPath, string lidText, NotificationVariant variant, object[] args) {
            // The variant is set first, so the IsMetaNotification and IsGameplayNotification
            // bindings update before the content arrives.
            SetVariant(variant);
            return Init(lifeTime, iconPath, lidText, args);
        }

        IPromise Init(float lifeTime, string iconPath, string lidText, object[] args) {
            LifeTime = lifeTime;
            // Icon is assigned from the load callback whenever a sprite is delivered, so it can
            // appear after the text.
            LoadIconOrTransparency(iconPath, sprite => {
                Icon = sprite;
            });

            var locale = LocalizationManager.Instance.Converter;

            // Each argument is treated as a localization key: it is converted to a string (null
            // becomes empty), localized, and written back into the caller's array before being
            // formatted into the lidText string.
            if (args?.Length > 0) {
                for (int i = 0; i < args.Length; i++) {
                    args[i] = locale.GetString((args[i]?.ToString() ?? string.Empty));
                }
                
                Text = locale.GetString(lidText, args);
            }
            else {
                Text = locale.GetString(lidText);
            }
            
            return _coroutineRunner.StartPromiseTimer(lifeTime);
        }
        
        [Binding]
        public float LifeTime
        {
            get { return _lifeTime; }
            private set {
                // Exact float comparison; setting an equal lifetime raises no change event.
                if (value.Equals(_lifeTime)) return;
                _lifeTime = value;
                OnPropertyChanged(nameof(LifeTime));
            }
        }

        [Binding]
        public string Text {
            get { return _text; }
            set {
                if (value == _text) return;
                _text = value;
                OnPropertyChanged(nameof(Text));
            }
        }

        [Binding]
        public Sprite Icon
        {
            get { return _icon; }
            set {
                if (Equals(value, _icon)) return;
                _icon = value;
                OnPropertyChanged(nameof(Icon));
            }
        }

        [Binding]
        public bool IsMetaNotification => _prefabVariant == NotificationVariant.Meta;

        [Binding]
        public bool IsGameplayNotification => _prefabVariant == NotificationVariant.Gameplay;
        
        public void Dispose() {
            Object.Destroy(gameObject);
        }

        public void SetVariant(NotificationVariant variant) {
            _prefabVariant = variant;
            OnPropertyChanged(nameof(IsMetaNotification));
            OnPropertyChanged(nameof(IsGameplayNotification));
        }
    }
}
