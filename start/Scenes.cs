/*
 * Builds in code the prefabs and scenes that the game asks for by name, with their components and
 * serialized fields. RegisterAll gives Resources a builder for each prefab path and SceneManager
 * one for each scene, and registers the icon sprites from the config at that moment. Builders fill
 * private serialized fields through Set and make children with Node and Child. Program sets the
 * two port fields before RegisterAll, and ProjectContextPrefab copies them when it runs.
 * Navigation gives every tutorial control its own x position from the shared _places counter, and
 * TutorialArrow finds the control under the arrow by that position.
 */
using System.IO;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using FullMetalMonsters;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.GameNotifications;
using FullMetalMonsters.Meta;
using FullMetalMonsters.Meta.Installers;
using FullMetalMonsters.Meta.Ui;
using FullMetalMonsters.Meta.StoreActions;
using FullMetalMonsters.Meta.View;
using FullMetalMonsters.UI;
using FullMetalMonsters.Popups;
using FullMetalMonsters.Social;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityWeld.Binding;
using Zenject;

namespace Start
{
    /// <summary>
    /// The scenes and prefabs that the code loads by name, built as the editor would have saved
    /// them: the objects, their components and their serialized fields.
    /// </summary>
    public static class Scenes
    {
        /// <summary>The address of the stand-in servers.</summary>
        public const string ServerAddress = "127.0.0.1";
        /// <summary>
        /// Program overwrites both ports with those of the servers it has started, before
        /// RegisterAll. ProjectContextPrefab reads them each time it builds the context.
        /// </summary>
        public static int ProfileServerPort = 50013;
        public static int MatchmakingPort = 50053;

        /// <summary>The places on the screen given to the tutorial's controls so far.</summary>
        private static int _places;

        /// <summary>
        /// Program calls this once, before loading any scene. Some builders load other names:
        /// NotificationsPrefab loads Notifications/TextNotification, Bootstrap loads UI/Loading and
        /// HangarUI loads Hangar/ProjectileManager, so each depends on that name being registered
        /// here.
        /// </summary>
        public static void RegisterAll()
        {
            Resources.Register("ProjectContext", ProjectContextPrefab);
            Resources.Register("UI/Loading", LoadingPrefab);
            SceneManager.Register("Bootstrap", Bootstrap);
            SceneManager.Register("HangarUI", HangarUI);
            Resources.Register("Hangar/ProjectileManager", () => Template<ProjectileManager>("ProjectileManager"));
            Resources.Register("SizeController", () => ScriptableObject.CreateInstance<SizeController>());
            // TermsOfUsePopup, TextNotification and PopupsRoot pass true and are saved active. The
            // popups after them take Popup's default and are saved hidden.
            Resources.Register("TermsOfUsePopup", () => Popup<TermsOfUsePopup>("TermsOfUsePopup", true));
            Resources.Register("Notifications/Root", NotificationsPrefab);
            Resources.Register("Notifications/TextNotification", () => Popup<TextNotificationViewModel>("TextNotification", true));
            Resources.Register("Popups/Root", () => Popup<PopupsService>("PopupsRoot", true));
            Resources.Register("Popups/ErrorPopup", () => Popup<ErrorPopupViewModel>("ErrorPopup"));
            Resources.Register("Popups/UpgradeConflictPopup", UpgradeConflictPrefab);
            Resources.Register("Popups/BadConnection", () => Popup<BadConnectionViewModel>("BadConnection"));
            Resources.Register("Popups/Reconnect", () => Popup<ReconnectionViewModel>("Reconnect"));
            Resources.Register("Popups/YouDeadPopup", () => Popup<YouDeadPopup>("YouDeadPopup"));
            Resources.Register("Popups/SaveSyncConflictPopup", () => Popup<ProfileConnectionConflictPopup>("SaveSyncConflictPopup"));
            Resources.Register("Popups/OfferPopup", () => Popup<OfferScreenPopup>("OfferPopup"));
            Resources.Register("Popups/BonusPopup", () => Popup<BonusPopup>("BonusPopup"));
            Resources.Register("Popups/RateUsPopup", () => Popup<RateUsPopupViewModel>("RateUsPopup"));
            Resources.Register("Popups/VideoAdsRewardPopup", () => Popup<VideoAdsPopup>("VideoAdsRewardPopup"));
            Resources.Register("Popups/ConfirmExitPopup", () => Popup<ConfirmExitPopupViewModel>("ConfirmExitPopup"));
            Resources.Register("Popups/RequestProfileSyncPopup", () => Popup<RequestProfileConnectionPopup>("RequestProfileSyncPopup"));
            // Icons are registered now, not on first load. RegisterIcons reads Configs/Config at
            // once, so that asset must already be loadable when RegisterAll runs.
            RegisterIcons();
            // The hangar's stand shows the monsters and weapons with the match's prefabs.
            MatchScenes.RegisterAll();
            CheatScenes.RegisterAll();
        }

