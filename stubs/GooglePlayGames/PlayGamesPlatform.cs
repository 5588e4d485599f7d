// Stand-in for Google Play Games' PlayGamesPlatform (GooglePlayGames): signs in the local account that GAME_SOCIAL_ACCOUNT names (its name is the user id and the display name); without it, not signed in.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        /// <summary>The environment variable that names the account signed in on this device.</summary>
        public const string AccountVariable = "GAME_SOCIAL_ACCOUNT";

        private string _account;

        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
        }

        public static PlayGamesPlatform Activate()
        {
            UnityEngine.Social.Active = Instance;
            return Instance;
        }

        public bool IsAuthenticated()
        {
            return _account != null;
        }

        public void Authenticate(Action<bool, string> callback)
        {
            var account = Environment.GetEnvironmentVariable(AccountVariable);
            if (string.IsNullOrEmpty(account))
            {
                callback(false, "Not signed in: no account on this device (" + AccountVariable + ")");
                return;
            }
            _account = account;
            callback(true, string.Empty);
        }

        public void SignOut()
        {
            _account = null;
        }

        public string GetUserId()
        {
            return _account ?? "0";
        }

        public string GetUserDisplayName()
        {
            return _account ?? string.Empty;
        }
    }
}
