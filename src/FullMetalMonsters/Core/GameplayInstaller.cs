/*
 * Sets up the gameplay scene's dependency container. It binds player statistics, update services,
 * view spawning, player building, the camera, factories for players, views, weapons and aimers,
 * the projectile manager, game state, the gameplay service, two config singletons and a view
 * point. After the bindings exist, Start resolves the performance analyzer and opens a "Gameplay"
 * session.
 */
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.GameServer;
using FullMetalMonsters.Quality;
using FullMetalMonsters.UI;
using UnityEngine;
using Zenject;
using FullMetalMonsters.Meta;
using FullMetalMonsters.Configs;


namespace FullMetalMonsters.Core
{
    public class GameplayInstaller : MonoInstaller
    {
        [SerializeField] private ProjectileManager _projectileManager;
        public override void Start()
        {
            base.Start();
            
            // This is resolved in Start rather than in InstallBindings, which only declares
            // bindings and does not build any objects.
            var analyticsService = Container.Resolve<IPerformanceAnalyzer>();
            analyticsService.StartSession("Gameplay");
        }
        
        

        private void OnDestroy()
        {
        }

        public override void InstallBindings()
        {
            // NonLazy bindings are created when the container is built, not on first request.
            Container.Bind<ClientPlayerStatistic>().FromNew().AsSingle().NonLazy();
            
            Container.BindInterfacesAndSelfTo<LateUpdateService>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<SimulationUpdateService>().AsSingle().NonLazy();
            
            Container.BindInterfacesAndSelfTo<ViewSpawner>().FromNew().AsSingle();
            
            Container.Bind<SizeController>().FromResource("SizeController").AsSingle();
            Container.BindInterfacesAndSelfTo<PlayerBuilder>().FromNew().AsSingle();
            
            Container.Bind<ICameraController>().FromComponentInHierarchy().AsSingle();
            
            Container.BindFactory<string, Player, Player.Factory>().FromFactory<Player.Factory>();
            // The view factory returns a promise, so a PlayerView is only usable once that promise
            // resolves.
            Container.BindFactory<string, RSG.IPromise<PlayerView>, PlayerView.Factory>().FromFactory<PlayerView.Factory>();
            Container.BindFactory<WeaponConfigData, Weapon, Weapon.Factory>().FromFactory<Weapon.Factory>();
            Container.BindFactory<string, WeaponPhysic, WeaponPhysic.Factory>().FromFactory<WeaponPhysic.Factory>();

            Container.BindFactory<Aimer, Aimer.Factory>();
           
            // A new instance of the serialized prefab is spawned, and its ProjectileManager
            // component is shared as the single instance, so the field must be assigned in the
            // inspector.
            Container.Bind<ProjectileManager>().FromComponentInNewPrefab(_projectileManager).AsSingle();

            Container.Bind<GameState>().FromNew().AsSingle();

            Container.BindInterfacesAndSelfTo<GameplayService>().AsSingle().NonLazy();
            
            Container.BindConfigSingleton<DominationConfigData>().AsSingle();
            Container.BindConfigSingleton<GameLogicConfig>().AsSingle();
            
            // If the scene has a view point, it is used. Otherwise one is created 400 units above
            // the origin looking straight down, so the binding below always gets a non-null
            // instance.
            var viewPoint = FindObjectOfType<LocationViewPoint>();
            
            if (viewPoint == null)
            {
                viewPoint = new GameObject
                {
                    transform =
                    {
                        position = Vector3.up * 400f,
                        rotation = Quaternion.LookRotation(Vector3.down)
                    }
                }.AddComponent<LocationViewPoint>();
            }
            
            Container.Bind<LocationViewPoint>().FromInstance(viewPoint).AsSingle();
        }
    }
}