        /// <summary>
        /// A blank sprite for the transparency placeholder, for each icon the config names and for
        /// the icons the code names.
        /// </summary>
        private static void RegisterIcons()
        {
            // A fresh ConfigService, apart from the one in the container, read only to learn the
            // icon paths.
            var config = new ConfigService();
            config.Load(Resources.Load<TextAsset>("Configs/Config").bytes, "");
            var paths = new List<string> { config.Get<DesignVariableConfigData>("PathToTransparencySprite").Value };
            // The upgrade conflict popup's parameter icons.
            paths.AddRange(new[] { "hp", "bite_damage", "bite_range", "speed" }.Select(p => $"Ui/Icons/icn_dino_{p}_40x40"));
            // Every public string field whose name ends in IconPath counts, on every entity of the
            // config, and null or empty paths are skipped. For example, an entity whose IconPath
            // holds "a" and whose SmallIconPath is empty adds just "a".
            foreach (var entity in config.GetAll<EntityWithId>())
            {
                paths.AddRange(entity.GetType().GetFields()
                    .Where(f => f.FieldType == typeof(string) && f.Name.EndsWith("IconPath"))
                    .Select(f => (string)f.GetValue(entity))
                    .Where(path => !string.IsNullOrEmpty(path)));
            }
            // Distinct registers a path that several entities name only once. Each lambda keeps
            // its own path, since foreach gives every pass a new variable, and makes an empty
            // Sprite named after that path.
            foreach (var path in paths.Distinct())
            {
                Resources.Register(path, () => new Sprite { name = path });
            }
        }

        /// <summary>
        /// The project context: the root, meta, popups, notifications and cheats installers, with
        /// the environment config and the application config beside them.
        /// </summary>
        private static Object ProjectContextPrefab()
        {
            var root = new GameObject("ProjectContext");
            var context = root.AddComponent<ProjectContext>();

            var env = new GameObject("GameEnv").AddComponent<GameEnvConfig>();
            env.transform.SetParent(root.transform);
            // The profile, matchmaking and Photon servers all use the loopback address; only the
            // ports differ.
            env.ProfileServerAddress = ServerAddress;
            env.ProfileServerPort = ProfileServerPort;
            env.MMServerAddress = ServerAddress;
            env.MMPort = MatchmakingPort;
            env.PhotonServerAddress = ServerAddress;
            env.FailoverServers = new List<string>();
            // The certificates are read from disk each time the prefab is built. File.ReadAllText
            // throws if a file is missing, and the build fails with it.
            env.RootCert = new TextAsset(File.ReadAllText(Servers.StandInServers.CertPath("ca.pem")));
            env.PrivateCert = new TextAsset(File.ReadAllText(Servers.StandInServers.CertPath("client.pem")));
            env.PrivateKey = new TextAsset(File.ReadAllText(Servers.StandInServers.CertPath("client-key.pem")));
            env.AppmetricaConfig = ScriptableObject.CreateInstance<AppmetricaConfig>();

            var rootInstaller = root.AddComponent<ProjectRootInstaller>();
            // The release slot and the debug list both hold this one env, so whichever one the
            // installer picks, it gets these addresses and certificates.
            Set(rootInstaller, "_releaseEnv", env);
            Set(rootInstaller, "_debugEnvs", new List<GameEnvConfig> { env });
            var meta = root.AddComponent<InitialMetaInstaller>();
            root.AddComponent<ApplicationConfig>();
            var popups = root.AddComponent<PopupsInstaller>();
            var notifications = root.AddComponent<NotificationsInstaller>();
            var cheats = root.AddComponent<CheatsInstaller>();
            // ApplicationConfig is added to the root but stays out of this list. Zenject runs the
            // listed installers in this order.
            context.Installers = new List<MonoInstaller> { rootInstaller, meta, popups, notifications, cheats };
            return root;
        }

