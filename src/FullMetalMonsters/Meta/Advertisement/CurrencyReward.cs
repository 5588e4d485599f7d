/*
 * Presents one store currency entry as an ad reward. The view binds its localisation id and its
 * icon, and the lid button text follows the reward type. Claiming buys the store item through the
 * profile editor. The icon starts transparent and is replaced once the sprite named in the
 * currency config has loaded.
 */
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.Shared;
using RSG;
using UnityEngine;
using UnityWeld.Binding;

namespace FullMetalMonsters.Meta.Advertisement
{
    /// <summary>
    /// A free currency offer from the store, bought for an ad token.
    /// </summary>
    class CurrencyReward : BaseAdReward
    {
        private readonly StoreCurrencyConfigData _storeItem;
        private Sprite _icon = TransparencySprite.Sprite;

        public CurrencyReward(StoreCurrencyConfigData storeItem, ConfigService config, IResourceFactory resources)
        {
            _storeItem = storeItem;
            // The icon path comes from the currency config entry keyed by the store item's ItemId,
            // not from the store entry itself. A null or empty path keeps the transparent sprite.
            var iconPath = config.Get<CurrencyConfigData>(storeItem.ItemId).IconPath;
            if (!string.IsNullOrEmpty(iconPath))
            {
                // The Icon setter raises a change notification, so a bound view switches from the
                // placeholder when the load promise resolves.
                resources.Instantiate<Sprite>(iconPath, TransparencySprite.Sprite).Then(sprite => Icon = sprite);
            }
        }

        [Binding]
        public string LidName => _storeItem.LidName;

        [Binding]
        public Sprite Icon
        {
            get => _icon;
            private set
            {
                _icon = value;
                OnPropertyChanged(nameof(Icon));
            }
        }

        public override IPromise Claim(IProfileEditor profileEditor)
        {
            // Passes null as the second argument and the post-match screen name as the third.
            return profileEditor.BuyItem(_storeItem, null, "PostMatchScreen");
        }

        public override void SetRewardType(RewardType t)
        {
            // Present selects the take text id; every other reward type selects the watch text id.
            LidButtonText = t == RewardType.Present ? "ads_reward_currency_take" : "ads_reward_currency_watch";
        }

        public override string ToString()
        {
            return $"Currency({_storeItem.Id})";
        }
    }
}
