/*
 * Drives the match HUD: the clock label, panel toggles, settings-panel visibility and two lists of
 * per-player top-panel marks split by team. Outside code pushes data in through SetTimePassed and
 * SetPlayers, and it listens for the respawn and leave events raised by bound button handlers. The
 * settings view model is injected so these handlers can open or close it. SetPlayers reuses
 * existing mark view models by player id and creates missing ones with the team's colours. It then
 * sets each mark's state and finally drops marks for players who are gone or disabled.
 */
using System;
using FullMetalMonsters.Core.Network;
using UnityEngine;
using UnityWeld.Binding;

namespace FullMetalMonsters.UI
{
    [Binding]
    public class MatchUIViewModel : ViewModelMonoBehaviour, IMatchUIView
    {
        /// <summary>
        /// Colour set handed to each new mark view model. One instance is serialized for allies and
        /// one for enemies.
        /// </summary>
        [Serializable]
        public class PlayerTopMarkSettings
        {
            public Color GlowColor;
            public Color EmptyColor;
            public Color ActiveColor;
        }
        
        [Zenject.Inject]
        private MatchSettingsViewModel _settings;

        [SerializeField]
        private PlayerTopMarkSettings _allyPlayerMarkTopPanelColorSettings;
        
        [SerializeField]
        private PlayerTopMarkSettings _enemyPlayerMarkTopPanelColorSettings;
        
        [Binding]
        public ObservableList<HudTopPanelPlayerMarkViewModel> AllyPlayers { get; } = new ObservableList<HudTopPanelPlayerMarkViewModel>();

        [Binding]
        public ObservableList<HudTopPanelPlayerMarkViewModel> EnemyPlayers { get; } = new ObservableList<HudTopPanelPlayerMarkViewModel>();

        private bool _spawnPanelEnabled;

        private bool _gameplayUIEnabled;

        private float _timePassed;

        private float _countdown;

        private bool _dominationModeUiEnabled;
        
        private bool _settingsPanelEnabled;

        private string _speedLabel;
        
        /// <summary>
        /// A plain auto-property: SetTimePassed fills it and raises the change notification itself.
        /// </summary>
        [Binding]
        public string TimePassed { get; set; }

        [Binding]
        public bool SpawnPanelEnabled
        {
            get { return _spawnPanelEnabled; }
            set
            {
                if (_spawnPanelEnabled == value)
                    return;
                

                _spawnPanelEnabled = value;
                OnPropertyChanged(nameof(SpawnPanelEnabled));
            }
        }

        /// <summary>
        /// Unlike the other toggles here, this setter notifies even when the value is unchanged.
        /// </summary>
        [Binding]
        public bool GameplayUIEnabled
        {
            get { return _gameplayUIEnabled; }
            set
            {
                _gameplayUIEnabled = value;
                OnPropertyChanged(nameof(GameplayUIEnabled));
            }
        }

        /// <summary>
        /// Flips the settings panel. The panel's IsVisible setter handles notification and ignores
        /// writes that change nothing.
        /// </summary>
        [Binding]
        public void SwitchSettings()
        {
            _settings.IsVisible = !_settings.IsVisible;
        }
        [Binding]
        public bool DominationModeUIEnabled
        {
            get { return _dominationModeUiEnabled; }
            set
            {
                if (_dominationModeUiEnabled == value)
                    return;
                

                _dominationModeUiEnabled = value;
                OnPropertyChanged(nameof(DominationModeUIEnabled));
            }
        }
        
        /// <summary>
        /// Hides the settings panel first, then raises the event. With no subscriber, only the
        /// panel closes.
        /// </summary>
        [Binding]
        public void RespawnOtherClicked()
        {
            _settings.IsVisible = false;
            OnRespawnOtherClicked?.Invoke();
        }

        /// <summary>
        /// _leaveClicked latches on the first click and is not reset in this class, so
        /// OnLeaveMatchClicked fires at most once per instance.
        /// </summary>
        [Binding]
        public void LeaveMatchClicked()
        {
            if (_leaveClicked)
                return;

            _leaveClicked = true;
            _settings.IsVisible = false;
            OnLeaveMatchClicked?.Invoke();
        }
        
        public event Action OnRespawnOtherClicked;
        public event Action OnLeaveMatchClicked;
        
        /// <summary>
        /// Holds the last whole second shown, so reformatting is skipped while the floored value
        /// stays the same. It starts at 0, so a first call with a value from 0 up to just below 1
        /// is skipped and the label stays unset.
        /// </summary>
        private int _prevValue;
        private bool _leaveClicked;