        private static Object LoadingPrefab()
        {
            var go = new GameObject("Loading");
            var vm = go.AddComponent<LoadingViewModel>();
            // Here the whole prefab root is the target object. HangarUI's loading view targets a
            // child that starts inactive instead.
            Set(vm, "_targetGameObject", go);
            Set(vm, "_progress", Child<Slider>(go, "Progress"));
            Set(vm, "_progresstext", Child<Text>(go, "ProgressText"));
            return go;
        }

        /// <summary>A prefab of one view model on its root; popups are saved hidden.</summary>
        private static Object Popup<T>(string name, bool active = false) where T : Component
        {
            var go = new GameObject(name);
            go.AddComponent<T>();
            go.SetActive(active);
            return go;
        }

        private static Object NotificationsPrefab()
        {
            var go = new GameObject("NotificationsRoot");
            var service = go.AddComponent<NotificationsService>();
            Set(service, "_hangarNotificationsRoot", Node(go, "Hangar").transform);
            Set(service, "_gameplayNotificationsRoot", Node(go, "Gameplay").transform);
            // The text prefab comes through Resources, so it is the TextNotification made by its
            // own registered builder.
            Set(service, "_textPrefab", Resources.Load<GameObject>("Notifications/TextNotification"));
            return go;
        }

        private static Object UpgradeConflictPrefab()
        {
            // Built through Popup, so the prefab is saved inactive; the two info panels are its
            // children.
            var go = (GameObject)Popup<UpgradeConflictPopupViewModel>("UpgradeConflictPopup");
            var popup = go.GetComponent<UpgradeConflictPopupViewModel>();
            Set(popup, "_duringUpgradeViewModel", Child<UpgradeConflictInstanceInfo>(go, "DuringUpgrade"));
            Set(popup, "_newUpgradeViewModel", Child<UpgradeConflictInstanceInfo>(go, "NewUpgrade"));
            return go;
        }

        private static void Bootstrap()
        {
            // The SceneContext gets no installers. MetaLoader receives the Loading prefab, which
            // relies on UI/Loading being registered, and the canvas's transform.
            new GameObject("SceneContext").AddComponent<SceneContext>();
            var canvas = new GameObject("Canvas");
            var loader = new GameObject("MetaLoader").AddComponent<MetaLoader>();
            Set(loader, "_loadingResource", Resources.Load<GameObject>("UI/Loading"));
            Set(loader, "_rootTransform", canvas.transform);
        }

