/*
 * Keeps the HUD weapons view in step with the controlled player on each late update: with no
 * controlled player the view is cleared, otherwise the player's weapons are found in GameState and
 * pushed to the view.
 */
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace FullMetalMonsters.UI
{
    public class PlayerHudWeaponsViewService : UpdatableService
    {
        private readonly IMatch _match;
        private readonly IHudWeaponsView _weaponsView;
        private readonly GameLogicConfig _config;
        private readonly GameState _gameState;

        [Inject]
        public PlayerHudWeaponsViewService(
            IMatch match,
            IHudWeaponsView touchInputView,
            GameLogicConfig config,
            LateUpdateService update,
            GameState gameState)
            : base(update)
        {
            _match = match;
            _weaponsView = touchInputView;
            _config = config;
            _gameState = gameState;
            Begin();
        }

        private void UpdateWeaponsViews(PlayerState playerController)
        {
            if (playerController == null)
            {
                _weaponsView.Clear();
                return;
            }

            // The match's PlayerState is matched to a GameState player by InstanceId; if none
            // matches, or the match has no weapons, the view keeps what it showed before.
            var player = _gameState.Players.Find(u => u.InstanceId == playerController.InstanceId);
            if (player != null && player.Weapons != null)
            {
                _weaponsView.SetWeapons(player.Weapons);
            }
        }

        public override void DoUpdate(float delta)
        {
            UpdateWeaponsViews(_match.GetPlayerControlled());
        }

        public override int UpdateQueue
        {
            get { return 10; }
        }
    }
}
