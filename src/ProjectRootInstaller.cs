using System.Collections.Generic;
using FullMetalMonsters;
using FullMetalMonsters.Ads;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.Core.Preferences;
using FullMetalMonsters.Localization;
using FullMetalMonsters.Meta.Advertisement;
using FullMetalMonsters.Meta.Services;
using FullMetalMonsters.Quality;
using FullMetalMonsters.Social;
using FullMetalMonsters.Sounds;
using FullMetalMonsters.UI;
using RSG;
using UnityEngine;
using Zenject;

public class ProjectRootInstaller : MonoInstaller
{
    [SerializeField] private List<GameEnvConfig> _debugEnvs;
    [SerializeField] private GameEnvConfig _releaseEnv;

    public List<GameEnvConfig> AllEnvs
    {
        get
        {
            var envs = new List<GameEnvConfig>(_debugEnvs);
            envs.Insert(0, _releaseEnv);
            return envs;
        }
    }


    public override void InstallBindings()
    {
        Debug.Log("[LoadingTime] Root installer started:" + Time.realtimeSinceStartup);

        SignalBusInstaller.Install(Container);

            var gameEnv = _debugEnvs[0];
#if UNITY_EDITOR
            if (!Application.isEditor)
#endif
            {
                gameEnv = _releaseEnv;
            }

            Container
                .BindInterfacesAndSelfTo<FullMetalMonsters.Core.SignalBus>().FromInstance(gameObject.AddComponent<FullMetalMonsters.Core.SignalBus>())
                .AsSingle();
            Container.Bind<GameEnvConfig>().To<GameEnvConfig>().FromInstance(gameEnv).AsSingle()
                .NonLazy();
            Debug.Log("Selected Game Env:" + gameEnv.name);

        Container.BindInterfacesAndSelfTo<LocalizationManager>()
            .AsSingle().NonLazy();
  
        Container
            .BindInterfacesAndSelfTo<RuntimeSettingsStorage>()
            .FromNew()
            .AsSingle();

        Container.BindInterfacesAndSelfTo<ConfigService>().AsSingle()
            .NonLazy();
        

        Container.BindInterfacesAndSelfTo<UpdateService>().AsSingle()
            .NonLazy();

        Container.BindInterfacesAndSelfTo<GeneralUpdateService>().AsSingle()
            .NonLazy();

        Container.BindInterfacesAndSelfTo<FastUpdateService>().AsSingle()
            .NonLazy();

        Container.BindInterfacesAndSelfTo<CoroutineRunner>().AsSingle().NonLazy();
     

        Container.Bind<DisposableCoroutineRunner>().AsSingle().WhenInjectedInto<OfflineNetworkService>();

        Container.Bind<DontDestroyOnLoadGO>().To<DontDestroyOnLoadGO>()
            .FromInstance(gameObject.AddComponent<DontDestroyOnLoadGO>());
        Container.Bind<Dispatcher>().To<Dispatcher>()
            .FromInstance(gameObject.AddComponent<Dispatcher>());

      
        Container.BindInterfacesAndSelfTo<MatchResultsService>().AsSingle();

        Container.BindInterfacesAndSelfTo<NetworkService>().AsSingle()
            .NonLazy();

        Container.BindInterfacesAndSelfTo<ResourceFactory>().AsSingle().NonLazy();


        Container.Bind<ISoundManager>().To<SoundManager>()
            .FromNewComponentOn(gameObject).AsSingle();
        
        Container.Bind<MatchSettings>().FromMethod(ic => PlayerPrefsUtils.Get<MatchSettings>(ic.Container.Resolve<ISettingsStorage>())).AsSingle();
   
        Container.BindInterfacesAndSelfTo<FpsCounter>()
            .FromInstance(gameObject.AddComponent<FpsCounter>());

        Container.BindInterfacesAndSelfTo<DeviceQualityManager>()
            .AsSingle()
            .NonLazy();

        Container.BindInterfacesTo<PerformanceStats>()
            .FromInstance(gameObject.AddComponent<PerformanceStats>());
    
        Container.BindInterfacesAndSelfTo<MapsConfigsProvider>().AsSingle().NonLazy();
        Container.BindInterfacesAndSelfTo<GameplayLoadingProvider>().AsSingle();
    
        Container.Bind<PerformanceStats>()
            .FromInstance(gameObject.GetComponent<PerformanceStats>())
            .AsSingle().NonLazy();

        Container.Bind<GameStateMachineService>().To<GameStateMachineService>().FromNew().AsSingle();

        Container.BindInterfacesAndSelfTo<AdsService>()
            .AsSingle();

        Container.BindInterfacesAndSelfTo<AdManager>().AsSingle();

        InstallSocial();

        Promise.UnhandledException += PromiseOnUnhandledException;

        Container.Inject(gameObject.GetComponent<PerformanceStats>());

        Debug.Log("[LoadingTime] Root Installer Finished:" + Time.realtimeSinceStartup);
    }

    private void InstallSocial()
    {
        Container.BindInterfacesAndSelfTo<GooglePlaySocialService>()
            .AsSingle()
            .NonLazy();
    }

    private static void PromiseOnUnhandledException(object sender, ExceptionEventArgs e)
    {
        Debug.LogException(e.Exception);
    }
}