        /// <summary>
        /// The hangar's interface: the screens, the header, the store and equipment panels, the
        /// hangar's camera and stand, and its scene context with the hangar's installers.
        /// </summary>
        private static void HangarUI()
        {
            // The scene context runs the views and presenters installers. The views installer's
            // fields are set at the end, once the objects they refer to exist.
            var context = new GameObject("SceneContext").AddComponent<SceneContext>();
            var views = context.gameObject.AddComponent<HangarViewsInstaller>();
            var presenters = context.gameObject.AddComponent<MetaPresentersInstaller>();
            context.Installers = new List<MonoInstaller> { views, presenters };

            var loading = new GameObject("HangarLoading").AddComponent<LoadingViewModel>();
            var loadingScreen = Node(loading.gameObject, "Screen");
            // The Screen child starts inactive, and the view model targets this child rather than
            // the HangarLoading root.
            loadingScreen.SetActive(false);
            Set(loading, "_targetGameObject", loadingScreen);
            Set(loading, "_progress", Child<Slider>(loadingScreen, "Progress"));
            Set(loading, "_progresstext", Child<Text>(loadingScreen, "ProgressText"));

            var hangarRoom = new GameObject("Hangar");
            hangarRoom.AddComponent<HangarView>();
            var camera = Child<CameraController>(hangarRoom, "CameraRig");
            // _camera takes the Camera's transform, not the Camera component.
            Set(camera, "_camera", Child<Camera>(camera.gameObject, "Camera").transform);
            var stand = Child<DinoView>(hangarRoom, "DinoStand");
            // Each field gets a child named after it without the underscore: for example,
            // _smallCamera gets the child smallCamera.
            foreach (var point in new[] { "_viewPoint", "_smallCamera", "_mediumCamera", "_bigCamera", "_giantCamera" })
            {
                Set(stand, point, Node(stand.gameObject, point.TrimStart('_')).transform);
            }
            Child<MetaUpdateService>(hangarRoom, "MetaUpdate");

            var ui = new GameObject("MetaUI");
            ui.AddComponent<Canvas>();
            ui.AddComponent<RootMonoBehaviour>();
            var pane = Child<HangarViewPane>(ui, "ViewPane");
            var header = Child<HeaderViewModel>(ui, "Header");
            Child<HeaderPlayerInfoViewModel>(header.gameObject, "PlayerInfo");
            var back = Child<HeaderBackButtonViewModel>(header.gameObject, "BackButton");
            // One control may carry several entries on one TutorialElement, and the back button
            // leads from three screens. Each call moves the control to a new place, so it ends at
            // the place of the last call.
            Navigation(back.gameObject, PredefinedConstants.ScreenId.EquipmentScreen, PredefinedConstants.ScreenId.HangarScreen, null);
            Navigation(back.gameObject, PredefinedConstants.ScreenId.DinoInfoScreen, PredefinedConstants.ScreenId.HangarScreen, null);
            Navigation(back.gameObject, PredefinedConstants.ScreenId.WeaponInfoScreen, PredefinedConstants.ScreenId.EquipmentScreen, null);
            var pilotButton = Child<PilotButtonViewModel>(header.gameObject, "PilotButton");
            Navigation(pilotButton.gameObject, PredefinedConstants.ScreenId.HangarScreen, PredefinedConstants.ScreenId.PilotsPopup, "openPilotButton");
            // Only the hangar screen starts enabled; the other screens made by Screen pass false.
            var hangar = Screen<HangarViewModel>(ui, "HangarScreen", true);
            Child<HangarActiveButtonViewModel>(hangar.gameObject, "ActiveButton");
            var upgrade = Child<HangarUpgradeViewModel>(hangar.gameObject, "Upgrade");
            Navigation(upgrade.gameObject, PredefinedConstants.ScreenId.HangarScreen, PredefinedConstants.ScreenId.DinoInfoScreen, null);
            Navigation(Node(upgrade.gameObject, "SkipUpgradeButton"), PredefinedConstants.ScreenId.HangarScreen, PredefinedConstants.ScreenId.HangarScreen, "skipUpgrade");
            var battle = Child<HangarBattleViewModel>(hangar.gameObject, "BattleButton");
            Navigation(battle.gameObject, PredefinedConstants.ScreenId.HangarScreen, PredefinedConstants.ScreenId.HangarScreen, "battle");
            Navigation(Node(hangar.gameObject, "EquipButton"), PredefinedConstants.ScreenId.HangarScreen, PredefinedConstants.ScreenId.EquipmentScreen, null);
            Child<OfferNotificationViewModel>(hangar.gameObject, "OfferNotification");
            var store = Child<HangarStoreViewModel>(hangar.gameObject, "Store");
            // AllTab starts on and the shop and garage tabs start off. Only the garage tab gets a
            // tutorial entry.
            store.AllTab = Tab(store.gameObject, "AllTab", true);
            store.ShopTab = Tab(store.gameObject, "ShopTab", false);
            store.GarageTab = Tab(store.gameObject, "GarageTab", false);
            Navigation(store.GarageTab.gameObject, PredefinedConstants.ScreenId.HangarScreen, PredefinedConstants.ScreenId.HangarScreen, "garage");
            // The store's dino cards appear as children of the store as its list fills.
            // StoreWeapons gets its weapon cards the same way below.
            Cards(store.gameObject, store.DinoCards, card => card.InstanceId, PredefinedConstants.ScreenId.HangarScreen);
            var equipment = Screen<EquipmentViewModel>(ui, "EquipmentScreen", false);
            Child<EquipmentSwitchPanel>(equipment.gameObject, "SwitchPanel").gameObject.SetActive(false);
            var dinoWeapons = Child<EquipmentDinoWeaponViewModel>(equipment.gameObject, "DinoWeapons");
            var dinoWeaponPanel = Child<EquipmentWeaponPanelViewModel>(dinoWeapons.gameObject, "Panel");
            Navigation(dinoWeaponPanel.gameObject, PredefinedConstants.ScreenId.EquipmentScreen, PredefinedConstants.ScreenId.WeaponInfoScreen, null);
            var storeWeapons = Child<EquipmentStoreWeaponViewModel>(equipment.gameObject, "StoreWeapons");
            Cards(storeWeapons.gameObject, storeWeapons.WeaponList, card => card.InstanceId, PredefinedConstants.ScreenId.EquipmentScreen);
            var storeWeaponPanel = Child<EquipmentStoreWeaponPanelViewModel>(storeWeapons.gameObject, "Panel");
            Navigation(Node(storeWeaponPanel.gameObject, "CloseButton"), PredefinedConstants.ScreenId.EquipmentScreen, PredefinedConstants.ScreenId.HangarScreen, null);
            Navigation(Node(storeWeaponPanel.gameObject, "BuyButton"), PredefinedConstants.ScreenId.EquipmentScreen, PredefinedConstants.ScreenId.EquipmentScreen, "buyWeapon");
            Navigation(Node(storeWeaponPanel.gameObject, "EquipButton"), PredefinedConstants.ScreenId.EquipmentScreen, PredefinedConstants.ScreenId.EquipmentScreen, "equip");
            // The weapon info screen is not made through Screen. It gets a canvas that starts
            // disabled and is set into _canvas, with no raycaster and no _startEnabled.
            var weaponInfo = Child<WeaponInfoScreen>(ui, "WeaponInfoScreen");
            var weaponCanvas = weaponInfo.gameObject.AddComponent<Canvas>();
            weaponCanvas.enabled = false;
            Set(weaponInfo, "_canvas", weaponCanvas);
            Navigation(Node(weaponInfo.gameObject, "UpgradeButton"), PredefinedConstants.ScreenId.WeaponInfoScreen, PredefinedConstants.ScreenId.WeaponInfoScreen, "upgradeButton");
            Navigation(Node(weaponInfo.gameObject, "SkipUpgradeButton"), PredefinedConstants.ScreenId.WeaponInfoScreen, PredefinedConstants.ScreenId.WeaponInfoScreen, "skipUpgrade");
            Navigation(Node(weaponInfo.gameObject, "CloseButton"), PredefinedConstants.ScreenId.WeaponInfoScreen, PredefinedConstants.ScreenId.EquipmentScreen, null);
            var dinoInfo = Screen<DinoInfoScreen>(ui, "DinoInfoScreen", false);
            Navigation(Node(dinoInfo.gameObject, "UpgradeButton"), PredefinedConstants.ScreenId.DinoInfoScreen, PredefinedConstants.ScreenId.DinoInfoScreen, "upgradeDino");
            Navigation(Node(dinoInfo.gameObject, "SkipUpgradeButton"), PredefinedConstants.ScreenId.DinoInfoScreen, PredefinedConstants.ScreenId.DinoInfoScreen, "skipUpgrade");
            Navigation(Node(dinoInfo.gameObject, "BackButton"), PredefinedConstants.ScreenId.DinoInfoScreen, PredefinedConstants.ScreenId.HangarScreen, null);
            Screen<BankScreen>(ui, "BankScreen", false);
            var profile = Screen<ProfileWindowViewModel>(ui, "ProfileScreen", false);
            Child<VKButtonViewModel>(profile.gameObject, "VKButton");
            Child<MatchSettingsViewModel>(ui, "SettingsScreen");
            var pilotPopup = Child<BuyingPilotPopup>(ui, "BuyingPilotPopup");
            Navigation(Node(pilotPopup.gameObject, "BuyButton"), PredefinedConstants.ScreenId.HangarScreen, PredefinedConstants.ScreenId.HangarScreen, "buyPilotButton");
            // Hidden only after its buy button has its tutorial entry; the entry and the place
            // stay on the hidden object.
            pilotPopup.gameObject.SetActive(false);
            Child<LevelUpPopupViewModel>(ui, "LevelUpPopup").gameObject.SetActive(false);
            // The root view model: the tutorial's navigation searches the interface under it.
            ui.AddComponent<MetaUIViewModel>();
            // The whole interface starts inactive, children included.
            ui.SetActive(false);

            // These fields refer to objects built above, so they are filled last. The projectile
            // manager comes through Resources from the template registered for it.
            Set(views, "_loadingViewModel", loading);
            Set(views, "_cameraController", camera);
            Set(views, "_projectileManager", Resources.Load<ProjectileManager>("Hangar/ProjectileManager"));
            Set(views, "_viewPane", pane);
            Set(views, "_dinoWeaponPanel", dinoWeaponPanel);
            Set(views, "_storeWeaponPanel", storeWeaponPanel);
            Set(views, "_weaponInfo", weaponInfo);
            Set(views, "_dinoInfo", dinoInfo);
        }

