/*
 * Battle button view model. StartMatch shows gameplay loading with the matchmaking service and map
 * configs. When loading resolves, it ends and then begins matchmaking and reports the start to
 * analytics. HasReconnectData exposes the service's reconnect flag to bindings.
 */
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.UI;
using UnityWeld.Binding;
using Zenject;


namespace FullMetalMonsters.Meta.View
{
    [Binding]
    public class HangarBattleViewModel : ViewModelMonoBehaviour
    {
        [Inject]
        private MMService _mmService;

        [Inject]
        private GameplayLoadingProvider _loadingProvider;

        [Inject]
        private Services.IMapsConfigsProvider _mapsConfigs;

        [Inject]
        private AnalyticsDataProvider _analytics;

        [Binding]
        public bool HasReconnectData => _mmService.HasReconnectData();

        [Binding]
        public void StartMatch()
        {
            ConnectionFlow();
        }

        private void ConnectionFlow()
        {
            _loadingProvider.Show(_mmService, _mapsConfigs).Then(loading =>
            {
                // End runs before Begin inside the callback, so both happen only after the loading
                // promise resolves.
                _mmService.End();
                _mmService.Begin();
                
                _analytics.OnMMStarted();
            });
        }
    }
}
