/*
 * Wraps the Google Play Games platform as an IGpgService. The constructor builds a client
 * configuration with saved games and the profile OAuth scope, then initialises the shared
 * PlayGamesPlatform instance that every member reads through Instance. Authenticate calls the
 * platform. On success it loads settings and records allow_GP_login as the negated sign-in state
 * before resolving. On failure it rejects with the platform's message. UseAsDefault makes the
 * platform Unity's active Social implementation.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using RSG;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace FullMetalMonsters.Social
{
    using FullMetalMonsters.Core;

    internal class GooglePlaySocialService : IGpgService
    {
        private ISettingsStorage _settingsStorage;
        private PlayGamesPlatform Instance
        {
            get { return PlayGamesPlatform.Instance; }
        }

        public GooglePlaySocialService(ISettingsStorage settingsStorage)
        {
            _settingsStorage = settingsStorage;

            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
                .EnableSavedGames()
                .AddOauthScope("profile")
                .Build();

            PlayGamesPlatform.InitializeInstance(config);
        }


        public string Uid
        {
            get { return Instance.GetUserId(); }
        }

        public string Username
        {
            get { return Instance.GetUserDisplayName(); }
        }

        public bool IsAuthenticated
        {
            get { return Instance.IsAuthenticated(); }
        }

        public SocialServiceIds SocialId
        {
            get { return SocialServiceIds.GP; }
        }

        public IPromise Authenticate()
        {
            // Resolves immediately when already signed in, without calling the platform again.
            if (Instance.IsAuthenticated())
                return Promise.Resolved();

            var res = new Promise();

                Instance.Authenticate((authResult, msg) => {
                    // On success, res resolves only after settings are loaded and the flag is
                    // written, so callers see the updated flag. On failure, msg becomes the
                    // exception text.
                    if (authResult)
                           _settingsStorage.Load()
                               .Then(()=>_settingsStorage.Set("allow_GP_login", !Instance.IsAuthenticated())) // set negative, cause need positive logic, default unauthorized, auth is dirty checker value 
                               .Then(()=>res.Resolve());
                    else
                        res.Reject(new System.Exception( msg));
                });
            // Returned while still pending; it settles from inside the platform callback.
            return res;
        }

        public IPromise SignOut()
        {
            // The flag is written before the sign-in check, so it changes even when nobody was
            // signed in.
            _settingsStorage.Set("allow_GP_login", true);// set negative, cause need positive logic, default unauthorized, auth is dirty checker value 
            if (IsAuthenticated)
            {
                Instance.SignOut();
            }
            return Promise.Resolved();
        }

        public IPromise UseAsDefault()
        {
            // Skips Activate when the platform is already the active social implementation.
            if (UnityEngine.Social.Active != Instance)
            {
                PlayGamesPlatform.Activate();
            }
            return Promise.Resolved();
        }

        public bool IsAutoAuthAllow
        {
            get { return !_settingsStorage.Get("allow_GP_login"); }
        }
    }
}
