/*
 * Drives the meta header: configures the back button, shows or hides the battle group, and toggles
 * the match settings panel. Awake marks the settings panel as outside gameplay and hides it, so
 * the panel starts closed in the meta screens. Callers set up the back button and battle group
 * together through SetupBackButton.
 */
using System;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Popups;
using FullMetalMonsters.UI;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace FullMetalMonsters.Meta.View
{
    [Binding]
    public class HeaderViewModel : ViewModelMonoBehaviour, IBackButton
    {
        [Inject] HeaderPlayerInfoViewModel  _playerInfo;
        [Inject] HeaderBackButtonViewModel  _backButton;
        
        [Inject] IGeneralPopupService _popupService;
        [Inject] MatchSettingsViewModel _settings;

        /// <summary>
        /// Battle group is visible until a caller turns it off.
        /// </summary>
        private bool _isBattleGroupVisible = true;

        
        void Awake()
        {
            _settings.IsGameplay = false;
            _settings.Hide();
        }

        /// <summary>
        /// Text and click handler are only replaced when enabling, so disabling keeps the previous
        /// ones; battle group visibility is applied in both cases.
        /// </summary>
        public void SetupBackButton(bool enable, string text, Action onClick, bool isBattlegroupVisible)
        {
            _backButton.IsShow = enable;
            if (enable)
            {
                _backButton.Text = text;
                _backButton.OnClick = onClick;
            }
            IsBattleGroupVisible = isBattlegroupVisible;
        }

        [Binding]
        public void OnSettingButtonClick()
        {
            // Toggles by the panel's current visibility: one click opens it, the next closes it.
            if (_settings.IsVisible)
            {
                _settings.Hide();
            }
            else
            {
                _settings.Show();
            }
        }

        [Binding]
        public bool IsBattleGroupVisible
        {
            get => _isBattleGroupVisible;
            set
            {
                if (value == _isBattleGroupVisible) return;
                _isBattleGroupVisible = value;
                OnPropertyChanged();
            }
        }
    }
}
