/*
 * Holds one ability icon for the target panel's list. Setting IconPath shows the transparent
 * placeholder, then starts an asynchronous load through the factory. The sprite is applied only if
 * IconPath still equals the path the load was started for, so a quick run of path changes ends on
 * the last icon.
 */
using FullMetalMonsters.Core;
using UnityWeld.Binding;
using UnityEngine;

namespace FullMetalMonsters.UI
{
    [Binding]
    public class HudTargetPanelAbilityViewModel : ViewModel
    {
        private readonly IResourceFactory _resourceFactory;

        public HudTargetPanelAbilityViewModel(IResourceFactory resourceFactory)
        {
            _resourceFactory = resourceFactory;
        }

        private string _iconPath;

        /// <summary>
        /// Not bound; only Icon is. A null or empty path is passed to the factory as is.
        /// </summary>
        public string IconPath
        {
            get => _iconPath;
            set
            {
                if (_iconPath == value) return;
                _iconPath = value;

                Icon = TransparencySprite.Sprite;
                var path = _iconPath;
                _resourceFactory.Instantiate<Sprite>(path, TransparencySprite.Sprite).Then(sprite =>
                {
                    if (_iconPath == path) Icon = sprite;
                });
            }
        }

        private Sprite _icon = TransparencySprite.Sprite;

        [Binding]
        public Sprite Icon
        {
            get => _icon;
            set
            {
                if (Equals(value, _icon)) return;
                _icon = value;
                OnPropertyChanged(nameof(Icon));
            }
        }
    }
}
