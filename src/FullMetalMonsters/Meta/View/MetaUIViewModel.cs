/*
 * Coordinates the meta screens. It owns a fixed set of screens, shows one at a time, and keeps a
 * back stack that drives both the header back button and the back event from the signal bus. Every
 * profile update runs one popup pipeline: a fake bonus, then a level check that may show the
 * level-up popup and loop, otherwise rate-us and an offer, then a screen refresh and the tutorial
 * start. A region lookup for the info overlay runs alongside it. Purchases go through ExecuteBuy,
 * which checks for upgrade conflicts and enough currency before buying under the loading
 * indicator.
 */
using System;
using RSG;
using FullMetalMonsters.Configs;
using System.Collections;
using FullMetalMonsters.Social;
using FullMetalMonsters.Meta.Ui;
using System.Collections.Generic;
using System.Linq;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Meta.StoreActions;
using FullMetalMonsters.Popups;
using FullMetalMonsters.Store;
using FullMetalMonsters.UI;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;
using Utils = FullMetalMonsters.Core.Utils;

namespace FullMetalMonsters.Meta.View
{
    [Binding]
    public class MetaUIViewModel : ViewModelMonoBehaviour
    {
        [Inject] private LevelUpPopupViewModel _levelUpPopup;
        [Inject] private HeaderViewModel _header;
        [Inject] private HangarViewModel _hangar;
        [Inject] private EquipmentViewModel _equipment;
        [Inject] private WeaponInfoScreen _weaponInfoScreen;
        [Inject] private DinoInfoScreen _dinoInfoScreen;
        [Inject] private RootMonoBehaviour _root;
        [Inject] private LoadingViewModel _loading;
        [Inject] private BankScreen _bankScreen;
        [Inject] private ProfileWindowViewModel _userProfileScreen;
        [Inject] private IProfileEditor _profileEditor;
        [Inject] private ConfigService _config;
        [Inject] private IOffersService _offers;
        [Inject] private AnalyticsDataProvider _analyticsDataProvider;
        private IStoreService _storeService;
        private IProfileProvider _profileProvider;
        /// <summary>
        /// True while the profile popup pipeline is running. Updates that arrive meanwhile only
        /// refresh the screens instead of starting a second pipeline.
        /// </summary>
        private bool _duringLevelup;
        /// <summary>
        /// Set once an offer popup settles, whether it resolves or rejects, so this instance shows
        /// at most one offer.
        /// </summary>
        private bool _offerWasShowed;
        private HangarNavigation _navigation;
        private HangarActiveButtonViewModel _activeButtonView;
        private readonly bool _isHangarActive = true;

        private IScreenUi _currentScreen;
        /// <summary>
        /// Screens to return to, with the most recent on top. OpenScreen pushes onto it and
        /// OpenPreviousScreen pops from it.
        /// </summary>
        private Stack<IScreenUi> _backPagesStack = new Stack<IScreenUi>();
        /// <summary>
        /// Every screen this view model controls. CloseAllScreen hides each one, and UpdateScreens
        /// refreshes those that observe the profile. It is built in InjectObservables.
        /// </summary>
        private IScreenUi[] _screens;
        private IScreenUi _mainScreen;
        private IDisposable _subscription;
        [Inject] private ITimeProvider _timeProvider;
        [Inject] private IGeneralPopupService _popupService;
        /// <summary>
        /// Stops rate-us from being asked twice in this instance, even when the player did not
        /// confirm.
        /// </summary>
        private bool _rateUsWasShowing;

        /// <summary>
        /// Called by Zenject during injection. It redraws the map as soon as navigation is
        /// available.
        /// </summary>
        [Inject]
        private void InjectNavigataion(HangarNavigation hangarNavigation)
        {
            _navigation = hangarNavigation;
            UpdateMap();
        }

        /// <summary>
        /// Handles the back event. It steps back one screen, or shows the quit popup when the back
        /// stack is empty.
        /// </summary>
        private bool BackButtonProcess(HangarBackProcessEvent ev)
        {
            if (_backPagesStack.Count > 0)
                OpenPreviousScreen();
            else
                _popupService.ShowQuitPopup();

            return true;
        }