        /// <summary>A screen: its canvas, raycaster and view model, shown or hidden at start.</summary>
        private static T Screen<T>(GameObject parent, string name, bool startEnabled) where T : Component
        {
            var canvas = Child<Canvas>(parent, name);
            canvas.gameObject.AddComponent<GraphicRaycaster>();
            var screen = canvas.gameObject.AddComponent<T>();
            // _canvas and _startEnabled are set by name through Set, and the canvas is the Canvas
            // on the screen's own object.
            Set(screen, "_canvas", canvas);
            Set(screen, "_startEnabled", startEnabled);
            return screen;
        }

        /// <summary>
        /// A tutorial element: where pressing this control leads, from which screen. Each control
        /// has its own place on the screen, where the tutorial's arrow is put to point at it.
        /// </summary>
        private static void Navigation(GameObject control, PredefinedConstants.ScreenId source, PredefinedConstants.ScreenId target, string targetInfo)
        {
            // An existing TutorialElement is reused, so repeated calls on one control add entries
            // to one list rather than adding a second component.
            var element = control.GetComponent<TutorialElement>() ?? control.AddComponent<TutorialElement>();
            element.Navigation.Add(new TutorialElement.NavigationInfo { SourceScreen = source, TargetScreen = target, TargetInfo = targetInfo });
            // _places is static and only grows, so every call gives a new x. With the counter at
            // 0, the back button's three calls leave it at 1, then 2, then 3, and the pilot button
            // gets 4. The counter is never reset, so a second build of HangarUI carries on from
            // where the first stopped. This sets the world position, so moving a parent later
            // would shift the controls already placed under it.
            control.transform.position = new Vector3(++_places, 0, 0);
        }

