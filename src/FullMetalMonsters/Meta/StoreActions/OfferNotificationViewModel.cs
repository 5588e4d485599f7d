/*
 * Binds a rotating offer notification that shows one active offer at a time. It keeps its own
 * ordered copy of the service's active offers. Injection starts the cycle. A PromiseTimer, ticked
 * in Update, fires after each configured interval; each firing reconciles the list and advances to
 * the next offer. A time-limited offer that has expired forces an early switch. Changing Current
 * reloads the icon and raises change notifications for every binding. Click opens either the offer
 * popup or the bank's offers tab, depending on a serialized flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Meta.StoreActions;
using FullMetalMonsters.Meta.View;
using FullMetalMonsters.Popups;
using FullMetalMonsters.UI;
using RSG;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace FullMetalMonsters.Meta.StoreActions
{
    [Binding]
    public class OfferNotificationViewModel : ViewModelMonoBehaviour
    {
        [SerializeField] private bool _goToPopupsOnClick;
        private readonly List<OfferInfo> _offers = new List<OfferInfo>();
        private IOffersService _offersService;
        private Sprite _icon;
        private OfferInfo _current;
        [Inject] private IGeneralPopupService _popupService;
        [Inject] private MetaUIViewModel _metaUi;
        private PromiseTimer _timer = new PromiseTimer();
        private float _switchTimer;

        [Inject]
        private void InjectService(IOffersService offersService, ConfigService config)
        {
            _offersService = offersService;
            _switchTimer = config.GetDesignFloat("OfferSwitchTimer", 5f);
            // Picks the first offer at once, then starts the timed cycle.
            SwitchOffer();
            UpdateOffers();
        }

        private void SwitchOffer()
        {
            var offers = _offersService.GetActiveOffers();
            // Reconciling instead of copying keeps offers already held in their current order, so
            // rotation carries on from where it was.
            _offers.RemoveAll(o => !offers.Contains(o));
            _offers.AddRange(offers.Where(no => !_offers.Contains(no)));
            if (_offers.Count == 0)
            {
                Current = null;
                return;
            }
            // IndexOf gives -1 when Current is null or has been removed, so the increment starts
            // at 0. Example: with three offers and Current at index 2, the next index is 3 % 3 =
            // 0.
            var index = _offers.IndexOf(Current);
            index++;
            index %= _offers.Count;
            Current = _offers[index];
        }

        private void UpdateOffers()
        {
            // Each wait ends by calling this again, so the cycle repeats for as long as Update
            // keeps ticking _timer.
            _timer.WaitFor(_switchTimer).Then(SwitchOffer).Then(UpdateOffers);
        }

        private void Update()
        {
            _timer.Update(Time.deltaTime);
            // An expired time-limited offer switches at once instead of waiting for the timer; if
            // the service still lists it, SwitchOffer simply rotates past it.
            if (Current != null && Current.IsTimeLimited && (Current.TimeLeft < TimeSpan.Zero))
            {
                SwitchOffer();
            }
            OnPropertyChanged(nameof(TimeLeft));
        }

        private OfferInfo Current
        {
            get { return _current; }
            set
            {
                if (_current == value)
                    return;
                _current = value;
                LoadIconOrTransparency(_current?.OfferConfig.IconPath, sprite => Icon = sprite);
                this.AllProperiesChange();
            }
        }

        [Binding] public bool IsNewVisible => false;
        [Binding] public bool IsVisible => Current != null;
        [Binding] public int Profit => Current?.OfferConfig.Profit ?? 0;
        [Binding] public string Name => Current?.OfferConfig.LidName;
        [Binding] public bool IsTimeLimited => Current?.IsTimeLimited ?? false;
        [Binding] public TimeSpan TimeLeft => Current?.TimeLeft ?? TimeSpan.Zero;

        [Binding]
        public Sprite Icon
        {
            get { return _icon; }
            set
            {
                if (Equals(value, _icon))
                    return;
                _icon = value;
                OnPropertyChanged(nameof(Icon));
            }
        }

        [Binding]
        public void Click()
        {
            if (_goToPopupsOnClick)
            {
                _popupService.ShowOfferPopup(Current, true);
            }
            else
            {
                _metaUi.ShowBank(BankTab.Offers);
            }
        }
    }
}