        /// <summary>
        /// Zenject injection. It subscribes to the back event and to profile updates, starts on the
        /// hangar with an empty back stack, and sets the game state to Menu. The screens array is
        /// built from fields already injected into this instance.
        /// </summary>
        [Inject]
        public void InjectObservables(IStoreService storeService, IProfileProvider profileProvider, HangarActiveButtonViewModel activeButtonView, GameStateMachineService gameStateMachine,  ISignalBus signalBus)
        {
            _subscription = signalBus.Subscribe<HangarBackProcessEvent>(BackButtonProcess);

            _activeButtonView = activeButtonView;
            _mainScreen = _hangar;
            _currentScreen = _mainScreen;
            _screens = new IScreenUi[]
            {
                _hangar, _equipment, _weaponInfoScreen, _dinoInfoScreen, _bankScreen, _userProfileScreen
            };


            gameStateMachine.CurrentState = GameStateMachineService.GameStates.Menu;

            _storeService = storeService;
            _profileProvider = profileProvider;
            _profileProvider.ProfileUpdated += ProfileProviderOnProfileUpdated;
        }

        /// <summary>
        /// Refreshes the screens, then runs the full profile pipeline for the current profile, so
        /// popups can appear each time the object is enabled.
        /// </summary>
        private void OnEnable()
        {
            UpdateScreens();
            ProfileProviderOnProfileUpdated(_profileProvider.Profile);
        }

        /// <summary>
        /// Releases the back-event subscription and detaches from profile updates.
        /// </summary>
        private void OnDestroy()
        {

            _subscription.Dispose();
            _subscription = null;
            if (_profileProvider != null)
                _profileProvider.ProfileUpdated -= ProfileProviderOnProfileUpdated;
        }

        private void UpdateScreens()
        {
            // Skips the refresh only when the object is inactive and the screen list has not been
            // built yet.
            if (!gameObject.activeInHierarchy && _screens == null)
                return;
                    
            foreach (var screen in _screens)
            {
                (screen as IProfileObserver)?.UpdateProfile();
            }
        }

        private void ProfileProviderOnProfileUpdated(PlayerProfile profile)
        {
            // A run is already in progress, including the level-up loop, so this only refreshes
            // the screens.
            if (_duringLevelup)
            {
                UpdateScreens();
                return;
            }

            // With a new level, the level-up popup and the profile sync popup show, the flag
            // clears, and the method calls itself again. The level check therefore repeats until
            // it reports no new level, and only then do rate-us and the offer get a turn. Without
            // a new level, rate-us and then the offer may show, after which the screens refresh
            // and the flag clears.
            _duringLevelup = true;
            var profileUpdatedPromise =
                _popupService.TryShowFakeBonus(_profileProvider.Profile)
                    .Then(() => _profileProvider.Profile.TryUpdateLevel(_profileEditor, _config, CurrentScreen.ScreenId.ToString()))
                    .Then(isNewLevel => isNewLevel ? ShowLevelUp()
                                  .Then(() => _popupService.ShowProfileSyncRequested())
                                  .Then(() => _duringLevelup = false)
                                  .Then(() => ProfileProviderOnProfileUpdated(_profileProvider.Profile)) :
                              TryShowRateUs(_profileProvider.Profile)
                                  .Then(TryShowOffer)
                                  .Then(() =>
                                  {
                                      UpdateScreens();
                                      _duringLevelup = false;
                                  }))
                    .Catch(ex =>
                    {
                        _duringLevelup = false;
                        throw ex;
                    })
                    .Then(() => Utils.TryToResolve<TutorialService>().StartService());

            // Runs in parallel with the popup pipeline. It looks up the region for the current
            // environment config and writes its name into the info overlay if one exists in the
            // scene. A null result leaves the region name null.
            var regionPromise =
                MMService.FindRegion(_config, Utils.TryToResolve<GameEnvConfig>().name)
                    .Then(s =>
                    {
                        var overlay = FindObjectOfType<GameInfoOverlay>();
                        if (overlay != null)
                        {
                            overlay.Region = s?.RegionName;
                        }
                    });

            // Waits for both chains. Done rethrows any unhandled rejection instead of dropping it.
            Promise.All(profileUpdatedPromise, regionPromise).Done();
        }