        public void SetTimePassed(float value)
        {
            // Flooring rounds toward negative infinity, so 12.7 gives 12 and -4.3 gives -5. The
            // label updates once per whole-second step in either direction.
            if (_prevValue == Mathf.FloorToInt(value))
                return;
            _prevValue = Mathf.FloorToInt(value);
            // Non-negative values are shown as two-digit minutes and seconds; for example, 125.4
            // becomes 02:05. TimeSpan.Minutes wraps at 60, so hours are not shown.
            if (value >= 0)
            {
                var ts = TimeSpan.FromSeconds(value);
                TimePassed = string.Format("{0:D2}:{1:D2}", ts.Minutes, ts.Seconds);
            }
            else
            {
                // Negative values are a countdown shown as bare seconds. The magnitude is rounded
                // to a whole number with no leading zeros, so -4.3 shows as 4.
                TimePassed = Mathf.Abs(value).ToString("##.");
            }

            OnPropertyChanged(nameof(TimePassed));
        }

        [Binding]
        public string SpeedLabel
        {
            get { return _speedLabel; }
            set
            {
                if (value == _speedLabel)
                    return;

                _speedLabel = value;
                OnPropertyChanged(nameof(SpeedLabel));
            }
        }

        /// <summary>
        /// Can be called repeatedly with fresh state. Existing marks are looked up by id, so each
        /// player keeps a single mark in its team list.
        /// </summary>
        public void SetPlayers(GameState gameState, MatchParameters mp, byte allyTeamId)
        {
            foreach (var matchPlayer in mp.Players)
            {
                if(matchPlayer.IsDisabled)
                    continue;
                
                // Only the team equal to allyTeamId counts as allied; players from every other
                // team go to EnemyPlayers.
                bool isAlly = matchPlayer.Team == allyTeamId;
            
                var collection = isAlly ? AllyPlayers : EnemyPlayers;

                HudTopPanelPlayerMarkViewModel playersViewModel = null;
                for (var i = 0; i < collection.Count; i++)
                {
                    if (collection[i].PlayerId == matchPlayer.Id)
                    {
                        playersViewModel = collection[i];
                        break;
                    }
                }

                if (playersViewModel == null)
                {
                    playersViewModel = new HudTopPanelPlayerMarkViewModel(
                        matchPlayer.Id,
                        isAlly ? _allyPlayerMarkTopPanelColorSettings : _enemyPlayerMarkTopPanelColorSettings
                        );
                    collection.Add(playersViewModel);
                }

                // Find gives null when the player has no state entry. The ?. chain below gives
                // null when the score entry or its value is missing.
                var playerState = gameState.PlayerStates.Find(u => u.PlayerId == matchPlayer.Id);

                var deadSlots = 
                    gameState.MatchState.PlayerScore.Find(u => u.Key == matchPlayer.Id)?
                    .Value?.DeadSlots;
                    
                // A nonzero InstanceId means the player is currently in play, so the mark shows
                // Active. A missing state falls to the death-count branch.
                if (playerState != null && playerState.InstanceId != 0)
                {
                    playersViewModel.SetState(HudTopPanelPlayerMarkViewModel.State.Active);
                }
                else
                {
                    var deaths = deadSlots?.Count ?? 0;

                    // The usable slots are the smaller of the configured count and the pilot
                    // count. For example, with 3 configured, 2 pilots and 2 deaths the mark is
                    // Disabled, while 1 death gives Preparing.
                    var count = Mathf.Min(matchPlayer.Config.Count, matchPlayer.PilotsCount);

                    if (deaths < count)
                        playersViewModel.SetState(HudTopPanelPlayerMarkViewModel.State.Preparing);
                    else
                        playersViewModel.SetState(HudTopPanelPlayerMarkViewModel.State.Disabled);
                }
            }
            // The index advances only when nothing is removed, so the item that shifts into the
            // freed slot is not skipped. A mark is dropped if its player has left the parameters
            // or is disabled. Find is reached only when TrueForAll is false, so it returns a
            // player there.
            for (var index = 0; index < AllyPlayers.Count;)
            {
                var viewModel = AllyPlayers[index];
                if (mp.Players.TrueForAll(u => u.Id != viewModel.PlayerId) ||
                    mp.Players.Find(pl => pl.Id == viewModel.PlayerId).IsDisabled)
                    AllyPlayers.RemoveAt(index);
                else
                    index++;
            }
            // Same pruning as above, for the enemy list.
            for (var index = 0; index < EnemyPlayers.Count;)
            {
                var viewModel = EnemyPlayers[index];
                if (mp.Players.TrueForAll(u => u.Id != viewModel.PlayerId) ||
                    mp.Players.Find(pl => pl.Id == viewModel.PlayerId).IsDisabled)
                    EnemyPlayers.RemoveAt(index);
                else
                    index++;
            }
        }
    }
}
