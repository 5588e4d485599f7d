/*
 * Each update, feeds the match UI view the clock value and the player marks, and turns the view's
 * respawn and leave events into match calls. Begin and End pair the event subscriptions with the
 * base registration, so End must run for the handlers to be released.
 */
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;
using UnityEngine;
using Zenject;


namespace FullMetalMonsters.UI
{

    public class PlayerHudMatchUiService : UpdatableService
    {
        private readonly IMatch _match;
        private readonly MatchParameters _settings;
        private readonly IMatchUIView _matchUiView;
        private readonly GameState _gameState;

        [Inject]
        public PlayerHudMatchUiService(UpdateService update, IMatch match, MatchParameters settings,
             IMatchUIView matchUiView, GameState gameState) : base(update)
        {
            _match = match;
            _settings = settings;
            _matchUiView = matchUiView;
            _gameState = gameState;
            // Begin runs only after every field is assigned, so the overridden Begin can subscribe
            // to the view's events.
            Begin();
        }

        public override void Begin()
        {
            base.Begin();
            _matchUiView.OnRespawnOtherClicked += OnRespawnClicked;
            _matchUiView.OnLeaveMatchClicked += OnLeaveClicked;
        }

        public override void End()
        {
            _matchUiView.OnRespawnOtherClicked -= OnRespawnClicked;
            _matchUiView.OnLeaveMatchClicked -= OnLeaveClicked;
            base.End();
        }

        private void OnRespawnClicked()
        {
            _match.DestroySelf();
        }
        
        private void OnLeaveClicked()
        {
            _match.Leave();
        }

        private void UpdateMatchUiView()
        {
            // During the countdown the value is negative and counts up toward zero. After it, the
            // value is the remaining match time, clamped at zero. With a countdown of 5 and a
            // duration of 300, it passes -3 at 2 seconds, 240 at 65 seconds and 0 at 400 seconds.
            if (_match.MatchTimePassed < _settings.MatchConfig.Countdown)
            {
                _matchUiView.SetTimePassed(_match.MatchTimePassed - _settings.MatchConfig.Countdown);
            }
            else
            {
                _matchUiView.SetTimePassed(
                    Mathf.Max(0,(_settings.MatchConfig.MatchDuration + _settings.MatchConfig.Countdown
                    - _match.MatchTimePassed))
                    );
            }
            _matchUiView.SetPlayers(_gameState, _settings, _match.GetPlayerTeam());
        }
        public override void DoUpdate(float delta)
        {
            UpdateMatchUiView();
        }

        public override int UpdateQueue => 1;
    }
}
