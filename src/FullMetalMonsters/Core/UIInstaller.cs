/*
 * Binds the match HUD. Scene components assigned in the inspector are exposed through their view
 * interfaces, marker and weapon widgets come from prefab pools, and touch input is wrapped in a
 * relative input source. The HUD, input and camera services are bound as non-lazy singletons, so
 * the container creates them at start-up even when nothing requests them.
 */
using FullMetalMonsters.Configs;
using FullMetalMonsters.Meta;
using FullMetalMonsters.UI;
using UnityEngine;
using Zenject;

namespace FullMetalMonsters.Core
{
    public class UIInstaller : MonoInstaller
    {
        /// <summary>
        /// Serialized scene references that feed the instance bindings and pools below.
        /// </summary>
        [SerializeField]
        private TouchInputView _touchInputView;

        [SerializeField]
        private MatchUIViewModel _uiRoot;

        [SerializeField]
        private InputViewConfig _viewConfig;

        [SerializeField]
        private MarkerVM _markerPrefab;

        [SerializeField]
        private HudWeaponViewModel _hudWeaponPrefab;

        [SerializeField]
        private CrosshairVM _crosshair;

        [SerializeField]
        private HPBarVM _hpBar;

        [SerializeField]
        private DamageReceivedVM _damageReceived;

        [SerializeField]
        private DominationViewModel _dominationViewModel;

        [SerializeField] private HudTargetPanelViewModel _hudTargetPanelViewModel;

        [SerializeField]
        private RectTransform _weaponsMarkersRoot;

        [SerializeField]
        private RectTransform _playerMarkersRoot;

        public override void InstallBindings()
        {
            Container.BindConfigSingleton<InputViewConfig>().AsSingle();

            Container.Bind<ITouchInputView>().FromInstance(_touchInputView).AsSingle();

            // Ten markers are pre-instantiated from the prefab and parented under the player
            // markers root.
            Container.BindMemoryPool<MarkerVM, MarkerVM.Pool>()
                .WithInitialSize(10)
                .FromComponentInNewPrefab(_markerPrefab)
                .UnderTransform(_playerMarkersRoot);

            // Four weapon widgets are pre-instantiated under the weapons root.
            Container.BindMemoryPool<HudWeaponViewModel, HudWeaponViewModel.Pool>()
                .WithInitialSize(4)
                .FromComponentInNewPrefab(_hudWeaponPrefab)
                .UnderTransform(_weaponsMarkersRoot);

            // TouchInputSource is visible only to RelativeInputSource. Every other IInputSource
            // request gets the RelativeInputSource, which receives the touch source.
            Container.Bind<IInputSource>().To<TouchInputSource>().FromNew().AsSingle().WhenInjectedInto<RelativeInputSource>();
            Container.Bind<IInputSource>().To<RelativeInputSource>().FromNew().AsSingle();

            // FromComponentInHierarchy looks up an existing component in the scene rather than
            // using a serialized field.
            Container.Bind<MatchSettingsViewModel>().FromComponentInHierarchy().AsSingle();
            Container.Bind<IMatchUIView>().To<MatchUIViewModel>().FromComponentInHierarchy().AsSingle();
            Container.Bind<ICrosshairView>().FromInstance(_crosshair).AsSingle();
            // Only the interfaces are bound, so the concrete view type cannot be resolved from
            // this container.
            Container.BindInterfacesTo<HudTargetPanelViewModel>().FromInstance(_hudTargetPanelViewModel).AsSingle();
            Container.Bind<IDamageReceivedView>().FromInstance(_damageReceived).AsSingle();
            Container.Bind<DominationViewModel>().FromInstance(_dominationViewModel).AsSingle();
            // The same touch input view instance also serves as the abilities and weapons HUD
            // view.
            Container.Bind(typeof(IHudAbilitiesView), typeof(IHudWeaponsView)).To<TouchInputView>().FromInstance(_touchInputView).AsSingle();
            Container.Bind<IHpBarVm>().FromInstance(_hpBar).AsSingle();
            Container.BindInterfacesAndSelfTo<DamageUISystem>().FromNew().AsSingle().NonLazy();



            Container.BindInterfacesAndSelfTo<PlayerHudWeaponsViewService>().FromNew().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PlayerHudTargetingViewService>().FromNew().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PlayerHudMatchUiService>().FromNew().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<SpeedmeterUpdate>().FromNew().AsSingle().NonLazy();

            Container.BindInterfacesAndSelfTo<PlayerHudCrosshairService>().FromNew().AsSingle().NonLazy();


            Container.BindInterfacesAndSelfTo<PlayerHudAbilitiesService>().FromNew().AsSingle().NonLazy();


            Container.BindInterfacesAndSelfTo<PlayerMarkers>().FromNew().AsSingle().NonLazy();

            Container.BindInterfacesAndSelfTo<PlayerCameraInput>().FromNew().AsSingle().NonLazy();
            // Each Create call on PlayerInput.Factory builds a new PlayerInput.
            Container.BindFactory<PlayerInput, PlayerInput.Factory>().FromNew();
            Container.BindInterfacesAndSelfTo<PlayerInputService>().FromNew().AsSingle().NonLazy();

            Container.Bind<ISpawnPanelView>().To<SpawnPanelVM>().FromComponentInHierarchy().AsSingle();

            Container.Bind<ConquestMatchSpawnMapUI>().FromComponentInHierarchy().AsSingle();

            Container.BindInterfacesAndSelfTo<PlayerHudStateSwitchService>().FromNew().AsSingle().NonLazy();
        }
    }
}