        /// <summary>
        /// The screen now shown. Its ScreenId is passed as the source in level checks, bank
        /// analytics and purchases.
        /// </summary>
        public IScreenUi CurrentScreen => _currentScreen;

        public void OpenHangarScreen()
        {
            Debug.Log("OpenHangarScreen");
            OpenScreen(_hangar);
        }

        public void OpenEquipmentScreen(IStoreDinoEntity dinoPrice)
        {
            Debug.Log("OpenEquipmentScreen");
            OpenScreen(_equipment);
        }

        public void OpenInfoScreen(IStoreDinoEntity dinoPrice)
        {
            Debug.Log($"OpenInfoScreen for {dinoPrice.GetInstance()}");
            OpenScreen(_dinoInfoScreen);
        }

        public void OpenInfoScreen(IStoreWeaponEntity weaponPrice)
        {
            Debug.Log($"OpenInfoScreen for {weaponPrice.GetInstance()}");
            // The weapon is set on the screen before the screen is shown.
            _weaponInfoScreen.SetWeapon(weaponPrice);
            OpenScreen(_weaponInfoScreen);
        }

        /// <summary>
        /// Pushes the current screen only when switching to a different one, so reopening the
        /// current screen adds no back step. Example: Hangar, then Equipment, then Bank leaves
        /// [Hangar, Equipment] on the stack, and one back returns to Equipment.
        /// </summary>
        public void OpenScreen(IScreenUi screen)
        {
            if (_currentScreen != screen)
                _backPagesStack.Push(_currentScreen);
            ShowScreen(screen);

            UpdateBackButton();
        }

        [Binding]
        public void ShowBank()
        {
            Debug.Log("Show bank");
            // Logged before OpenScreen changes _currentScreen, so analytics records the screen the
            // bank was opened from.
            _analyticsDataProvider.OnBankOpen(_currentScreen.ScreenId.ToString());
            OpenScreen(_bankScreen);
        }

        public void ShowBank(BankTab tab)
        {
            // Opens the bank screen first, then selects the tab on it.
            ShowBank();
            _bankScreen.Show(tab);
        }

        /// <summary>
        /// Pushes nothing, so going back shortens the stack. With an empty stack it only refreshes
        /// the back button.
        /// </summary>
        public void OpenPreviousScreen()
        {
            if (_backPagesStack.Count > 0)
            {
                var screen = _backPagesStack.Pop();
                ShowScreen(screen);
            }

            UpdateBackButton();
        }

        /// <summary>
        /// Hides the header back button when the stack is empty and otherwise wires it to
        /// OpenPreviousScreen. Battle availability is read from _currentScreen, so this must run
        /// after ShowScreen has updated it.
        /// </summary>
        private void UpdateBackButton()
        {
            if (_backPagesStack.Count == 0)
            {
                _header.SetupBackButton(false, string.Empty, null, _currentScreen.IsBattleAvailable);
            }
            else
            {
                _header.SetupBackButton(true, "btn_back", OpenPreviousScreen, _currentScreen.IsBattleAvailable);
            }
        }

        /// <summary>
        /// Hides every managed screen before showing the target, so only the target stays visible
        /// among them. The root object is shown when the screen asks for the dino, but it is not
        /// hidden here.
        /// </summary>
        private void ShowScreen(IScreenUi screen)
        {
            CloseAllScreen();
            screen.Show();
            if (screen.ShowDino)
                _root.Show();
            _currentScreen = screen;
        }

        public void CloseAllScreen()
        {
            foreach (var screenUi in _screens)
            {
                screenUi.Hide();
            }
        }

        /// <summary>
        /// Shows the upgrade-conflict popup instead of buying when the item has a hangar, some
        /// upgrade timer exists, and that hangar is not itself being upgraded.
        /// </summary>
        public void ExecuteBuy(IStoreDinoEntity entity, Action afterBuying)
        {
            if (entity.Hangar != null
                && _profileProvider.Profile.UpgradesTimers.Any()
                && !_profileProvider.Profile.IsDuringUpgrade(_timeProvider, entity.Hangar))
            {
                _popupService.ShowUpgradeConflict(entity.Hangar, this).Done();
                return;
            }

            Buy(entity, afterBuying).Done();
        }

