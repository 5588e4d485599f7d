/*
 * Assembles a Player from its dino configuration. The physics prefab is instantiated, and config,
 * physics core, material type, bite weapon, abilities and weapons are injected synchronously. The
 * visual view and each weapon view then load asynchronously with renderers off. Those loads are
 * chained into one promise handed to Player.LoadingPromise, whose completion turns the renderers
 * on. Static helpers derive physics prefab paths from view prefab paths by file name.
 */
using System;
using FullMetalMonsters.Core;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Meta.Shared.Commands;
using FullMetalMonsters.Pilot;
using RSG;
using UnityEngine;
using Zenject;
using System.Linq;

namespace FullMetalMonsters.Core
{
    /// <summary>
    /// Будівник гравців (відповідає за створення і конфігурування гравця).
    /// </summary>
    public class PlayerBuilder : IActorSpawner
    {
        [Inject] private ConfigService _configService;
        [Inject] private Player.Factory _playerFactory;
        [Inject] private IViewSpawner _viewSpawner;
        [Inject] private IPhysicSpawner _physicSpawner;
        [Inject] private Weapon.Factory _weaponFactory;
        [Inject] private WeaponPhysic.Factory _weaponPhysicFactory;
        [Inject] private SimulationUpdateService _simulationService;

        [Inject] private GameState _gameState;
        
        /// <summary>
        /// Отримання локального шляху до префабу тіла гравця по локальому шляху до префабу відображення.
        /// </summary>
        /// <param name="prefabPath">Локальний шлях до префабу відображення гравця.</param>
        /// <returns>Локальний шлях до префабу тіла гравця.</returns>
        public static string GetFullPlayerPhysicPrefabPath(string prefabPath)
        {
            // Generated/PlayerView/DinoRexView
            // Assets/Resources/Generated/PlayerPhysic/DinoRexPhysic.prefab
            return "Assets/Resources/Generated/PlayerPhysic/" +
                   System.IO.Path.GetFileNameWithoutExtension(prefabPath).Replace("View", "Physic");
        }

        /// <summary>
        /// Keeps only the file name and replaces every "View" in it with "Physic", so
        /// "Generated/PlayerView/DinoRexView" becomes "Generated/PlayerPhysic/DinoRexPhysic".
        /// </summary>
        public  static string GetPlayerPhysicPrefab(string prefabPath)
        {
            return "Generated/PlayerPhysic/" +
                   System.IO.Path.GetFileNameWithoutExtension(prefabPath).Replace("View", "Physic");
        }
        
        /// <summary>
        /// Отримання локального шляху до префабу тіла зброї по локальому шляху до префабу відображення.
        /// </summary>
        /// <param name="prefabPath">Локальний шлях до префабу відображення зброї.</param>
        /// <returns>Локальний шлях до префабу тіла зброї.</returns>
        public static string GetFullWeaponPhysicPrefabPath(string prefabPath)
        {
            // Generated/WeaponView/DinoRexView
            // Assets/Resources/Generated/WeaponPhysic/DinoRexPhysic.prefab
            return "Assets/Resources/Generated/WeaponPhysic/" +
                   System.IO.Path.GetFileNameWithoutExtension(prefabPath).Replace("View", "Physic");
        }
        /// <summary>
        /// Weapon form of the same rule, rooted at the Resources-relative WeaponPhysic folder.
        /// </summary>
        public static string GetWeaponPhysicPrefabPath(string prefabPath)
        {
            return "Generated/WeaponPhysic/" +
                   System.IO.Path.GetFileNameWithoutExtension(prefabPath).Replace("View", "Physic");
        }