        /// <summary>
        /// The card objects that a list's collection binding makes: one per item, kept in step with
        /// the list, each a tutorial element that points at its card's instance.
        /// </summary>
        private static void Cards<T>(GameObject parent, ObservableList<T> list, System.Func<T, string> instanceId, PredefinedConstants.ScreenId screen)
        {
            // cards mirrors the list by index, so each card sits at its item's index.
            var cards = new List<GameObject>();
            list.CollectionChanged += (sender, change) =>
            {
                // Reset destroys every card and empties cards, so the changes that follow build
                // from index 0.
                if (change.Action == NotifyCollectionChangedAction.Reset)
                {
                    cards.ForEach(Object.Destroy);
                    cards.Clear();
                }
                // A removal or replace drops the card at OldStartingIndex, one card per change.
                if (change.OldItems != null)
                {
                    Object.Destroy(cards[change.OldStartingIndex]);
                    cards.RemoveAt(change.OldStartingIndex);
                }
                // Only NewItems[0] is read. For example, adding an item whose id is "d1" at index
                // 2 makes the child d1 under the parent, gives it an entry from the screen to the
                // same screen with TargetInfo "d1", and inserts it at index 2 of cards.
                if (change.NewItems != null)
                {
                    var id = instanceId((T)change.NewItems[0]);
                    var card = Node(parent, id);
                    Navigation(card, screen, screen, id);
                    cards.Insert(change.NewStartingIndex, card);
                }
            };
        }

        private static DinoStoreTab Tab(GameObject parent, string name, bool on)
        {
            // The tab gets empty Normal and Select children and its starting On value.
            var tab = Child<DinoStoreTab>(parent, name);
            tab.Normal = Node(tab.gameObject, "Normal");
            tab.Select = Node(tab.gameObject, "Select");
            tab.On = on;
            return tab;
        }

        /// <summary>A prefab of one component on its root.</summary>
        private static T Template<T>(string name) where T : Component
        {
            return new GameObject(name).AddComponent<T>();
        }

        /// <summary>An empty child object.</summary>
        private static GameObject Node(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform);
            return child;
        }

        /// <summary>A child object holding one component.</summary>
        public static T Child<T>(GameObject parent, string name) where T : Component
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform);
            return child.AddComponent<T>();
        }

        /// <summary>Sets a serialized field, as the editor's inspector does.</summary>
        public static void Set(object target, string field, object value)
        {
            // GetField with NonPublic does not return a private field declared on a base class, so
            // the loop climbs BaseType until some type declares the name.
            var type = target.GetType();
            FieldInfo info = null;
            while (info == null && type != null)
            {
                info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                type = type.BaseType;
            }
            // If no type declares the name, info stays null and this line throws a
            // NullReferenceException. A value of the wrong type makes SetValue throw an
            // ArgumentException.
            info.SetValue(target, value);
        }
    }
}
