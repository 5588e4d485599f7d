/*
 * Turns a store dino entry into a bindable offer item. The constructor resolves the full dino
 * config through the owning offer card's config service and wraps it in DinoParametersInfo, which
 * then feeds the type name, level and name. It also starts the portrait load and builds icon view
 * models for the abilities marked visible. A toggle shows or hides the parameter panel, and clicks
 * go to a delegate chosen by the creator.
 */
using System;
using System.Linq;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.UI;
using UnityEngine;
using UnityWeld.Binding;

namespace FullMetalMonsters.Meta.StoreActions
{
    [Binding]
    public class ActionDinoEntityViewModel : ViewModel, IBaseActionEntityInterface, IDisposable
    {
        [Binding]
        public string TypeName => ParametersInfo.Data.TypeLid;

        [Binding]
        public int Level => ParametersInfo.Level;

        [Binding]
        public ObservableList<ActionDinoEntityAbilityViewModel> Abilities { get; }
        
        [Binding]
        public IDinoParametersInfo ParametersInfo { get; }

        [Binding]
        public bool IsSpecial { get; }

        [Binding]
        public bool IsPrimary { get; set; }

        [Binding]
        public string Name => ParametersInfo.Name;

        [Binding]
        public int Count { get; }

        private readonly Action _actionClick;

        [Binding] 
        public bool IsParametersVisible
        {
            get => _isParametersVisible;
            set
            {
                if (value == _isParametersVisible)
                    return;
                _isParametersVisible = value;
                OnPropertyChanged();
            }
        }

        private bool _isParametersVisible;
        private bool _disposed;

        private Sprite _dinoIcon = TransparencySprite.Sprite;
        [Binding]
        public Sprite DinoIcon
        {
            get => _dinoIcon;
            set
            {
                // Once disposed, a portrait sprite that arrives late is ignored.
                if (_disposed)
                    return;
                if (Equals(value, _dinoIcon))
                    return;
                _dinoIcon = value;
                OnPropertyChanged();
            }
        }

        public ActionDinoEntityViewModel(OfferBankCard actionViewModel, StoreDinoConfigData storeDinoConfigData, Action actionClick, int count)
        {
            _actionClick = actionClick;
            // The store entry carries only an id. The full dino data is fetched by ItemId and is
            // the source for both the parameters and the ability list.
            var data = actionViewModel.ConfigService.Get<DinoConfigData>(storeDinoConfigData.ItemId);
            ParametersInfo = new DinoParametersInfo(data, actionViewModel.ConfigService);
            actionViewModel.ResourceFactory.
                Instantiate(ParametersInfo.OfferIconPath, TransparencySprite.Sprite).
                Then(sprite => DinoIcon = sprite).
                Done();
            // Only abilities flagged VisibleInInfo are listed, and each one starts its own icon
            // load. For example, a dino with three visible abilities triggers three loads besides
            // the portrait.
            Abilities = new ObservableList<ActionDinoEntityAbilityViewModel>(
                data.AbilitiesData.
                    Where(ability => ability.VisibleInInfo).
                    Select(ability => new ActionDinoEntityAbilityViewModel(ability.IconPath, actionViewModel.ResourceFactory)));
            Count = count;
            IsSpecial = actionViewModel.IsSpecial;
        }

        [Binding]
        public void ClickCallback()
        {
            // Runs whatever the creator passed in, so the click's effect is decided by the owning
            // card.
            _actionClick();
        }

        [Binding]
        public void SwitchParameters()
        {
            IsParametersVisible = !IsParametersVisible;
        }

        public void Dispose()
        {
            _disposed = true;
        }
    }
}
