/*
 * Implements IGpgService for the editor by asking the user through a popup instead of contacting
 * Google Play. Authenticate shows a connect/cancel dialog and sets IsAuthenticated from the
 * choice. It then loads the settings storage and stores allow_GP_login as the negation of the
 * result. SignOut sets that flag back to true. IsAutoAuthAllow reads the negated flag, so
 * automatic sign-in is allowed after a successful connect. Uid and Username throw until the user
 * is authenticated, then return the device identifier and name.
 */
using System.Collections.Generic;
using System.Security.Authentication;
using FullMetalMonsters.Core;
using FullMetalMonsters.Popups;
using RSG;
using UnityEngine;

namespace FullMetalMonsters.Social
{
    internal class GoogleEditorSocialService : IGpgService
    {
        private readonly ISettingsStorage _settingsStorage;
        private readonly IGeneralPopupService _popupService;

        public GoogleEditorSocialService(ISettingsStorage settingsStorage, IGeneralPopupService popupService)
        {
            _settingsStorage = settingsStorage;
            _popupService = popupService;
        }

        /// <summary>
        /// Static switch kept in PlayerPrefsUtils storage. Only the key's presence matters, so
        /// false deletes the key rather than storing 0.
        /// </summary>
        public static bool IsEditorAuthAllowing
        {
            get { return PlayerPrefsUtils.Storage.Has("IsEditorAuthAllowing"); }
            set
            {
                if (value)
                {
                    PlayerPrefsUtils.Storage.Set("IsEditorAuthAllowing", 1);
                }
                else
                {
                    PlayerPrefsUtils.Storage.Delete("IsEditorAuthAllowing");
                }
            }
        }

        public string Uid
        {
            get
            {
                // Throws rather than returning an empty id, so callers must check IsAuthenticated
                // first. Username behaves the same way.
                if (!IsAuthenticated)
                {
                    throw new AuthenticationException("GoogleEditorSocialService");
                }
                return SystemInfo.deviceUniqueIdentifier;
            }
        }

        public string Username
        {
            get
            {
                if (!IsAuthenticated)
                {
                    throw new AuthenticationException("GoogleEditorSocialService");
                }
                return SystemInfo.deviceName;
            }
        }

        public bool IsAuthenticated { get; set; }

        public SocialServiceIds SocialId
        {
            get { return SocialServiceIds.GP; }
        }

        public IPromise Authenticate()
        {
            // When already authenticated, resolves without showing the popup.
            if (IsAuthenticated)
                return Promise.Resolved();

            // Example: pressing CONNECT sets IsAuthenticated to true and stores allow_GP_login as
            // false, so IsAutoAuthAllow becomes true. Cancel stores true instead. The Set runs
            // only after Load completes, and a rejected popup promise skips both steps.
            return _popupService.ShowErrorPopup("CONNECT TO GP", "DO YOU WANT TO CONNECT?",new Dictionary<PopupButton, string>(){
                                        { PopupButton.Ok, "CONNECT" },
                                        { PopupButton.Cancel, "CANCEL" }})
                .Then(button => IsAuthenticated = button == PopupButton.Ok)
                .Then(() => _settingsStorage.Load())
                .Then(() => _settingsStorage.Set("allow_GP_login", !IsAuthenticated)); // set negative, cause need positive logic, default unauthorized, auth is dirty checker value 

        }

        public IPromise SignOut()
        {
            // Written before the flag is cleared, so automatic sign-in is turned off even if the
            // user was not signed in.
            _settingsStorage.Set("allow_GP_login", true);// set negative, cause need positive logic, default unauthorized, auth is dirty checker value 
            IsAuthenticated = false;
            return Promise.Resolved();
        }

        public IPromise UseAsDefault()
        {
            return Promise.Resolved();
        }

        public bool IsAutoAuthAllow
        {
            get { return !_settingsStorage.Get("allow_GP_login"); }
        }
    }
}
