// Stand-in for Google Play Games' PlayGamesPlatform (GooglePlayGames): sign-in always answers not signed in.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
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
            return false;
        }

        public void Authenticate(Action<bool, string> callback)
        {
            callback(false, "Not signed in: Google Play Games is not available");
        }

        public void SignOut()
        {
        }

        public string GetUserId()
        {
            return "0";
        }

        public string GetUserDisplayName()
        {
            return string.Empty;
        }
    }
}
