using System.Collections.Generic;
using System.Linq;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Meta.View;
using FullMetalMonsters.UI;
using RSG;
using UnityEngine;
using Object = UnityEngine.Object;
using Permission = UnityEngine.Android.Permission;
using Utils = FullMetalMonsters.Core.Utils;

namespace FullMetalMonsters.Meta
{
    /// <summary>
    /// Points the tutorial arrow at the element that HangarNavigation finds for TargetScreen within
    /// the meta UI view, checking again on each DoUpdate call from the update service while the
    /// service is between Begin and End.
    /// </summary>
    public class NavigationTestService : Service, IUpdatable
    {
        /// <summary>
        /// Null or empty means there is nothing to point at. Update sets it back to null when Find
        /// returns nothing, so a name that cannot be found is tried only once.
        /// </summary>
        private string _targetScreen;

        public string TargetScreen
        {
            get => _targetScreen;
            set => _targetScreen = value;
        }

        private TutorialHUD _tutorialHud;
        private readonly GeneralUpdateService _updateService;
        private readonly HangarNavigation _navigation;
        private readonly MetaUIViewModel _view;

        /// <summary>
        /// Returns the cached HUD if there is one. Otherwise it looks for a TutorialHUD already in
        /// the scene, and if none exists it instantiates the prefab loaded from Resources. The
        /// assignment inside the null test caches whichever instance is found.
        /// </summary>
        private TutorialHUD LoadHud()
        {
            if (_tutorialHud != null)
                return _tutorialHud;

            if (null == (_tutorialHud = Object.FindObjectOfType<TutorialHUD>()))
                return _tutorialHud = Object.Instantiate(Resources.Load<TutorialHUD>("TutorialHUD"));

            return _tutorialHud;

        }

        public NavigationTestService(
            GeneralUpdateService updateService,
            HangarNavigation navigation,
            MetaUIViewModel view)
        {
            _updateService = updateService;
            _navigation = navigation;
            _view = view;
        }

        public override void Begin()
        {
            base.Begin();
            // Registering here is what makes DoUpdate, and so Update, run. End removes the service
            // again before it destroys the HUD.
            _updateService.AddToUpdateQueue(this);
        }

        public override void End()
        {
            _updateService.RemoveFromUpdateQueue(this);
            if (_tutorialHud != null)
            {
                Object.Destroy(_tutorialHud);
                _tutorialHud = null;
            }
            base.End();
            
        }

        /// <summary>
        /// Update resolves the HUD on its first call with a target and leaves it alone while
        /// TargetScreen is empty.
        /// </summary>
        private void Update()
        {
            if (string.IsNullOrEmpty(_targetScreen))
                return;

            var tutorialHud = LoadHud();
            var target = _navigation.Find(_view, _targetScreen);
            // With no match, the arrow is hidden and the target is cleared, so the arrow stays
            // hidden until TargetScreen is set again.
            if (target == null)
            {
                _targetScreen = null;
                tutorialHud.ShowTutorialArrow = false;
                tutorialHud.ApplyChanges();
                return;
            }
            tutorialHud.ShowTutorialArrow = true;
            tutorialHud.ApplyChanges();
            // continuously setting target
            target.AttachArrow(tutorialHud.ArrowTransform);
        }

        /// <summary>
        /// The frame delta is ignored, because pointing the arrow does not depend on time.
        /// </summary>
        public void DoUpdate(float delta)
        {
            Update();
        }

        /// <summary>
        /// There is no setter or initializer, so this always reads 0. UpdateQueueNode is stored for
        /// the update service's linked list.
        /// </summary>
        public int UpdateQueue { get; }
        public LinkedListNode<IUpdatable> UpdateQueueNode { get; set; }
    }

    [RequireComponent(typeof(RectTransform))]
    [DisallowMultipleComponent]
    public class ParallaxEffect : MonoBehaviour
    {
        private RectTransform _transform;
        private Vector3 _startPosition;
        [Min(0f)]
        public float Shift = 10f;

        /// <summary>
        /// Records the resting local position, then grows the rect by Shift on every side relative
        /// to its anchors. With Shift 10, offsetMin is (-10,-10) and offsetMax is (10,10), so
        /// moving it by up to Shift does not pull its edges inside the area it covered at rest.
        /// </summary>
        private void Awake()
        {
            _transform = GetComponent<RectTransform>();
            _startPosition = _transform.localPosition;

            _transform.offsetMin = Vector2.one * -Shift;
            _transform.offsetMax = Vector2.one * Shift;
        }

