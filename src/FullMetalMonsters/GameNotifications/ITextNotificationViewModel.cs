/*
 * Disposable notification view model initialised through a promise with a lifetime, icon, lidText,
 * variant and args; SetVariant changes the variant afterwards.
 */
using System;
using RSG;

namespace FullMetalMonsters.GameNotifications
{
    public interface ITextNotificationViewModel : IDisposable
    {
        void SetVariant(NotificationVariant variant);

        IPromise Init(float lifeTime, string iconPath, string lidText, NotificationVariant variant, object[] args);
    }
}
