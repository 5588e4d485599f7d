/*
 * Holds the icon of one dino ability in an offer entry. The constructor starts loading the sprite
 * from the given path, and the Icon setter publishes it when the load completes, raising a change
 * only when the sprite differs.
 */
using FullMetalMonsters.Core;
using FullMetalMonsters.UI;
using UnityEngine;
using UnityWeld.Binding;

namespace FullMetalMonsters.Meta.StoreActions
{
    [Binding]
    public class ActionDinoEntityAbilityViewModel : ViewModel
    {
        private Sprite _icon = TransparencySprite.Sprite;
        [Binding]
        public Sprite Icon
        {
            get => _icon;
            set
            {
                if (Equals(value, _icon))
                    return;
                _icon = value;
                OnPropertyChanged();
            }
        }

        public ActionDinoEntityAbilityViewModel(string iconPath, IResourceFactory factory)
        {
            factory.Instantiate(iconPath, TransparencySprite.Sprite).Then(u => Icon = u);
        }
    }
}
