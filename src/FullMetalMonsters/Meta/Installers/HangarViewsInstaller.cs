/*
 * Registers the hangar scene's services, factories and view models in the Zenject container so
 * they can be injected into one another. Bindings come from components already in the scene, from
 * objects assigned in the inspector, from a Resources asset, or from instances the container
 * creates itself. A few panels assigned in the inspector are bound only for named consumers
 * through WhenInjectedInto. NonLazy bindings are created when the container starts rather than on
 * first request.
 */
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.Facebook;
using FullMetalMonsters.GameServer;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Meta.StoreActions;
using FullMetalMonsters.Meta.View;
using FullMetalMonsters.Social;
using FullMetalMonsters.Store;
using FullMetalMonsters.UI;
using RSG;
using UnityEngine;
using Zenject;

namespace FullMetalMonsters.Meta.Installers
{
    /// <summary>
    /// The serialized fields hold scene objects and prefabs that the bindings below hand to the
    /// container, so they must be assigned in the inspector.
    /// </summary>
    public class HangarViewsInstaller : MonoInstaller
    {
        [SerializeField] private Ui.LoadingViewModel _loadingViewModel;
        [SerializeField] private CameraController _cameraController;
        /// <summary>
        /// Bound with FromInstance, so anything injected with DinoStoreCardView receives this
        /// referenced object itself and not a spawned copy.
        /// </summary>
        [SerializeField] private DinoStoreCardView _dinoStoreCardViewPrefab;
        /// <summary>
        /// Used as a prefab: the container instantiates it once and supplies the ProjectileManager
        /// component of the new object.
        /// </summary>
        [SerializeField] private ProjectileManager _projectileManager;

        [SerializeField] private HangarViewPane _viewPane;
        [SerializeField] private EquipmentWeaponPanelViewModel _dinoWeaponPanel;
        [SerializeField] private EquipmentStoreWeaponPanelViewModel _storeWeaponPanel;
        [SerializeField] private WeaponInfoScreen _weaponInfo;
        [SerializeField] private DinoInfoScreen _dinoInfo;

