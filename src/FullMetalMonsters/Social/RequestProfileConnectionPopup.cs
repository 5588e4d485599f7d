/*
 * Bound popup asking the player to connect a social account. It mirrors the profile window's
 * per-service visibility, state and commands for optional Google Play, Game Center and Facebook
 * services. It reuses ProfileWindowViewModel.AuthInSocial and SignOut under a loading overlay that
 * is resolved on demand. Show refreshes the bindings, activates the popup and returns a promise
 * that Close resolves. Calling Show again while that promise is pending returns the same promise.
 */
using UnityWeld.Binding;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.Ui;
using FullMetalMonsters.UI;
using RSG;
using Zenject;

namespace FullMetalMonsters.Social
{
    [Binding]
    public class RequestProfileConnectionPopup : ViewModelMonoBehaviour
    {
        /// <summary>
        /// Optional, so the field stays null when no service is bound, and IsGoogleVisible then
        /// reports false.
        /// </summary>
        [Inject(Optional = true)]
        private IGpgService _googlePlayService;

        [Inject(Optional = true)]
        private IGameCenterService _gameCenterService;

        [Inject(Optional = true)]
        private IFbService _facebookService;

        [Inject]
        private ISocialConnection _socialConnection;

        private Promise _waitPromise;

        /// <summary>
        /// Resolved through Utils.TryToResolve on every access instead of being injected.
        /// </summary>
        private LoadingViewModel LoadingViewModel
        {
            get { return Utils.TryToResolve<LoadingViewModel>(); }
        }

        [Binding]
        public bool IsGoogleVisible
        {
            get { return _googlePlayService != null; }
        }

        [Binding]
        public bool IsGoogleAuthorized
        {
            get { return _googlePlayService?.IsAuthenticated ?? false; }
        }

        [Binding]
        public void ConnectGoogle()
        {
            // Reuses the profile window's chain, so a successful sign-in also connects the profile
            // to the service.
            LoadingViewModel.ExecuteWithLoading(() => ProfileWindowViewModel.AuthInSocial(_googlePlayService, _socialConnection));
        }

        [Binding]
        public void SignOutGoogle()
        {
            LoadingViewModel.ExecuteWithLoading(()=>ProfileWindowViewModel.SignOut(_googlePlayService, _socialConnection));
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
        public void ConnectGameCenter()
        {
            LoadingViewModel.ExecuteWithLoading(()=>ProfileWindowViewModel.AuthInSocial(_gameCenterService, _socialConnection));
        }

        [Binding]
        public void SignOutGameCenter()
        {
            LoadingViewModel.ExecuteWithLoading(()=>ProfileWindowViewModel.SignOut(_gameCenterService, _socialConnection));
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
        public void ConnectFacebook()
        {
            LoadingViewModel.ExecuteWithLoading(()=>ProfileWindowViewModel.AuthInSocial(_facebookService, _socialConnection));
        }

        [Binding]
        public void SignOutFacebook()
        {
            LoadingViewModel.ExecuteWithLoading(()=>ProfileWindowViewModel.SignOut(_facebookService, _socialConnection));
        }


        [Binding]
        public void Close()
        {
            gameObject.SetActive(false);
            // Only a pending promise is resolved, so a second Close, or a Close without a Show,
            // does nothing to it.
            if (_waitPromise != null && _waitPromise.CurState == PromiseState.Pending)
            {
                _waitPromise.Resolve();
            }
            // Clearing the field lets the next Show create a fresh promise.
            _waitPromise = null;
        }


        public IPromise Show()
        {
            // Properties are refreshed before activation so the view shows the current sign-in
            // state.
            this.AllProperiesChange();
            gameObject.SetActive(true);
            // Returning the still-pending promise lets several callers waiting on the same open
            // popup all finish on one Close.
            if (_waitPromise != null && _waitPromise.CurState == PromiseState.Pending)
                return _waitPromise;
            return _waitPromise = new Promise();
        }
    }
}