        public void ExecuteBuy(IStoreWeaponEntity entity, Action afterBuying)
        {
            if (entity.Hangar != null
                && _profileProvider.Profile.UpgradesTimers.Any()
                && !_profileProvider.Profile.IsDuringUpgrade(_timeProvider, entity.Hangar))
            {
                _popupService.ShowUpgradeConflict(entity.Hangar, this).Done();
                return;
            }

            Buy(entity, afterBuying).Done();
        }

        /// <summary>
        /// Without enough currency, it opens the matching bank tab for soft or hard currency, or
        /// logs an error for any other currency. It then returns an already resolved promise
        /// without calling afterBuying.
        /// </summary>
        private IPromise Buy(IStoreEntity entity, Action afterBuying)
        {
            if (!entity.HasEnoughCurrency)
            {
                switch (entity.GetCurrency().Id)
                {
                    case "ID_SOFT_CURRENCY":
                        ShowBank(BankTab.Soft);
                        break;
                    case "ID_HARD_CURRENCY":
                        ShowBank(BankTab.Hard);
                        break;
                    default:
                        Debug.LogError($"Doesn't have enough {entity.GetCurrency().Id}");
                        break;
                }

                return Promise.Resolved();
            }

            // The result settles only after the purchase and afterBuying both finish. It resolves
            // on success and is rejected with any error from either step.
            var result = new Promise();

            _loading.ExecuteWithLoading(() => 
                entity.Buy(null, _currentScreen.ScreenId.ToString())
                    .Then(afterBuying)
                    .Then(() => result.Resolve(), exception => result.Reject(exception))
            );

            return result;
        }

        public IPromise ShowLevelUp()
        {
            return _levelUpPopup.Show();
        }

        public void OpenUserProfileScreen()
        {
            Debug.Log("Show User Profile");
            OpenScreen(_userProfileScreen);
        }
        
        /// <summary>
        /// Picks the first active offer not yet marked as shown. Finally sets the flag whether the
        /// popup resolves or rejects.
        /// </summary>
        private IPromise TryShowOffer()
        {
            if (!_offerWasShowed)
            {
                var offerInfo = _offers.GetActiveOffers().Find(u => !u.WasShown);
                if (offerInfo != null)
                {
                    return _popupService.ShowOfferPopup(offerInfo, false).Finally(() => _offerWasShowed = true);
                }
            }
            
            return Promise.Resolved();
        }

        private IPromise TryShowRateUs(PlayerProfile profile)
        {
            // Skips the prompt when a confirmation is stored in PlayerPrefs or the prompt was
            // already shown in this instance.
            if (PlayerPrefsUtils.Storage.Has("RateUsConfirm") || _rateUsWasShowing)
            {
                return Promise.Resolved();
            }
            
            var nowTime = DateTime.UtcNow;
            // Example: with RateUsDelay at 3600 and a stored time two hours ago, 7200 > 3600, so
            // delaySpent is true. With RateUsWinCount at 1, any win count of 1 or more then shows
            // the prompt.
            var delaySpent = (nowTime - PlayerProfileUtils.ToDateTime(PlayerPrefsUtils.Storage.Get("RateUsTime", 0))).TotalSeconds > _config.GetDesignFloat("RateUsDelay", 0f);
            var winCount = _profileProvider.TemporaryData.WinCount;
            
            if (delaySpent && winCount >= _config.GetDesignFloat("RateUsWinCount", 1f))
            {
                // Whatever the answer, the current time is stored, so the delay starts again. Only
                // a confirmation stops the prompt for good.
                return _popupService.ShowRateUs().Then(confirm =>
                {
                    _rateUsWasShowing = true;
                    if (confirm)
                    {
                        PlayerPrefsUtils.Storage.Set("RateUsConfirm", true);
                    }

                    PlayerPrefsUtils.Storage.Set("RateUsTime", PlayerProfileUtils.ToLongTime(nowTime));                    
                });
            }
            
            return Promise.Resolved();
        }

        /// <summary>
        /// Does nothing until navigation is injected. Otherwise it passes this object's transform
        /// to the map update.
        /// </summary>
        public void UpdateMap()
        {
            _navigation?.UpdateMap(transform);
        }
    }
}