        public override void InstallBindings()
        {
            Container.BindInterfacesAndSelfTo<TransparencySprite>().AsSingle().NonLazy();
            Container.BindConfigSingleton<GameLogicConfig>().AsSingle();

            Container.BindInterfacesAndSelfTo<SimulationUpdateService>().AsSingle();
            // FromComponentInHierarchy creates nothing and only looks up an existing component, so
            // the scene must already contain a MetaUpdateService.
            Container.Bind<MetaUpdateService>().FromComponentInHierarchy().AsSingle();

            Container.BindInterfacesAndSelfTo<ViewSpawner>().FromNew().AsSingle();
            // Loaded from the Resources path "SizeController", so the asset must exist under that
            // name.
            Container.Bind<UI.SizeController>().FromResource("SizeController").AsSingle();

            Container.BindInterfacesAndSelfTo<PlayerBuilder>().FromNew().AsSingle();
            Container.Bind<GameState>().FromNew().AsSingle();
            // Unlike the singletons, these factories let code build any number of players, views,
            // weapons and physics objects at runtime from a string or config argument.
            Container.BindFactory<string, Player, Player.Factory>().FromFactory<Player.Factory>();
            // This factory returns a promise, so the PlayerView is delivered asynchronously rather
            // than on return.
            Container.BindFactory<string, IPromise<PlayerView>, PlayerView.Factory>().FromFactory<PlayerView.Factory>();
            Container.BindFactory<WeaponConfigData, Weapon, Weapon.Factory>().FromFactory<Weapon.Factory>();
            Container.BindFactory<string, WeaponPhysic, WeaponPhysic.Factory>().FromFactory<WeaponPhysic.Factory>();
            Container.Bind<ClientPlayerStatistic>().FromNew().AsSingle().NonLazy();
            
            Container.BindFactory<Aimer, Aimer.Factory>();

            Container.Bind<ProjectileManager>().FromComponentInNewPrefab(_projectileManager).AsSingle();
            // The settings asset is loaded while bindings are installed, and that single loaded
            // object is what every consumer receives.
            Container.Bind<HangarControlsSettings>().FromInstance(ConfigScriptableObject<HangarControlsSettings>.Load()).AsSingle();

            Container.BindInterfacesAndSelfTo<CameraController>().FromInstance(_cameraController).AsSingle();
            // Scene objects assigned in the inspector, also exposed through every interface they
            // implement.
            Container.BindInterfacesAndSelfTo<HangarViewPane>().FromInstance(_viewPane);
            Container.BindInterfacesAndSelfTo<Ui.LoadingViewModel>().FromInstance(_loadingViewModel);

            Container.BindInterfacesAndSelfTo<OffersService>().FromNew().AsSingle();
            Container.Bind<BuyingPilotPopup>().FromComponentInHierarchy().AsSingle();
            Container.Bind<LevelUpPopupViewModel>().FromComponentInHierarchy().AsSingle();
            Container.Bind<MatchSettingsViewModel>().FromComponentInHierarchy().AsSingle();
            Container.Bind<HeaderBackButtonViewModel>().FromComponentInHierarchy().AsSingle();
            Container.Bind<HeaderPlayerInfoViewModel>().FromComponentInHierarchy().AsSingle();
            Container.Bind<HeaderViewModel>().FromComponentInHierarchy().AsSingle();
            Container.BindInterfacesAndSelfTo<HangarModel>().AsSingle();

            Container.BindInterfacesAndSelfTo<HangarDinoSpawn>().FromNew().AsSingle();
            Container.Bind<DinoStoreCardView>().FromInstance(_dinoStoreCardViewPrefab).AsSingle();
            Container.Bind<HangarStoreViewModel>().FromComponentInHierarchy().AsSingle();
            
            Container.Bind<HangarActiveButtonViewModel>().FromComponentInHierarchy().AsSingle();
            Container.Bind<HangarUpgradeViewModel>().FromComponentInHierarchy().AsSingle();
            Container.Bind<HangarViewModel>().FromComponentInHierarchy().AsSingle();

            // Conditional binding: only EquipmentDinoWeaponViewModel can be injected with this
            // panel through this binding.
            Container.Bind<EquipmentWeaponPanelViewModel>().FromInstance(_dinoWeaponPanel).AsSingle().WhenInjectedInto<EquipmentDinoWeaponViewModel>();
            Container.Bind<EquipmentDinoWeaponViewModel>().FromComponentInHierarchy().AsSingle();
            
            // Both of these consumers receive the same inspector-assigned store weapon panel, and
            // no other type can be given it through this binding.
            Container.Bind<EquipmentStoreWeaponPanelViewModel>().FromInstance(_storeWeaponPanel).WhenInjectedInto<EquipmentStoreWeaponViewModel, EquipmentViewModel>();
            Container.Bind<EquipmentStoreWeaponViewModel>().FromComponentInHierarchy().AsSingle();
            
            Container.Bind<EquipmentViewModel>().FromComponentInHierarchy().AsSingle();

            Container.BindInterfacesAndSelfTo<ScreenWeaponsProvider>().FromNew().AsSingle();
            // Only MetaUIViewModel receives the inspector-assigned WeaponInfoScreen, while
            // DinoInfoScreen is looked up in the scene hierarchy instead.
            Container.Bind<WeaponInfoScreen>().FromInstance(_weaponInfo).AsSingle().WhenInjectedInto<MetaUIViewModel>();
            Container.Bind<DinoInfoScreen>().FromComponentInHierarchy().AsSingle();

            Container.Bind<RootMonoBehaviour>().FromComponentInHierarchy().AsSingle();
            Container.Bind<MetaUIViewModel>().FromComponentInHierarchy().AsSingle();
            Container.Bind<BankScreen>().FromComponentInHierarchy().AsSingle();

            Container.Bind<ProfileWindowViewModel>().FromComponentInHierarchy().AsSingle();

            Container.BindInterfacesAndSelfTo<NavigationTestService>().AsSingle().NonLazy();
        }
    }
}
