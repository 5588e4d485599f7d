/*
 * Wraps one description config entry for binding. The name and description ids are read straight
 * from the entry. The icon starts as the transparent sprite and is swapped for the loaded sprite
 * when its load promise resolves.
 */
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.UI;
using UnityEngine;
using UnityWeld.Binding;

namespace FullMetalMonsters.Meta.View
{
    /// <summary>
    /// A feature line: its icon (transparent until loaded) and the localisation ids of its name
    /// and text.
    /// </summary>
    public class DescriptionViewModel : ViewModel
    {
        private readonly DescriptionConfigData _data;
        private Sprite _icon = TransparencySprite.Sprite;

        public DescriptionViewModel(DescriptionConfigData data, IResourceFactory factory)
        {
            _data = data;
            // Without an icon path no load starts, and the transparent sprite stays.
            if (!string.IsNullOrEmpty(data.IconPath))
            {
                factory.Instantiate<Sprite>(data.IconPath, TransparencySprite.Sprite).Then(sprite => Icon = sprite);
            }
        }

        public string Id => _data.Id;

        [Binding]
        public string NameLid => _data.LidName;

        [Binding]
        public string DescriptionLid => _data.DescriptionLid;

        [Binding]
        public Sprite Icon
        {
            get => _icon;
            set
            {
                // Setting the same sprite again raises no change notification.
                if (Equals(value, _icon)) return;
                _icon = value;
                OnPropertyChanged(nameof(Icon));
            }
        }
    }
}
