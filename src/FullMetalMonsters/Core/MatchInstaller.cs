/*
 * Sets up the match scene's dependency container from parameters handed over through a static
 * field, choosing the match implementation, spawn points and network services by match type. Local
 * matches take the same GameplayNetwork and NetworkMatch path as network matches, with an offline
 * provider behind GameplayNetwork. Bot logic, beacons, input, objective, stats and damage systems
 * are bound whatever the match type. Tutorial matches and the single-player fallback are started
 * during installation after the bindings are flushed; network and local matches are not started
 * here.
 */
using FullMetalMonsters.Ai;
using FullMetalMonsters.Ai.States;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.Meta;
using UnityEngine;
using Zenject;

namespace FullMetalMonsters.Core
{
    public class MatchInstaller : MonoInstaller
    {
        /// <summary>
        /// Set before the scene installs and cleared on first use, so each value feeds exactly one
        /// installation; a later install with no new value takes the error path and gets a
        /// single-player match.
        /// </summary>
        public static MatchParameters ExternalMatchParams;

        public override void InstallBindings()
        {
            var needStartMatch = false;
            var isOnline = false;

            if (ExternalMatchParams != null)
            {
                var matchParams = ExternalMatchParams;
                ExternalMatchParams = null;
                // Fills the parameters' own injected members from this container before they are
                // shared as a singleton.
                Container.Inject(matchParams);
                Container.Bind<MatchParameters>().FromInstance(matchParams).AsSingle().NonLazy();
                Container.Bind<BattlePerformanceService>().FromNew().AsSingle().NonLazy();

                if (matchParams.MatchType == MatchType.Network)
                {
                    Container.BindInterfacesAndSelfTo<GameplayNetwork>().FromNew().AsSingle().NonLazy();
                    Container.Bind<IMatch>().To<NetworkMatch>().FromNew().AsSingle();
                    isOnline = true;

                    Container
                        .Bind<ISpawnPointsProvider>()
                        .FromInstance(FindObjectOfType<SpawnPoints>())
                        .AsSingle();
                }
                else if (matchParams.MatchType == MatchType.Local)
                {
                    // Only GameplayNetwork receives the offline provider as its INetworkProvider,
                    // so local play runs through the same GameplayNetwork and NetworkMatch as
                    // network play.
                    Container
                        .Bind<INetworkProvider>()
                        .To<OfflineNetworkService>()
                        .FromNew()
                        .AsSingle()
                        .WhenInjectedInto<GameplayNetwork>()
                        .NonLazy();
                    
                    Container.BindInterfacesAndSelfTo<GameplayNetwork>().FromNew().AsSingle().NonLazy();
                    Container.Bind<IMatch>().To<NetworkMatch>().FromNew().AsSingle();

                    isOnline = true;

                    // Rewritten to Network after the bindings are made, so anything reading
                    // MatchParameters later sees a network match.
                    matchParams.MatchType = MatchType.Network;

                    Container
                        .Bind<ISpawnPointsProvider>()
                        .FromInstance(FindObjectOfType<SpawnPoints>())
                        .AsSingle();
                }
                else if (matchParams.MatchType == MatchType.Tutorial)
                {
                    Container
                        .Bind<IMatch>()
                        .To<TutorialMatch>()
                        .FromNew()
                        .AsSingle()
                        .NonLazy();

                    Container
                        .Bind<ISpawnPointsProvider>()
                        .FromInstance(FindObjectOfType<TutorialSpawnPoints>())
                        .AsSingle();
                }

                Container.Bind<MapCornersProvider>().FromInstance(FindObjectOfType<MapCornersProvider>()).AsSingle();
                needStartMatch = true;
            }
            else
            {
                Debug.LogError("NoMatchParams while match started");
            }

            Container.BindInterfacesAndSelfTo<BotLogicService>().AsSingle();

            if (!needStartMatch)
            {
                // Reached only when no parameters were given: SinglePlayerMatch becomes the
                // IMatch.
                Container.Bind<IMatch>().To<SinglePlayerMatch>().AsSingle().NonLazy();
            }

            var beaconsProvider = FindObjectOfType<BeaconsProvider>();
            Container
                .Bind<IBeaconsProvider>()
                .FromInstance(beaconsProvider)
                .AsSingle();
            Container.BindFactory<PlayerInputControl, PlayerInputControl.Factory>();
            Container.BindConfigSingleton<InputSamplerConfig>().AsSingle();

            Container.BindInterfacesAndSelfTo<MatchObjectiveSystem>().FromNew().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<MatchStatsSystem>().FromNew().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<DamageSystem>().FromNew().AsSingle().NonLazy();

            Container.BindFactory<MatchParameters, IMatchObjective, MatchObjectiveBase.Factory>()
                .FromFactory<MatchObjectiveBase.Factory>();

            Container.BindInterfacesAndSelfTo<BotFsmFactory>().AsSingle();

            // isOnline is set for Network and Local only. For Tutorial and the fallback, bindings
            // are flushed so IMatch can be resolved inside installation, and the match starts at
            // once.
            if (!isOnline)
            {
                Container.FlushBindings();
                Container.Resolve<IMatch>().StartMatch();
            }
        }
    }
}