        /// <summary>
        /// Device tilt x drives horizontal motion and tilt z drives vertical motion, each clamped
        /// to [-1,1], so the rect moves at most Shift per axis. For acceleration (0.5, y, -2) with
        /// Shift 10, the vector becomes (0.5,-1,0) and the offset from the start is (5,-10,0).
        /// </summary>
        private void LateUpdate()
        {
            var accelerate = new Vector3(
                Mathf.Clamp(Input.acceleration.x, -1f, 1f),
                Mathf.Clamp(Input.acceleration.z, -1f, 1f));
            _transform.localPosition = _startPosition + Shift * accelerate;
        }
    }

    public class PermissionsRequester : MonoBehaviour
    {
        /// <summary>
        /// Asks for the Android permission only when it is not yet granted, but returns an already
        /// resolved promise straight away, so anything chained on it runs without waiting for the
        /// player's answer.
        /// </summary>
        public static IPromise Check(string permissionRequired)
        {
            if (!Permission.HasUserAuthorizedPermission(permissionRequired))
                Permission.RequestUserPermission(permissionRequired);
            return Promise.Resolved();
        }
    }
    
    /// <summary>
    /// Walks the player to the pilot popup and then to the buy button. It can start at level 2 or
    /// higher in the menu and counts as complete once the profile owns at least two pilots.
    /// </summary>
    public class BuyPilotTutorialStep : TutorialStep
    {
        private readonly GameStateMachineService _gameStateMachine;
        
        private enum SubSteps
        {
            OpenPilotPopup = 0,
            BuyPilot,
            FinishStep,
        }

        public override bool IsStartConditionReady =>
            ProfileProvider.Profile.GetLvl() > 1 &&
            _gameStateMachine.CurrentState == GameStateMachineService.GameStates.Menu;

        public override bool IsCompleteConditionReady =>
            PlayerProfileUtils.GetPilotsCount(ProfileProvider.Profile) > 1;

        public override void Update(float delta)
        {
            base.Update(delta);
        }
        
        public BuyPilotTutorialStep(TutorialStepConfig config, GameStateMachineService gameStateMachine) : base(config)
        {
            _gameStateMachine = gameStateMachine;
        }

        protected override void OnStart()
        {
            // OpenPilotPopup leads to BuyPilot, which leads to FinishStep. Each state pairs a
            // screen id with an element name, the same pair the BuyWeaponTutorialStep lambdas hand
            // to call.
            AddState(
                SubSteps.OpenPilotPopup,
                SubSteps.BuyPilot,
                null,
                TutorialHUD.TopPanelState.BuyPilot,
                null,
                PredefinedConstants.ScreenId.PilotsPopup,
                "openPilotButton");

            AddState(
                SubSteps.BuyPilot,
                SubSteps.FinishStep,
                SubSteps.OpenPilotPopup,
                TutorialHUD.TopPanelState.BuyPilot,
                null,
                PredefinedConstants.ScreenId.HangarScreen,
                "buyPilotButton");

            AddLastStep(SubSteps.FinishStep);
            
            StateFsm.Start(SubSteps.OpenPilotPopup);
        }

        protected override void OnStop(bool completed)
        {
        }
    }

    /// <summary>
    /// Guides the player through garage, first dino, equipment screen, the configured weapon,
    /// buying it and equipping it. Each state's lambda checks the current UI and either jumps to
    /// the sub-step that matches it or points at the next element.
    /// </summary>
    public class BuyWeaponTutorialStep : TutorialStep
    {
        private readonly GameStateMachineService _gameStateMachine;
        
        private enum SubSteps
        {
            GoToGarage,
            SelectDino,
            OpenEquipScreen,
            ChoseWeapon,
            BuyWeapon,
            EquipWeapon,
            Done,
        }

        /// <summary>
        /// Level 2 or higher, the same threshold as the pilot step, which uses &gt; 1, in the menu
        /// with the hangar model there for OnStart to read the weapon from.
        /// </summary>
        public override bool IsStartConditionReady =>
            ProfileProvider.Profile.GetLvl() >= 2 &&
            _gameStateMachine.CurrentState == GameStateMachineService.GameStates.Menu &&
            Utils.TryToResolve<IHangarModel>() != null;

        /// <summary>
        /// Only true in the menu, once one of the hangar's DinoWeapons carries a price whose store
        /// item id equals the design string. Weapons with a null WeaponPrice give null through the
        /// null-conditional and so do not match that id.
        /// </summary>
        public override bool IsCompleteConditionReady
        {
            get
            {
                if (_gameStateMachine.CurrentState != GameStateMachineService.GameStates.Menu)
                    return false;
                
                var id = ConfigService.GetDesignString("Tutorial_BuyWeapon_StoreItemId");

                var hangarModel = Utils.TryToResolve<IHangarModel>();
                if (hangarModel == null)
                    return false;

                return hangarModel.DinoWeapons.Any(u => u.WeaponPrice?.StoreItem.Id == id);
            }
        }

