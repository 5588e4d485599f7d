/*
 * Creates player, weapon and pilot views as promises, and adds the physics component that matches
 * a player's movement type. Dependencies arrive through Zenject field injection. SpawnPhysic gives
 * the new component its update service and config right after AddComponent, before its Start runs,
 * so the component can register with the update loop.
 */
using FullMetalMonsters.Configs;
using FullMetalMonsters.Pilot;
using FullMetalMonsters.UI;
using RSG;
using System;
using UnityEngine;
using Zenject;

namespace FullMetalMonsters.Core
{
    internal class ViewSpawner : IViewSpawner, IPhysicSpawner
    {
        [Inject] private PlayerView.Factory _playerViewFactory;
        [Inject] private IResourceFactory _resourceFactory;
        [Inject] private SimulationUpdateService _simulationUpdateService;
        [Inject] private ConfigService _configService;
        [Inject] private SizeController _sizeController;

        public IPromise<PlayerView> SpawnView(string viewId)
        {
            return _playerViewFactory.Create(viewId);
        }

        public IPromise<WeaponView> SpawnWeaponView(string viewId)
        {
            return _resourceFactory.Instantiate<WeaponView>(viewId);
        }

        public IPromise<PilotView> SpawnPilotView(string viewId)
        {
            return _resourceFactory.Instantiate<PilotView>(viewId);
        }

        /// <summary>
        /// Adds the component to the player's own GameObject, where it also receives the Rigidbody,
        /// CapsuleCollider and PhysicDummiesHolder that the base class requires.
        /// </summary>
        public IPlayerPhysic SpawnPhysic(Player player, DinoMovementType movementType)
        {
            switch (movementType)
            {
                case DinoMovementType.Walking:
                    var walkingPlayerPhysic = player.gameObject.AddComponent<WalkingPlayerPhysic>();
                    walkingPlayerPhysic.InjectSimulationUpdateService(_simulationUpdateService);
                    walkingPlayerPhysic.InjectConfig(_configService, _sizeController);
                    return walkingPlayerPhysic;
                case DinoMovementType.Flying:
                    var flyingPlayerPhysic = player.gameObject.AddComponent<FlyingPlayerPhysic>();
                    flyingPlayerPhysic.InjectSimulationUpdateService(_simulationUpdateService);
                    flyingPlayerPhysic.InjectConfig(_configService, _sizeController);
                    return flyingPlayerPhysic;
                // An unknown movement type throws instead of returning null.
                default:
                    throw new ArgumentOutOfRangeException(nameof(movementType), movementType, null);
            }
        }
    }
}
