/*
 * Builds and shows the level-up popup, listing rewards for reaching the current level and the
 * items that become purchasable at it. Show fills both lists, activates the game object and
 * returns a promise that Close resolves, so callers can continue once the popup is dismissed.
 * Calling Show while the popup is open returns the same promise. FillRewards finds the store entry
 * that upgrades from the previous level and splits its rewards into store items and currencies. It
 * then adds dino and weapon store items that require the new level.
 */
using System.Collections.Generic;
using System.Linq;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.UI;
using RSG;
using UnityWeld.Binding;
using Zenject;

namespace FullMetalMonsters.Meta.View
{
    [Binding]
    public class LevelUpPopupViewModel : ViewModelMonoBehaviour
    {
        [Inject] IProfileProvider _profileProvider;
        [Inject] ConfigService _config;
        [Inject] IResourceFactory _factory;

        /// <summary>
        /// Non-null exactly while the popup is open; Show and Close use it to avoid a second open.
        /// </summary>
        private Promise _showindPromise;
        
        [Binding]
        public int Level
        {
            get { return _profileProvider.Profile.GetLvl(); }
        }
        [Binding]
        public ObservableList<IViewModel> AvailableList { get; } = new ObservableList<IViewModel>();

        [Binding]
        public bool IsAvailablePanelVisible
        {
            get { return AvailableList.Count > 0; }
        }

        [Binding]
        public ObservableList<IViewModel> RewardList { get; } = new ObservableList<IViewModel>();
        
        [Binding]
        public bool IsRewardPanelVisible
        {
            get { return RewardList.Count > 0; }
        }

        [Binding]
        public void Close()
        {
            // The field is cleared and the object hidden before resolving, so a continuation that
            // calls Show again opens a fresh popup instead of getting the resolved promise back.
            var p = _showindPromise;
            _showindPromise = null;
            gameObject.SetActive(false);
            p?.Resolve();
        }

        public IPromise Show()
        {
            if(_showindPromise != null)
                return _showindPromise;

            FillRewards();
            
            gameObject.SetActive(true);
            return _showindPromise = new Promise();
        }
        
        private void FillRewards()
        {
            AvailableList.Clear();
            RewardList.Clear();
            
            var lvl = _profileProvider.Profile.GetLvl();
            // The upgrade that led here is the entry whose single requirement is the previous
            // level: at level 5, the one requiring ID_PRIMARY_LVL equal to 4. First throws
            // InvalidOperationException when no entry matches.
            var oldLvl = lvl - 1;
            var upgrad = _config
                .GetAll<StoreCurrencyConfigData>()
                .Where(u => u.Items != null && u.Items.HasCurrency("ID_PRIMARY_LVL"))
                .First(u => u.Requirements.Currency.Count == 1 && u.Requirements.Currency[0].Key == "ID_PRIMARY_LVL" && u.Requirements.Currency[0].Value == oldLvl);

            // A set keeps a store item that is both a reward and newly purchasable from appearing
            // twice when it is the same object.
            var rewardItems = new HashSet<StoreItemConfigData>();
            if (upgrad.Rewards != null)
            {
                foreach (var r in upgrad.Rewards.Where(u => u.Key is StoreItemConfigData))
                {
                    rewardItems.Add((StoreItemConfigData)r.Key);
                }

                // Currency rewards, except the level currency itself, go to RewardList with their
                // amount as text.
                foreach (var r in upgrad.Rewards.Where(u => u.Key is CurrencyConfigData && u.Key.Id != "ID_PRIMARY_LVL"))
                {
                    RewardList.Add(new RewardCurrencyViewModel(r.Value.ToString(), ((CurrencyConfigData)r.Key).IconPath, _factory));
                }
            }

            // Level re-reads the profile's level, which is the same value as lvl.
            foreach (var u in _config.GetAll<StoreItemConfigData>().Where(u => u.RequiredLevelForPurchase == Level && !string.IsNullOrEmpty(u.ItemId)).Where(u => _config.Get(u.ItemId) is DinoConfigData || _config.Get(u.ItemId) is WeaponConfigData ))
            {
                rewardItems.Add(u);
            }
            
            foreach (var r in rewardItems)
            {
                AvailableList.Add(new RewardViewModel(r, _config.Get<UpgradableEntityConfigData>(r.ItemId), _config, _factory));
            }

            // The visibility properties and Level have no setters to raise notifications, so any
            // refresh of them has to come from here, after both lists are filled.
            this.AllProperiesChange();
        }
    }
}