        /// <summary>
        /// Створення гравця.
        /// </summary>
        /// <param name="config">Конфігурація гравця.</param>
        /// <param name="pos">Стартовая позиція гравця.</param>
        /// <param name="rot">Стартове обертання гравця.</param>
        /// <returns>Згенерований гравець.</returns>
        public Player SpawnPlayer(DinoInstance config, Vector3 pos, Quaternion rot)
        {
            var dino = config.GetData();
            // One fixed pilot configuration is used for every dino.
            var pilotConfig = _configService.Get<PilotConfigData>("Id_PilotGirl");
            // The physics prefab falls back to the view prefab when none is set; either one goes
            // through the View-to-Physic name rule.
            var player = _playerFactory.Create(GetPlayerPhysicPrefab(dino.PhysicPrefab ?? dino.ViewPrefab));
            // Config must be injected before the physics core, since InjectPhysic reads it.
            player.InjectConfig(config);
            player.InjectPhysic(_physicSpawner.SpawnPhysic(player, dino.MovementType));
            // Organic and Augmented bodies get Tissue and Mechanical gets Metal. Any other type
            // leaves the physics object's material component unchanged or absent.
            switch (dino.Type)
            {
                case "Organic":
                {
                    var material = ((Component) player.Physic).gameObject;
                    var materialTypeComponent = material.GetComponent<MaterialTypeComponent>();
                    if (materialTypeComponent == null)
                    {
                        materialTypeComponent = material.AddComponent<MaterialTypeComponent>();
                    }
                    materialTypeComponent.Type = MaterialType.Tissue;
                    break;
                }
                case "Augmented":
                {
                    var material = ((Component) player.Physic).gameObject;
                    var materialTypeComponent = material.GetComponent<MaterialTypeComponent>();
                    if (materialTypeComponent == null)
                    {
                        materialTypeComponent = material.AddComponent<MaterialTypeComponent>();
                    }
                    materialTypeComponent.Type = MaterialType.Tissue;
                    break;
                }
                case "Mechanical":
                {
                    var material = ((Component) player.Physic).gameObject;
                    var materialTypeComponent = material.GetComponent<MaterialTypeComponent>();
                    if (materialTypeComponent == null)
                    {
                        materialTypeComponent = material.AddComponent<MaterialTypeComponent>();
                    }
                    materialTypeComponent.Type = MaterialType.Metal;
                    break;
                }
            }
            
            player.transform.position = pos;
            player.transform.rotation = rot;

            // Bite weapon and abilities are set up before any view exists.
            player.InjectBiteWeapon(new BiteWeapon(_simulationService, dino, _gameState));
            player.InjectAbilities(config.GetData().AbilitiesData);

            IPromise loadingPromise = _viewSpawner.SpawnView(dino.ViewPrefab).Then(view =>
            {
                // The view is hidden and stripped of its Rigidbody, CapsuleCollider and
                // DamageReceiver children, so it adds no body or hit volume of its own.
                Utils.SwitchRenderers(view, false);
                view.gameObject.DeleteComponent<Rigidbody>();
                view.gameObject.DeleteComponent<CapsuleCollider>();
                // The loop runs backwards over the children.
                for (var i = view.gameObject.transform.childCount - 1; i >= 0; i--)
                {
                    var child = view.gameObject.transform.GetChild(i);
                    if (child.name.Contains("DamageReceiver"))
                    {
                        GameObject.Destroy(child.gameObject);
                    }
                }
                view.SetSounds(dino);
                player.InjectView(view);
                // The pilot is spawned only when a pose is set. Its load is not part of the chain,
                // so the player can count as loaded before the pilot appears.
                if (!string.IsNullOrEmpty(dino.PilotPose))
                {
                    _viewSpawner.SpawnPilotView(pilotConfig.ViewPrefab).Then(pilot =>
                    {
                        Utils.SwitchRenderers(pilot, false);
                        pilot.transform.SetParent(view.RiderSlot);
                        pilot.transform.Reset();
                        pilot.SetPose(dino.PilotPose);
                    }, UnityEngine.Debug.LogException);
                }
            }, UnityEngine.Debug.LogException);

            // ConvertAll keeps null entries as null, so weapon slot indices match config.Weapons.
            player.InjectFullEquipmentList(config.Weapons.ConvertAll(res =>
            {
                if (res == null) return null;
                var resData = res.GetData();
                var w = _weaponFactory.Create(resData);
                w.InjectPhysic(_weaponPhysicFactory.Create(GetWeaponPhysicPrefabPath(resData.PhysicPrefab ?? resData.ViewPrefab)));
                // Each weapon view load is chained after the previous link, so the final promise
                // resolves only after the player view and every weapon view, in order.
                loadingPromise = loadingPromise.Then(() => _viewSpawner.SpawnWeaponView(resData.ViewPrefab).Then(view =>
                {
                    Utils.SwitchRenderers(view, false);
                    view.SetSounds(resData.SoundBanks);
                    w.InjectView(view);
                }));
                return w;
            }).ToList());

            // Assigning through the setter appends the continuation that marks the player loaded
            // and shows its renderers.
            player.LoadingPromise = loadingPromise;
            return player;
        }
    }
}
