/*
 * Builds the match's scenes and prefabs in code from the names found in the game's config data.
 * RegisterAll loads Config and MapsConfig when their text assets exist. It then registers a
 * location scene for the default and each configured location, one objective variant per
 * MatchObjective name, the fixed Gameplay chain, and a builder for each prefab the configs name.
 * Scene contexts chain by contract: Location has no parent, Gameplay sits under Location, Match
 * under Gameplay and BattleHudUI under Match, so they must be loaded in that order. Template,
 * UiTemplate, Ui and Point make the named objects the builders share.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FullMetalMonsters;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.Meta;
using FullMetalMonsters.Meta.Services;
using FullMetalMonsters.Pilot;
using FullMetalMonsters.Sounds;
using FullMetalMonsters.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using static Start.Scenes;

namespace Start
{
    /// <summary>
    /// The match's scenes and prefabs: the location (and its objective variants), GameplayTutorial,
    /// Gameplay, Match and BattleHudUI, each scene's context a sub-container of the one before, and
    /// the prefabs the match instantiates, named as the config data names them.
    /// </summary>
    public static class MatchScenes
    {
        /// <summary>
        /// Always registered, so a location scene exists even when neither config asset is found.
        /// </summary>
        private const string DefaultLocation = "Tutorial";

        public static void RegisterAll()
        {
            var config = new ConfigService();
            var asset = Resources.Load<TextAsset>("Configs/Config");
            if (asset != null)
            {
                // A missing asset is skipped, and that config stays unloaded.
                config.Load(asset.bytes, "");
            }
            var maps = new MapsConfigsProvider(null);
            var mapsAsset = Resources.Load<TextAsset>("Configs/MapsConfig");
            if (mapsAsset != null)
            {
                maps.Load(mapsAsset.bytes, "");
            }
            // A set, so a location named by both configs, or equal to the default, is registered
            // once; null or empty names are dropped in the loop.
            var locations = new HashSet<string> { DefaultLocation };
            locations.UnionWith(config.GetAll<StartGameplayTutorialConfig>().Select(c => c.Location));
            locations.UnionWith(maps.GetMaps().Select(c => c.Id));
            foreach (var location in locations.Where(l => !string.IsNullOrEmpty(l)))
            {
                SceneManager.Register(location, Location);
                foreach (var objective in System.Enum.GetNames(typeof(MatchObjective)))
                {
                    // Each name adds a scene such as "Tutorial_DOM", and only the DOM variant gets
                    // beacons. The foreach variable is captured fresh per iteration, so each
                    // lambda keeps its own objective.
                    SceneManager.Register(location + "_" + objective, () => Objective(objective == nameof(MatchObjective.DOM)));
                }
            }
            SceneManager.Register("GameplayTutorial", GameplayTutorial);
            SceneManager.Register("Gameplay", Gameplay);
            SceneManager.Register("Match", Match);
            SceneManager.Register("BattleHudUI", BattleHud);

            foreach (var dino in config.GetAll<DinoConfigData>())
            {
                RegisterDino(dino.ViewPrefab, dino.PhysicPrefab);
            }
            foreach (var weapon in config.GetAll<WeaponConfigData>())
            {
                RegisterWeapon(weapon.ViewPrefab, weapon.PhysicPrefab);
            }
            foreach (var pilot in config.GetAll<PilotConfigData>().Where(p => !string.IsNullOrEmpty(p.ViewPrefab)))
            {
                // Pilot view objects are named after the last segment of their path by Template.
                Resources.Register(pilot.ViewPrefab, () => Template<PilotView>(pilot.ViewPrefab).gameObject);
            }
            foreach (var tutorial in config.GetAll<StartGameplayTutorialConfig>())
            {
                foreach (var marker in new[] { tutorial.LookAtPointPrefab, tutorial.MoveToPointPrefab, tutorial.FlyToPointPrefab, tutorial.PreloaderPrefabPath })
                {
                    if (!string.IsNullOrEmpty(marker))
                    {
                        // Tutorial markers are bare game objects named after their path's last
                        // segment.
                        Resources.Register(marker, () => new GameObject(Path.GetFileName(marker)));
                    }
                }
            }
            Resources.Register("SizeController", () =>
            {
                var size = ScriptableObject.CreateInstance<SizeController>();
                // Both keys sit at 1, so the curve evaluates to 1 across 0 to 1.
                size.sizeCurve = new AnimationCurve();
                size.sizeCurve.AddKey(0, 1);
                size.sizeCurve.AddKey(1, 1);
                return size;
            });
            // Gameplay loads this template back for its installer, so it must be registered before
            // that scene is built.
            Resources.Register("Match/ProjectileManager", () => Template<ProjectileManager>("ProjectileManager").gameObject);
            Resources.Register("Match/Marker", MarkerPrefab);
            Resources.Register("Match/HudWeapon", () => UiTemplate<HudWeaponViewModel>("HudWeapon").gameObject);
            Resources.Register("AbilityDefaultElement", () => UiTemplate<HudAbilityButtonViewModel>("AbilityDefaultElement").gameObject);
            Resources.Register("FlightAbilityDefaultElement", FlightAbilityElement);
            Resources.Register("TutorialHUD", TutorialHud);
            Resources.Register("GameplayLoadingUi", GameplayLoadingUi);
            // The post-match screen, over the plain "Meta" backdrop scene that MatchResultVM loads.
            Resources.Register("ResultScreenUI", () => UiTemplate<FullMetalMonsters.Meta.Ui.PostGameScreen.MatchResultVM>("ResultScreenUI").gameObject);
            // The backdrop scene holds only an empty object.
            SceneManager.Register("Meta", () => new GameObject("MetaBackdrop"));
        }

        /// <summary>The monster's body (Generated/PlayerPhysic/...) and its view.</summary>
        private static void RegisterDino(string viewPrefab, string physicPrefab)
        {
            // With no view name, neither the body nor the view is registered.
            if (string.IsNullOrEmpty(viewPrefab))
            {
                return;
            }
            // The body's path comes from the physic name, or from the view name when the physic
            // name is null; an empty physic name is kept as it is.
            Resources.Register(PlayerBuilder.GetPlayerPhysicPrefab(physicPrefab ?? viewPrefab), DinoPhysic);
            Resources.Register(viewPrefab, () => DinoView(viewPrefab));
        }

        /// <summary>The weapon's physic (Generated/WeaponPhysic/...) and its view.</summary>
        private static void RegisterWeapon(string viewPrefab, string physicPrefab)
        {
            if (string.IsNullOrEmpty(viewPrefab))
            {
                return;
            }
            Resources.Register(PlayerBuilder.GetWeaponPhysicPrefabPath(physicPrefab ?? viewPrefab), () =>
            {
                var physic = Template<WeaponPhysic>("WeaponPhysic");
                // The turret is the object itself and the shooting dummy sits at its origin, so
                // both share one position.
                physic._turret = physic.transform;
                physic._shootingDummy = Point(physic.gameObject, "ShootingDummy", Vector3.zero);
                return physic.gameObject;
            });
            Resources.Register(viewPrefab, () =>
            {
                var view = Template<WeaponView>(viewPrefab);
                // The view also gets a SoundPlayer, which the physic does not.
                view.gameObject.AddComponent<SoundPlayer>();
                view._turret = view.transform;
                view._shootingDummy = Point(view.gameObject, "ShootingDummy", Vector3.zero);
                return view.gameObject;
            });
        }

        private static SceneContext Context(string contract, string parent, params MonoInstaller[] installers)
        {
            var context = new GameObject("SceneContext").AddComponent<SceneContext>();
            context.ContractNames = new[] { contract };
            // A null parent means a root context with no parent contracts.
            context.ParentContractNames = parent == null ? new string[0] : new[] { parent };
            // Installers are given when the context is made, so a scene's installers must already
            // exist when Context is called.
            context.Installers = installers;
            return context;
        }

        private static void Location()
        {
            // The root of the chain; every other match scene here names Location or a descendant
            // of it as its parent.
            Context("Location", null);
            var ground = new GameObject("Ground").AddComponent<BoxCollider>();
            // A box 10 high centred at y = -5 puts its top face at y = 0, giving a 1000 by 1000
            // floor.
            ground.center = new Vector3(0, -5, 0);
            ground.size = new Vector3(1000, 10, 1000);
            new GameObject("ViewPoint") { transform = { position = Vector3.up * 400f } }.AddComponent<LocationViewPoint>();
            var corners = new GameObject("MapCorners").AddComponent<MapCornersProvider>();
            Set(corners, "_leftBot", Point(corners.gameObject, "LeftBot", new Vector3(-100, 0, -100)));
            // Corners at (-100, 0, -100) and (100, 0, 100) frame a 200 by 200 map.
            Set(corners, "_rightTop", Point(corners.gameObject, "RightTop", new Vector3(100, 0, 100)));
            var points = new GameObject("TutorialSpawnPoints").AddComponent<TutorialSpawnPoints>();
            Set(points, "_playerSpawnPoint", Point(points.gameObject, "Player", new Vector3(0, 0, -20)));
            // Player and enemy face each other 40 apart on the z axis, with the move-to point
            // between them at the origin.
            Set(points, "_enemySpawnPoint", Point(points.gameObject, "Enemy", new Vector3(0, 0, 20)));
            points.LookAtPoint = Point(points.gameObject, "LookAt", new Vector3(0, 0, 40));
            points.MoveToPoint = Point(points.gameObject, "MoveTo", new Vector3(0, 0, 0));
            points.FlyToPoint = Point(points.gameObject, "FlyTo", new Vector3(0, 20, 20));
        }

        private static void Objective(bool beacons)
        {
            // This context also takes the Location contract, under the base location's, so this
            // scene must be loaded after the location scene.
            Context("Location", "Location");
            var points = new GameObject("SpawnPoints").AddComponent<SpawnPoints>();
            var roots = new List<Transform>();
            for (var team = 0; team < 3; team++)
            {
                var root = Point(points.gameObject, "Team" + team, Vector3.zero);
                // Team t spawns at (30t - 30, 0, 30t - 30): teams 0, 1 and 2 stand at -30, 0 and
                // 30 on both x and z.
                Point(root.gameObject, "Spawn", new Vector3(team * 30 - 30, 0, team * 30 - 30));
                roots.Add(root);
            }
            // The roots are set in team order, Team0 first.
            Set(points, "_teamsRoots", roots);
            if (beacons)
            {
                var provider = new GameObject("Beacons").AddComponent<BeaconsProvider>();
                Set(provider, "_beaconsRoot", provider.transform);
                // The map's one beacon (MapsConfig's DOM preset): its capture sphere and spawn point.
                var beacon = Point(provider.gameObject, "Beacon1", new Vector3(15, 0, 0)).gameObject;
                // A sphere of radius 8 around (15, 0, 0) is the beacon's area; its spawn point at
                // (15, 0, 5) lies 5 away, inside it.
                beacon.AddComponent<SphereCollider>().radius = 8f;
                Set(beacon.AddComponent<Beacon>(), "_spawnPointsRoot", Point(beacon, "Spawn", new Vector3(15, 0, 5)));
            }
        }

        private static void GameplayTutorial()
        {
            // Only a context under the base location; the tutorial scene adds no objects of its
            // own.
            Context("Location", "Location");
        }

        private static void Gameplay()
        {
            var installer = new GameObject("GameplayInstaller").AddComponent<GameplayInstaller>();
            // Loads back the projectile template registered in RegisterAll, so RegisterAll must
            // have run first.
            Set(installer, "_projectileManager", Resources.Load<ProjectileManager>("Match/ProjectileManager"));
            Context("Gameplay", "Location", installer);
            var camera = new GameObject("Main Camera");
            camera.AddComponent<Camera>();
            camera.AddComponent<ThirdPersonCamera>();
        }

        private static void Match()
        {
            // Only a context under Gameplay, carrying the match installer.
            Context("Match", "Gameplay", new GameObject("MatchInstaller").AddComponent<MatchInstaller>());
        }

        private static void BattleHud()
        {
            var canvas = new GameObject("BattleHud");
            canvas.AddComponent<RectTransform>();
            var touch = Ui<TouchInputView>(canvas, "TouchInput");
            Set(touch, "_moveJoystick", Ui<Joystick2Axis>(touch.gameObject, "MoveJoystick"));
            var viewPane = Ui<ViewPane>(touch.gameObject, "ViewPane");
            // A flat sensitivity of 1 across the curve's range, the same shape as the size curve.
            var sensitivity = new AnimationCurve();
            sensitivity.AddKey(0, 1);
            sensitivity.AddKey(1, 1);
            Set(viewPane, "_sensitivityCurve", sensitivity);
            Set(touch, "_viewPane", viewPane);
            var abilities = Ui<HudAbilitesViewModel>(touch.gameObject, "Abilities");
            Set(abilities, "_abilitiesParentTransform", abilities.transform);
            var ui = canvas.AddComponent<UIInstaller>();
            Set(ui, "_touchInputView", touch);
            var matchUi = Ui<MatchUIViewModel>(canvas, "MatchUI");
            // Ally top marks show green and enemy top marks red; the other settings keep their
            // defaults.
            Set(matchUi, "_allyPlayerMarkTopPanelColorSettings", new MatchUIViewModel.PlayerTopMarkSettings { ActiveColor = Color.green });
            Set(matchUi, "_enemyPlayerMarkTopPanelColorSettings", new MatchUIViewModel.PlayerTopMarkSettings { ActiveColor = Color.red });
            Set(ui, "_uiRoot", matchUi);
            // The marker and HUD weapon templates are loaded back from the paths RegisterAll
            // registered.
            Set(ui, "_markerPrefab", Resources.Load<MarkerVM>("Match/Marker"));
            Set(ui, "_hudWeaponPrefab", Resources.Load<HudWeaponViewModel>("Match/HudWeapon"));
            Set(ui, "_crosshair", Ui<CrosshairVM>(canvas, "Crosshair"));
            Set(ui, "_hpBar", Ui<HPBarVM>(canvas, "HPBar"));
            Set(ui, "_damageReceived", Ui<DamageReceivedVM>(canvas, "DamageReceived"));
            Set(ui, "_dominationViewModel", Ui<DominationViewModel>(canvas, "Domination"));
            Set(ui, "_hudTargetPanelViewModel", Ui<HudTargetPanelViewModel>(canvas, "TargetPanel"));
            Set(ui, "_weaponsMarkersRoot", Child<RectTransform>(canvas, "WeaponsMarkers"));
            Set(ui, "_playerMarkersRoot", Child<RectTransform>(canvas, "PlayerMarkers"));
            // The settings panel is told it is in gameplay.
            Set(Ui<MatchSettingsViewModel>(canvas, "MatchSettings"), "_isGameplay", true);
            Ui<SpawnPanelVM>(canvas, "SpawnPanel");
            var map = Ui<ConquestMatchSpawnMapUI>(canvas, "SpawnMap");
            // The spawn map gets a Map child to move and a separate MapImage child.
            Set(map, "_updatableTransform", Child<RectTransform>(map.gameObject, "Map"));
            Set(map, "_mapImage", Child<RectTransform>(map.gameObject, "MapImage"));
            var hud = canvas.AddComponent<PlayerHUDUIInstaller>();
            // The context comes last, once the canvas holds every part, and carries both the UI
            // and player HUD installers under the Match context.
            Context("BattleHudUI", "Match", ui, hud);
        }

        private static Object DinoPhysic()
        {
            // The body that PlayerBuilder's physic path names: a Player component with a
            // rigidbody, a capsule and a root-motion animator.
            var player = Template<Player>("Player");
            var go = player.gameObject;
            go.AddComponent<Rigidbody>();
            go.AddComponent<CapsuleCollider>();
            go.AddComponent<Animator>().applyRootMotion = true;
            var slots = go.AddComponent<PhysicDummiesHolder>();
            // Two weapon slots, both 1 up, matching the view's two slots.
            slots.WeaponSlots = new List<Transform> { Point(go, "Slot0", Vector3.up), Point(go, "Slot1", Vector3.up) };
            var receiver = Child<DamageReceiver>(go, "DamageReceiver");
            // The body: the crosshair, three metres beside the camera, must be able to rest on it.
            receiver.transform.localPosition = Vector3.up * 2f;
            // Centred 2 up with radius 3.5, the hit sphere reaches from 1.5 below the root to 5.5
            // above it.
            receiver.gameObject.AddComponent<SphereCollider>().radius = 3.5f;
            return go;
        }

        private static Object DinoView(string name)
        {
            var view = Template<PlayerView>(name);
            var go = view.gameObject;
            go.AddComponent<Animator>();
            go.AddComponent<SoundPlayer>();
            // Camera attach point 3 up and rider point 2 up. Point places them in world space,
            // which matches local space because the new template sits at the origin.
            Set(view, "_attachCameraTransform", Point(go, "Camera", Vector3.up * 3));
            Set(view, "_riderDummy", Point(go, "Rider", Vector3.up * 2));
            Set(view, "_slots", new List<Transform> { Point(go, "Slot0", Vector3.up), Point(go, "Slot1", Vector3.up) });
            return go;
        }

        private static Object MarkerPrefab()
        {
            var marker = UiTemplate<MarkerVM>("Marker");
            // The marker's arrow is a rect child handed to _arrow.
            Set(marker, "_arrow", Child<RectTransform>(marker.gameObject, "Arrow"));
            return marker.gameObject;
        }

        private static Object FlightAbilityElement()
        {
            var flight = UiTemplate<HudAbilityFlightViewModel>("FlightAbilityDefaultElement");
            // The flight element holds one ordinary ability button view model as its child.
            Set(flight, "_oneButtonVM", Ui<HudAbilityButtonViewModel>(flight.gameObject, "OneButton"));
            return flight.gameObject;
        }

        private static Object TutorialHud()
        {
            var hud = UiTemplate<TutorialHUD>("TutorialHUD");
            var arrow = Point(hud.gameObject, "Arrow", Vector3.zero);
            // The player's eye on the arrow: what it points at.
            arrow.gameObject.AddComponent<TutorialArrow>();
            Set(hud, "_arrowTransform", arrow);
            return hud.gameObject;
        }

        private static Object GameplayLoadingUi()
        {
            var vm = UiTemplate<GameplayLoadingViewModel>("GameplayLoadingUi");
            Set(vm, "_rootGameObject", vm.gameObject);
            // Each dropdown gets a DropdownVM on its own object, which the loading view model
            // holds as _modes and _maps.
            Set(vm, "_modes", Ui<UnityEngine.UI.Dropdown>(vm.gameObject, "Modes").gameObject.AddComponent<DropdownVM>());
            Set(vm, "_maps", Ui<UnityEngine.UI.Dropdown>(vm.gameObject, "Maps").gameObject.AddComponent<DropdownVM>());
            return vm.gameObject;
        }

        private static T Template<T>(string name) where T : Component
        {
            // Named by the last path segment, so "Units/Alpha" makes an object called "Alpha"; no
            // rect transform is added.
            return new GameObject(Path.GetFileName(name)).AddComponent<T>();
        }

        /// <summary>A HUD object: a rect transform and the component.</summary>
        private static T UiTemplate<T>(string name) where T : Component
        {
            var go = new GameObject(name);
            // Added before the component, replacing the plain Transform, so UI components find a
            // rect already in place.
            go.AddComponent<RectTransform>();
            return go.AddComponent<T>();
        }

        /// <summary>A HUD child: a rect transform and the component.</summary>
        private static T Ui<T>(GameObject parent, string name) where T : Component
        {
            var rect = Child<RectTransform>(parent, name);
            // Child makes the rect child, and the component is added on that child's object.
            return rect.gameObject.AddComponent<T>();
        }

        private static Transform Point(GameObject parent, string name, Vector3 position)
        {
            var point = new GameObject(name).transform;
            point.SetParent(parent.transform);
            // Position is set after parenting and in world space, so a point lands at the given
            // coordinates wherever its parent is.
            point.position = position;
            return point;
        }
    }
}
