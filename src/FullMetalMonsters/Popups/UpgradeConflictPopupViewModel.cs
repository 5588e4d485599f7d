/*
 * Runs a popup comparing two entities: one whose upgrade is already running and one the player now
 * wants to upgrade, each shown in its own UpgradeConflictInstanceInfo panel. Show fills both
 * panels and returns a promise that resolves once the popup closes. The buttons pay to speed up
 * the running upgrade, buy an instant upgrade of the new entity, or buy its regular upgrade. A
 * currency shortfall closes the popup and opens the matching bank tab. Update refreshes bindings
 * each frame and switches the panels to the finished state once the running upgrade ends by
 * itself.
 */
using System.Collections.Generic;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Meta.View;
using FullMetalMonsters.Store;
using FullMetalMonsters.UI;
using RSG;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace FullMetalMonsters.Popups
{
    [Binding]
    public class UpgradeConflictPopupViewModel : GeneralPopupViewModel, IUpgradeConflictPopup
    {
        [SerializeField]
        private UpgradeConflictInstanceInfo _duringUpgradeViewModel;
        [SerializeField]
        private UpgradeConflictInstanceInfo _newUpgradeViewModel;

        [Inject]
        private IProfileProvider _provider;

        [Inject]
        private ITimeProvider _time;

        [Inject]
        private IStoreService _storeService;
        [Inject]
        private ConfigService _config;

        private MetaUIViewModel _metaUi;
        private Promise _showingPromise;
        private EntityInstance _duringUpgrade;
        private EntityInstance _newInstance;

        [Binding]
        public bool IsSpeedupButtonVisible
        {
            // Speed-up is offered only while the profile still reports the first entity as
            // upgrading at the current time.
            get { return PlayerProfileUtils.IsDuringUpgrade(_provider.Profile, _time, _duringUpgrade); }
        }

        [Binding]
        public string SpeedUpButtonText
        {
            // Reuses the running panel's countdown text, so both show the same time.
            get { return IsSpeedupButtonVisible ? _duringUpgradeViewModel.UpgradeTime : string.Empty; }
        }

        [Binding]
        public void SpeedUpClicked()
        {
            // The price is looked up by the uid of the entity whose upgrade is running.
            var price = _storeService.GetItemPriceByUid(_duringUpgrade.Uid);
            if (!price.HasEnoughCurrency)
            {
                // The popup is finished before the bank opens; an unknown currency id is only
                // logged.
                this.FinishWith(PopupButton.Close);
                switch (price.GetCurrency().Id)
                {
                    case "ID_SOFT_CURRENCY":
                        _metaUi.ShowBank(BankTab.Soft);
                        return;
                    case "ID_HARD_CURRENCY":
                        _metaUi.ShowBank(BankTab.Hard);
                        return;
                    default:
                        Debug.LogError("Doesn't have enough " + price.GetCurrency().Id);
                        return;
                }
            }

            // A successful speed-up leaves the popup open: the bindings are refreshed, the new
            // panel drops its instant description and the running panel switches to finished.
            price.Buy(null, "UpgradeConflictPopupViewModel").Then(() =>
                {
                    this.AllProperiesChange();
                    _newUpgradeViewModel.IsInstantUpgradeDescVisible = false;
                    _duringUpgradeViewModel.IsUpgradeFinished = true;
                }).Done();
        }

        [Binding]
        public string SpeedUpCost
        {
            get { return PlayerProfileUtils.GetSpeedupCost(_provider.Profile, _time, _duringUpgrade).ToString(); }
        }

        [Binding]
        public string InstantCost
        {
            // Each null-conditional step makes the text empty when there is no instance, no data
            // or no next level.
            get { return (((UpgradableEntityConfigData)_newInstance?.Data)?.NextUpgrade)?.InstantUpgradePrice.ToString() ?? string.Empty; }
        }

        [Binding]
        public string UpgradeCost
        {
            get { return (((UpgradableEntityConfigData)_newInstance?.Data)?.NextUpgrade)?.Price.ToString() ?? string.Empty; }
        }

        [Binding]
        public bool IsInstantButtonVisible
        {
            // The instant option exists only while the other upgrade is running;
            // IsUpgradeButtonVisible is its complement, so exactly one of the two buttons shows.
            get { return IsSpeedupButtonVisible; }
        }

        [Binding]
        public void InstantClicked()
        {
            var nextUpgrade = ((UpgradableEntityConfigData)_newInstance.Data).NextUpgrade;

            // Affordability is checked here directly against the profile balance in the next
            // level's instant-price currency, while the payment itself goes through the store
            // price of the new instance.
            if (nextUpgrade.InstantUpgradePrice > _provider.Profile.GetCurrency(nextUpgrade.InstantUpgradePriceCurrency))
            {
                this.FinishWith(PopupButton.Close);
                switch (nextUpgrade.InstantUpgradePriceCurrency)
                {
                    case "ID_SOFT_CURRENCY":
                        _metaUi.ShowBank(BankTab.Soft);
                        break;
                    case "ID_HARD_CURRENCY":
                        _metaUi.ShowBank(BankTab.Hard);
                        break;
                    default:
                        Debug.LogError("Doesn't have enough " + nextUpgrade.InstantUpgradePriceCurrency);
                        break;
                }
            }
            else
            {
                _storeService.GetItemPriceByUid(_newInstance.Uid).Buy(null, "UpgradeConflictPopupViewModel").Then(() =>
                {
                    // The popup is finished with Ok only after the purchase promise resolves.
                    this.FinishWith(PopupButton.Ok);
                }).Done();
            }
        }

        [Binding]
        public bool IsUpgradeButtonVisible
        {
            get { return !IsInstantButtonVisible; }
        }

        [Binding]
        public void UpgradeClicked()
        {
            // Regular upgrade pricing comes from the store service by the new instance's uid, and
            // HasEnoughCurrency decides between buying and sending the player to the bank.
            var price = _storeService.GetItemPriceByUid(_newInstance.Uid);

            if (!price.HasEnoughCurrency)
            {
                this.FinishWith(PopupButton.Close);
                switch (price.GetCurrency().Id)
                {
                    case "ID_SOFT_CURRENCY":
                        _metaUi.ShowBank(BankTab.Soft);
                        break;
                    case "ID_HARD_CURRENCY":
                        _metaUi.ShowBank(BankTab.Hard);
                        break;
                    default:
                        Debug.LogError("Doesn't have enough " + price.GetCurrency().Id);
                        break;
                }
            }
            else
            {
                price.Buy(null, "UpgradeConflictPopupViewModel").Then(() =>
                {
                    this.FinishWith(PopupButton.Ok);
                }).Done();
            }
        }

        /// <summary>
        /// Runs when the base popup's promise from Show resolves; it hides both panels and the
        /// popup, then settles the caller's promise.
        /// </summary>
        private void Close()
        {
            _duringUpgradeViewModel.Hide();
            _newUpgradeViewModel.Hide();
            gameObject.SetActive(false);
            if (_showingPromise != null)
            {
                var promise = _showingPromise;
                // The field is cleared before Resolve, so continuations never see a settled
                // promise still stored; a second Close with nothing pending throws.
                _showingPromise = null;
                promise.Resolve();
            }
            else
            {
                throw new System.Exception("Popup invalid state");
            }
        }

        public IPromise Show(EntityInstance duringUpgrade, EntityInstance newUpgradable, MetaUIViewModel metaUi)
        {
            _metaUi = metaUi;
            _duringUpgrade = duringUpgrade;
            _newInstance = newUpgradable;

            // Panel flags are set before each panel's Show so that its first binding refresh
            // already sees the right description state.
            _duringUpgradeViewModel.IsInstantUpgradeDescVisible = false;
            _duringUpgradeViewModel.IsUpgradeFinished = false;
            _duringUpgradeViewModel.Show(_duringUpgrade);

            // The new entity starts by showing the instant-upgrade description, which the speed-up
            // or the finished state later turns off.
            _newUpgradeViewModel.IsInstantUpgradeDescVisible = true;
            _newUpgradeViewModel.Show(_newInstance);
            this.AllProperiesChange();
            gameObject.SetActive(true);

            Title = "UPGRADE_CONFLICT";
            // The base popup is given only a Close button with an empty label; its completion
            // drives Close.
            Show(new Dictionary<PopupButton, string>
            {
                {PopupButton.Close, string.Empty}
            }).Then(button => { Close(); });

            // A fresh promise is created on each Show and handed to the caller.
            return _showingPromise = new Promise();
        }

        void Update()
        {
            this.AllProperiesChange();
            // Fires once when the running upgrade ends without a speed-up: the panel is not yet
            // marked finished, but the profile no longer reports it as upgrading, and setting the
            // flag stops the condition from matching again.
            if (!_duringUpgradeViewModel.IsUpgradeFinished && !_duringUpgradeViewModel.IsDuringUpgrade)
            {
                _newUpgradeViewModel.IsInstantUpgradeDescVisible = false;
                _duringUpgradeViewModel.IsUpgradeFinished = true;
            }
        }
    }
}
