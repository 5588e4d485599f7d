/*
 * Backs one offer card in the store by exposing the offer's price, timer, badges and purchase
 * limit for binding and by building its rewarded items. The constructor walks the offer config's
 * Primary and Secondary entries, each an id paired with a count. It turns each entry into a dino,
 * weapon or currency item according to the runtime type of the config found for that id. Those
 * items read the resource factory, config service and special flag back from this card while they
 * are constructed. Buying is delegated to the action given at construction.
 */
using System;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.UI;
using UnityWeld.Binding;

namespace FullMetalMonsters.Meta.StoreActions
{
    [Binding]
    public class OfferBankCard : ViewModel, IDisposable
    {
        public OfferInfo Info { get; }
        public IResourceFactory ResourceFactory { get; }

        public ConfigService ConfigService { get; }
        [Binding] 
        public ObservableList<IBaseActionEntityInterface> Primary { get; } = new ObservableList<IBaseActionEntityInterface>();
        [Binding] 
        public ObservableList<IBaseActionEntityInterface> Secondary { get; } = new ObservableList<IBaseActionEntityInterface>();

        private readonly Action _buyAction;
        private readonly IProfileProvider _profileProvider;
        
        public OfferBankCard(OfferInfo info, IResourceFactory resourceFactory, ConfigService configService, IProfileProvider profileProvider, Action buyAction)
        {
            Info = info;
            _buyAction = buyAction;
            _profileProvider = profileProvider;

            // These must be assigned before the loops below, because each created item reads
            // ResourceFactory, ConfigService and IsSpecial from this card inside its own
            // constructor.
            ResourceFactory = resourceFactory;
            ConfigService = configService;
            
            foreach (var primaryItem in Info.OfferConfig.Primary) 
            {
                Primary.Add(CreateEntity(primaryItem.Key, primaryItem.Value, true));
            }
            foreach (var secondaryItem in Info.OfferConfig.Secondary) 
            {
                Secondary.Add(CreateEntity(secondaryItem.Key, secondaryItem.Value, false));
            }
        }

        [Binding]
        public bool IsSpecial => Info.OfferConfig.IsSpecial;
        [Binding]
        public int Profit => Info.OfferConfig.Profit;
        [Binding]
        public bool IsTimeLimited => Info.IsTimeLimited;
        [Binding]
        public TimeSpan TimeLeft => Info.TimeLeft;
        [Binding]
        public bool IsNewBadgeVisible => Info.OfferConfig.NewBadge;
        [Binding]
        public string Name => Info.OfferConfig.LidName;
        [Binding]
        public string DiscontPrice => Utils.GetLocalizedPrice(Info.Iap);
        [Binding]
        public bool IsCountLimited => Info.IsCountLimited;

        /// <summary>
        /// The profile records how many of this offer were bought as a currency keyed by the offer
        /// id.
        /// </summary>
        private int BoughtCount => _profileProvider.Profile.GetCurrency(Info.OfferConfig.Id);

        /// <summary>
        /// Example: a limit of 3 with 1 bought gives 2. When the filter has no Count, the total is
        /// 0, so the result is zero or negative.
        /// </summary>
        [Binding]
        public int AvailableCount => TotalCount - BoughtCount;
        [Binding]
        public int TotalCount => Info.OfferConfig.FilterInstance.Count ?? 0;
        /// <summary>
        /// An offer without a count limit can always be bought. A limited offer needs at least one
        /// left, so 3 of 3 bought gives false.
        /// </summary>
        [Binding]
        public bool CanBeBought => !IsCountLimited || AvailableCount > 0;

        [Binding]
        public void BuyIt()
        {
            _buyAction();
        }
        
        private IBaseActionEntityInterface CreateEntity(string id, int count, bool isPrimary)
        {
            var storeItem = ConfigService.Get<EntityWithId>(id);
            // The view model is chosen by the config's runtime type. Any other type falls through
            // to the exception below.
            switch (storeItem)
            {
                case StoreDinoConfigData dinoCfg:
                    return new ActionDinoEntityViewModel(this, dinoCfg, () => ClickDino(dinoCfg), count) {IsPrimary = isPrimary};
                case StoreWeaponConfigData weaponCfg:
                    return new ActionWeaponEntityViewModel(this, weaponCfg, count, () => ClickWeapon(weaponCfg)) {IsPrimary = isPrimary};
                case CurrencyConfigData currencyCfg:
                    return new ActionCurrencyEntityViewModel(this, currencyCfg, count, isPrimary) {IsPrimary = isPrimary};
            }
            throw new NotImplementedException("Entity for "+storeItem.GetType().Name+" is not valid");
            
        }

        private void ClickWeapon(StoreWeaponConfigData weaponCfg)
        {
        }

        private void ClickDino(StoreDinoConfigData dinoCfg)
        {
        }

        public void Dispose()
        {
            // Each reward item in both lists is disposed so that its pending icon loads no longer
            // update it.
            foreach (var item in Primary)
                item.Dispose();
            foreach (var item in Secondary)
                item.Dispose();
        }

        /// <summary>
        /// TimeLeft is computed from Info on every read, so bound views see the countdown move only
        /// when a caller invokes this method.
        /// </summary>
        public void Update()
        {
            OnPropertyChanged(nameof(TimeLeft));
        }
    }
}
