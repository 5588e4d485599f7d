/*
 * Bindable store card view models for the bank screen. Each card holds fixed count, name, discount
 * and price values, plus an icon that is loaded from the resource factory and raises an "Icon"
 * change when it arrives. BuyIt invokes the callback passed to the constructor. The gold and
 * silver cards only forward their arguments. The video-ad card derives its values from a store
 * currency config and adds ad availability and a restore countdown.
 */
using System;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.Advertisement;
using FullMetalMonsters.UI;
using UnityEngine;
using UnityWeld.Binding;

namespace FullMetalMonsters.Meta.View
{
    public abstract class BaseBankCard : ViewModel
    {
        [Binding]
        public int Count { get; }
        [Binding]
        public string Name { get; }
        [Binding]
        public float Discount { get; }
        [Binding]
        public Sprite Icon
        {
            get => _icon;
            set
            {
                // Assigning the sprite already held raises no notification; for example, the
                // constructor's null assignment is silent while _icon is still null.
                if (object.Equals(value, _icon))
                    return;
                _icon = value;
                OnPropertyChanged("Icon");
            }
        }
        [Binding]
        public string Price { get; }

        [Binding]
        public bool IsDiscountVisible => Discount > 0;

        private Action OnClick;
        private Sprite _icon;

        protected BaseBankCard(int count, string name, float discount, string icon, string price, IResourceFactory factory, Action onClick)
        {
            Count = count;
            Name = name;
            Discount = discount;
            Price = price;
            OnClick = onClick;
            Icon = null;
            
            // A null or empty path leaves Icon null. Otherwise the sprite is set when the
            // factory's promise resolves, which can be after construction, and that assignment
            // raises the "Icon" change.
            if (!string.IsNullOrEmpty(icon))
                factory.Instantiate<Sprite>(icon).Then(sprite => Icon = sprite);
        }

        [Binding]
        public void BuyIt()
        {
            // With a null callback, BuyIt does nothing.
            OnClick?.Invoke();
        }
    }
    
    [Binding]
    internal class GoldBankCard : BaseBankCard
    {
        public GoldBankCard(int count, string name, float discount, string icon, string price, IResourceFactory factory,
            Action onClick) : base(count, name, discount, icon, price, factory, onClick)
        {
        }
    }
    [Binding]
    internal class SilverBankCard : BaseBankCard
    {
        public SilverBankCard(int count, string name, float discount, string icon, string price, IResourceFactory factory,
            Action onClick) : base(count, name, discount, icon, price, factory, onClick)
        {
        }
    }

    [Binding]
    internal class VideoAdBankCard : BaseBankCard
    {
        public VideoAdBankCard(StoreCurrencyConfigData storeCfg, IAdManager adsManager, IResourceFactory factory, Action onClick, Placements placement) :
            base(storeCfg.GetRewardItemCount(storeCfg.ItemId), storeCfg.LidName, 0, storeCfg.GetCurrencyConfig().GetBigIcon(storeCfg.GetRewardItemCount(storeCfg.ItemId)), "video_ad_button_text_available", factory, onClick)
        {
            _storeCfg = storeCfg;
            _adsManager = adsManager;
            _placement = placement;
        }

        [Binding]
        public bool Avaialble => _adsManager.HasFreeGold() && _adsManager.IsAvaialble(_placement);
        [Binding]
        public TimeSpan TimeToRestore => Avaialble ? TimeSpan.Zero : _adsManager.RestoreDateTime("ADS_TOKEN") - DateTime.UtcNow;
        
        private StoreCurrencyConfigData _storeCfg;
        private readonly IAdManager _adsManager;
        private Placements _placement;
    }
}