        public override void Update(float delta)
        {
            base.Update(delta);
        }
        
        public BuyWeaponTutorialStep(TutorialStepConfig config, GameStateMachineService gameStateMachine) : base(config)
        {
            _gameStateMachine = gameStateMachine;
        }

        /// <summary>
        /// Looks up the same design id as the completion check, but in StoreWeapons. It returns
        /// null if the store lists no matching weapon, and it re-reads the config and the hangar
        /// model on each access.
        /// </summary>
        private WeaponCardViewModel Weapon
        {
            get
            {
                var id = ConfigService.GetDesignString("Tutorial_BuyWeapon_StoreItemId");
                
                var model = Utils.TryToResolve<IHangarModel>();
                return model.StoreWeapons.FirstOrDefault(u => u.WeaponPrice.StoreItem.Id == id);
            }
        }

        /// <summary>
        /// Each read runs the Weapon lookup again, so the lambdas compare against the current store
        /// list. WeaponLid, by contrast, is read once per state in OnStart when the parameter
        /// arrays are built.
        /// </summary>
        private string WeaponUid => Weapon.Instance.Uid;
        private string WeaponLid => Weapon.WeaponPrice.Item.LidName;

        protected override void OnStart()
        {
            AddState(
                SubSteps.GoToGarage,
                SubSteps.SelectDino,
                null,
                TutorialHUD.TopPanelState.BuyWeaponGoToEquipScreen,
                new[] { WeaponLid },
                call =>
                {
                    // If the hangar is already showing the first dino in the profile, the step
                    // skips SelectDino and goes straight to OpenEquipScreen. Otherwise the arrow
                    // points at the "garage" element.
                    if (MetaUi == null)
                    {
                        return;
                    }
                    
                    var store = Utils.TryToResolve<HangarStoreViewModel>();
                    var dinoUid = ProfileProvider.Profile.GetDinos().First().Uid;
                    if(MetaUi.CurrentScreen.ScreenId == PredefinedConstants.ScreenId.HangarScreen &&
                       Utils.TryToResolve<IHangarModel>().SelectedDino.InstanceId == dinoUid)
                        StateFsm.Switch(SubSteps.OpenEquipScreen);
                    else
                        call(PredefinedConstants.ScreenId.HangarScreen, "garage");
                });

            AddState(
                SubSteps.SelectDino,
                SubSteps.OpenEquipScreen,
                SubSteps.GoToGarage,
                TutorialHUD.TopPanelState.BuyWeaponGoToEquipScreen,
                new[] { WeaponLid },
                call =>
                {
                    var store = Utils.TryToResolve<HangarStoreViewModel>();
                    if (store == null)
                    {
                        return;
                    }
                    // An open shop tab means the garage view is not showing, so the step falls
                    // back to GoToGarage. Otherwise the first dino's uid is used as the element
                    // name to point at.
                    if (store.ShopTab.On)
                        StateFsm.Switch(SubSteps.GoToGarage);
                    else
                    {
                        var dinoUid = ProfileProvider.Profile.GetDinos().First().Uid;
                        if(Utils.TryToResolve<IHangarModel>().SelectedDino.InstanceId == dinoUid)
                            StateFsm.Switch(SubSteps.OpenEquipScreen);
                        else
                            call(PredefinedConstants.ScreenId.HangarScreen, dinoUid);
                    }
                });
            
            AddState(
                SubSteps.OpenEquipScreen,
                SubSteps.ChoseWeapon,
                SubSteps.SelectDino,
                TutorialHUD.TopPanelState.BuyWeaponGoToEquipScreen,
                new[] { WeaponLid },
                call =>
                {
                    var store = Utils.TryToResolve<HangarStoreViewModel>();
                    if (store == null)
                    {
                        return;
                    }
                    // Uses the same shop-tab fallback. With the first dino selected, the arrow
                    // targets the equipment screen with no element name, and a different dino
                    // returns the flow to SelectDino.
                    if (store.ShopTab.On)
                        StateFsm.Switch(SubSteps.GoToGarage);
                    else
                    {
                        var dinoUid = ProfileProvider.Profile.GetDinos().First().Uid;
                        if(Utils.TryToResolve<IHangarModel>().SelectedDino.InstanceId == dinoUid)
                            call(PredefinedConstants.ScreenId.EquipmentScreen, null);
                        else
                            StateFsm.Switch(SubSteps.SelectDino);
                    }
                });

            AddState(
                SubSteps.ChoseWeapon,
                SubSteps.BuyWeapon,
                SubSteps.OpenEquipScreen,
                TutorialHUD.TopPanelState.BuyWeapon,
                new[] { WeaponLid },
                call =>
                {
                    if(MetaUi == null)
                        return;
                    
                    // Outside the equipment screen the step returns to OpenEquipScreen. If a
                    // different store weapon is selected, the arrow points at the tutorial
                    // weapon's uid; once that weapon is selected, the step advances to BuyWeapon.
                    if(MetaUi.CurrentScreen.ScreenId != PredefinedConstants.ScreenId.EquipmentScreen)
                        StateFsm.Switch(SubSteps.OpenEquipScreen);
                    else if(Utils.TryToResolve<IHangarModel>().SelectedStoreWeapon.Instance.Uid != WeaponUid)
                        call(PredefinedConstants.ScreenId.EquipmentScreen, WeaponUid);
                    else
                        StateFsm.Switch(SubSteps.BuyWeapon);
                });

            AddState(
                SubSteps.BuyWeapon,
                SubSteps.EquipWeapon,
                SubSteps.EquipWeapon,
                TutorialHUD.TopPanelState.BuyWeapon,
                new[] { WeaponLid },
                call =>
                {
                    if(MetaUi == null)
                        return;

                    // Unlike ChoseWeapon, a wrong selection here hands control back to ChoseWeapon
                    // instead of pointing at the weapon. Only with the right weapon selected does
                    // the arrow target "buyWeapon".
                    if(MetaUi.CurrentScreen.ScreenId != PredefinedConstants.ScreenId.EquipmentScreen)
                        StateFsm.Switch(SubSteps.OpenEquipScreen);
                    else if(Utils.TryToResolve<IHangarModel>().SelectedStoreWeapon.Instance.Uid != WeaponUid)
                        StateFsm.Switch(SubSteps.ChoseWeapon);
                    else
                        call(PredefinedConstants.ScreenId.EquipmentScreen, "buyWeapon");
                });

            AddState(
                SubSteps.EquipWeapon,
                SubSteps.Done,
                SubSteps.BuyWeapon,
                TutorialHUD.TopPanelState.BuyWeaponEquip,
                new[] { WeaponLid },
                call =>
                {
                    if(MetaUi == null)
                        return;

                    // Uses the same screen and weapon checks as BuyWeapon, but the arrow targets
                    // "equip".
                    if(MetaUi.CurrentScreen.ScreenId != PredefinedConstants.ScreenId.EquipmentScreen)
                        StateFsm.Switch(SubSteps.OpenEquipScreen);
                    else if(Utils.TryToResolve<IHangarModel>().SelectedStoreWeapon.Instance.Uid != WeaponUid)
                        StateFsm.Switch(SubSteps.ChoseWeapon);
                    else
                        call(PredefinedConstants.ScreenId.EquipmentScreen, "equip");
                });
            
            AddLastStep(SubSteps.Done);

            StateFsm.Start(SubSteps.GoToGarage);
        }

