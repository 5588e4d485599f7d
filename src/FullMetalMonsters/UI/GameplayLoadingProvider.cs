/*
 * Builds the gameplay loading screen from the "GameplayLoadingUi" resource and hands back its view
 * model, once the view model has the matchmaking service and the list of map ids.
 */
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.Meta.Services;
using FullMetalMonsters.Meta.Ui;
using RSG;
using UnityEngine;

namespace FullMetalMonsters.UI
{
    public class GameplayLoadingProvider
    {
        private const string path = "GameplayLoadingUi";
        private readonly IResourceFactory _factory;
        public GameplayLoadingProvider(IResourceFactory factory)
        {
            _factory = factory;
        }

        public IPromise<GameplayLoadingViewModel> Show(MMService mmService, IMapsConfigsProvider mapsConfigsProvider)
        {
            // Any other loading screen still open is hidden first, so the two never show at the
            // same time.
            if (LoadingViewModel.instance != null)
            {
                LoadingViewModel.instance.gameObject.SetActive(false);
            }
            return _factory.Instantiate<GameObject>(path).Then(go =>
            {
                

                var viewModel = go.GetComponentInChildren<GameplayLoadingViewModel>();
                // ConvertAll makes a new list, so the caller's map configs are left alone when
                // Inject inserts "Random" into it.
                viewModel.Inject(mmService, mapsConfigsProvider.GetMaps().ConvertAll(conf => conf.Id));
                return Promise<GameplayLoadingViewModel>.Resolved(viewModel);
            });
        }
    }
}
