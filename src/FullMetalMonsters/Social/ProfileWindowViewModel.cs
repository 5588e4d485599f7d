/*
 * View models for the profile screen. ProfileWindowViewModel exposes visibility, sign-in state and
 * connect/sign-out commands for three optional social services: Google Play, Game Center and
 * Facebook. Each command runs under the loading overlay and goes through the shared
 * ISocialConnection. Its static AuthInSocial and SignOut helpers are also called by
 * RequestProfileConnectionPopup. The base class, SocialNetworkLinksWindowViewModel, opens
 * community links read from design-variable config. The bound text properties return fixed key
 * strings.
 */
using UnityWeld.Binding;
using Zenject;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Meta;
using FullMetalMonsters.Meta.Ui;
using FullMetalMonsters.Meta.View;
using RSG;
using UnityEngine;

namespace FullMetalMonsters.Social
{
    [Binding]
    public class ProfileWindowViewModel : SocialNetworkLinksWindowViewModel, IScreenUi
    {
        /// <summary>
        /// Optional injection: the field stays null when no Google Play service is bound, and
        /// IsGoogleVisible then hides the Google controls. The Game Center and Facebook fields work
        /// the same way.
        /// </summary>
        [Inject(Optional = true)]
        private IGpgService _googlePlayService;

        [Inject(Optional = true)]
        private IGameCenterService _gameCenterService;

        [Inject(Optional = true)]
        private IFbService _facebookService;

        /// <summary>
        /// Required, unlike the three services, because every sign-in goes through the connection.
        /// </summary>
        [Inject]
        private ISocialConnection _socialConnection;

        [Inject]
        private LoadingViewModel _loadingViewModel;

        public PredefinedConstants.ScreenId ScreenId
        {
            get { return PredefinedConstants.ScreenId.UserProfileScreen; }
        }

        public bool ShowDino
        {
            get { return false; }
        }

        public bool IsBattleAvailable
        {
            get { return true; }
        }
        
        [Binding]
        public string SecondTitle
        {
            get { return "userprofile_second_title"; }
        }


        [Binding]
        public string ConnectProfileDescription
        {
            get { return "userprofile_connect_profile_text"; }
        }


        [Binding]
        public bool IsSocialConnected
        {
            get { return _socialConnection.IsConnected; }
        }


        [Binding]
        public string DisplayName
        {
            // A null username from the connection is shown as an empty string.
            get { return _socialConnection.Username ?? string.Empty; }
        }



        [Binding]
        public bool IsGoogleVisible
        {
            get { return _googlePlayService != null; }
        }

        [Binding]
        public bool IsGoogleAuthorized
        {
            // The null-conditional keeps this false when the service is absent.
            get { return _googlePlayService?.IsAuthenticated ?? false; }
        }

        [Binding]
        public void AuthrorizeInGoogle()
        {
            // ExecuteWithLoading receives a lambda that builds the auth promise, rather than an
            // already started promise.
            _loadingViewModel.ExecuteWithLoading(() => AuthInSocial(_googlePlayService, _socialConnection));
        }

        [Binding]
        public void SignOutGoogle()
        {
            _loadingViewModel.ExecuteWithLoading(() => SignOut(_googlePlayService, _socialConnection));
        }


        [Binding]
        public bool IsGameCenterVisible
        {
            get { return _gameCenterService != null; }
        }

        [Binding]
        public bool IsGameCenterAuthorized
        {
            get { return _gameCenterService?.IsAuthenticated ?? false; }
        }

        [Binding]
        public void AuthrorizeInGameCenter()
        {
            _loadingViewModel.ExecuteWithLoading(() => AuthInSocial(_gameCenterService, _socialConnection));
        }

        [Binding]
        public void SignOutGameCenter()
        {
            _loadingViewModel.ExecuteWithLoading(() => SignOut(_gameCenterService, _socialConnection));
        }


        [Binding]
        public bool IsFacebookVisible
        {
            get { return _facebookService != null; }
        }

        [Binding]
        public bool IsFacebookAuthorized
        {
            get { return _facebookService?.IsAuthenticated ?? false; }
        }

        [Binding]
        public void AuthorizeInFacebook()
        {
            _loadingViewModel.ExecuteWithLoading(() => AuthInSocial(_facebookService, _socialConnection));
        }

        [Binding]
        public void SignOutFacebook()
        {
            _loadingViewModel.ExecuteWithLoading(() => SignOut(_facebookService, _socialConnection));
        }




        /// <summary>
        /// Two steps: the service signs in first, and the profile connection is made only if the
        /// service then reports authenticated. A sign-in that resolves without authenticating, such
        /// as Cancel in the editor popup, ends here successfully with no connection. A rejected
        /// Authenticate skips Connect and passes the rejection on.
        /// </summary>
        internal static IPromise AuthInSocial(ISocialService socialService, ISocialConnection connection)
        {
            return socialService.Authenticate()
                .Then(() => socialService.IsAuthenticated ? connection.Connect(socialService) : Promise.Resolved());
        }

        /// <summary>
        /// Delegates entirely to the connection, which decides whether to clear its own state
        /// before signing the service out.
        /// </summary>
        public static IPromise SignOut(ISocialService socialService, ISocialConnection connection)
        {
            return  connection.SignOut(socialService);
        }
    }


    /// <summary>
    /// Base for windows that offer community links. It extends ChangeNameWindowViewModel and
    /// requires ConfigService to be injected.
    /// </summary>
    public abstract class SocialNetworkLinksWindowViewModel:ChangeNameWindowViewModel
    {
        [Inject]
        private ConfigService _configService;

        public ConfigService ConfigService
        {
            get { return _configService; }
        }

        [Binding]
        public string ConnectSocialDescription
        {
            get { return "userprofile_connect_social_text"; }
        }


        [Binding]
        public void GoTo_Fb()
        { 
            // The URL is read from the LinkToFBCommunity design variable on each click, logged and
            // opened with Application.OpenURL. The VK and Twitter handlers follow the same pattern
            // with their own keys.
            string link = _configService.Get<DesignVariableConfigData>("LinkToFBCommunity").Value;
            Debug.Log("Open FbCommunityLink " + link);
            Application.OpenURL(link);
        }
        [Binding]
        public void GoTo_Vk()
        {
            string link = _configService.Get<DesignVariableConfigData>("LinkToVKCommunity").Value;
            Debug.Log("Open VkCommunityLink " + link);
            Application.OpenURL(link);
        }
        [Binding]
        public void GoTo_Twitter()
        {
            string link = _configService.Get<DesignVariableConfigData>("LinkToTwitterCommunity").Value;
            Debug.Log("Open TwitterCommunityLink " + link);
            Application.OpenURL(link);
        }
    }
}