        protected override void OnStop(bool completed)
        {
        }
    }
    
    /// <summary>
    /// A single-state step that points at the hangar's "battle" element. It can start whenever the
    /// game is in the menu and is complete while the matchmaking service reports IsRunning.
    /// </summary>
    public class PlayMatchTutorialStep : TutorialStep
    {
        private readonly GameStateMachineService _gameStateMachine;
        private readonly MMService _mmService;
        
        private enum SubSteps
        {
            StartMatch = 0,
            Completed
        }
        
        public PlayMatchTutorialStep(TutorialStepConfig config, GameStateMachineService gameStateMachine, MMService mmService) : base(config)
        {
            _gameStateMachine = gameStateMachine;
            _mmService = mmService;
        }

        public override bool IsStartConditionReady =>
            _gameStateMachine.CurrentState == GameStateMachineService.GameStates.Menu;

        public override bool IsCompleteConditionReady => _mmService.IsRunning;

        public override void Update(float delta)
        {
            base.Update(delta);
        }

        protected override void OnStart()
        {
            AddState(
                SubSteps.StartMatch,
                SubSteps.Completed,
                null,
                TutorialHUD.TopPanelState.PlayMatch,
                null,
                PredefinedConstants.ScreenId.HangarScreen,
                "battle");

            AddLastStep(SubSteps.Completed);
            StateFsm.Start(SubSteps.StartMatch);
        }

        protected override void OnStop(bool completed)
        {
        }
    }
}
