/*
 * Runs a single-player match in which some participants are bots. Each bot entry in the match
 * settings gets a BotSpawner that keeps requesting spawns. Each spawned bot gets its input from
 * the bot logic service instead of the regular input generator. The local entry's team is stored
 * as the player team, and the camera follows the local player when it spawns. Removing a player
 * drops its bot control and its samplers, and End stops every spawner before the base class ends
 * the match. Start, death, finish and leaving are reported to analytics.
 */
using System.Collections.Generic;
using FullMetalMonsters.Ai;
using FullMetalMonsters.Ai.States;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.GameServer;
using FullMetalMonsters.Meta;
using UnityEngine;
using Zenject;

namespace FullMetalMonsters.Core
{
    public class BotMatch : SinglePlayerMatch
    {
        [Inject]
        private BotLogicService _botService;
        [Inject] 
        private SimulationUpdateService _updateService;
        [Inject]
        private CoroutineRunner _runner;

        [Inject]
        protected AnalyticsDataProvider _analytics;

        [Inject]
        protected ClientPlayerStatistic _playerStatistic;

        /// <summary>
        /// One spawner per bot id. CreateBotSpawner refuses duplicates, and RemoveBotSpawner takes
        /// one out.
        /// </summary>
        protected readonly List<BotSpawner> _botSpawners = new List<BotSpawner>();
        /// <summary>
        /// Set from the Local entry in StartMatch. It stays at its default until then.
        /// </summary>
        protected byte _playerTeam;

        public override byte GetPlayerTeam()
        {
            return _playerTeam;
        }

        protected virtual void TrackDinoSpawn(PlayerState state)
        {
        }

        protected override void OnPlayerSpawned(Player player, PlayerState state)
        {
            // The settings entry is looked up by player id. Only the Local entry gets the camera
            // and becomes the controlled player, but every spawned player still gets an input
            // generator below.
            var isRealPlayer = _settings.Players.Find(pl => pl.Id == state.PlayerId).PlayerType == PlayerType.Local;
            if (isRealPlayer)
            {
                _camera.AttachTarget(player);
                _playerControlled = state;
            }
            CreateInputGenerator(state);
        }

        protected override void CreateInputGenerator(PlayerState state)
        {
            // Bots are routed to the bot logic service. Any other player type falls back to the
            // base generator.
            if (_settings.Players.Find(pl => pl.Id == state.PlayerId).PlayerType == PlayerType.Bot)
            {
                CreateBotInputGenerator(state);
            }
            else
            {
                base.CreateInputGenerator(state);
            }
        }

        protected virtual void CreateBotInputGenerator(PlayerState state)
        {
            // The presence check keeps a respawned bot from being registered twice with the bot
            // service.
            if (!_botService.IsPresent(state))
            {
                _botService.Add(new BotData
                {
                    GameState = _gameState,
                    PlayerState = state
                });
            }
        }

        protected override void OnPlayerRemoved(Player player)
        {
            base.OnPlayerRemoved(player);
            BotControlRemoved(player);
            // Samplers are matched by player id, so every sampler of the removed player is
            // dropped, not just the first.
            _gameState.Samplers.RemoveAll(sm => sm.Id == player.PlayerId);
            _gameState.StateSamplers.RemoveAll(sm => sm.Id == player.PlayerId);
        }

        protected void BotControlRemoved(Player player)
        {
            _botService.Remove(player);
        }

        public override void PlayerDied(PlayerState deadone)
        {
            // Only the controlled player's death is reported, and it is sent before the base class
            // handles the death.
            if (deadone.PlayerId == GetPlayerControlledId())
            {
                _analytics.OnDinoSpawned(_settings, deadone, _gameState, _playerStatistic);
            }
            base.PlayerDied(deadone);
        }

        #region LocalMatch overrides

        public override void StartMatch()
        {
            // The bot service is begun before the base start runs. Spawners are created only after
            // that.
            _botService.Begin();
            base.StartMatch();

            foreach (var pl in _settings.Players)
            {
                switch (pl.PlayerType)
                {
                    case PlayerType.Bot:
                        CreateBotSpawner(pl);
                        break;
                    case PlayerType.Local:
                        _playerTeam = pl.Team;
                        break;
                    default:
                        // For a switch inside a foreach, continue just moves to the next player.
                        // This is the same effect as break here.
                        continue;
                }
            }
            _analytics.OnMatchStarted(_settings, 
                (int)(_gameState.LocalPlayerTick/_configService.GetAny<GameLogicConfig>().SimulationFreq));
        }

        protected virtual void CreateBotSpawner(MatchPlayer pl)
        {
            // A null entry or a bot id that already has a spawner is ignored. A bot therefore
            // never gets two spawners requesting spawns at once.
            if (pl == null || _botSpawners.Exists(sp => sp.BotId == pl.Id))
            {
                return;
            }
            // The bot's Config is passed as its dino list. The spawner picks spawn slots from that
            // list.
            var botSpawner = new BotSpawner(this, _settings, pl.Id, pl.Team, 
                pl.Config, _gameState, _updateService, _runner, _configService);
            _botSpawners.Add(botSpawner);
        }

        protected void RemoveBotSpawner(byte id)
        {
            var botSpawner = _botSpawners.Find(sp => sp.BotId == id);
            // If no spawner has the id, Stop is skipped and removing null leaves the list
            // unchanged.
            botSpawner?.Stop();
            _botSpawners.Remove(botSpawner);
        }

        public override void End()
        {
            // Each spawner is stopped, which unregisters its update and cancels any pending spawn.
            // The list itself is kept.
            foreach (var botSpawner in _botSpawners)
            {
                botSpawner.Stop();
            }
            base.End();
        }
        
        public override void Finish()
        {
            base.Finish();
                // analytics reporter
            if (GetPlayerControlled() != null)
            {
                // The surviving controlled player's stats go out before the match-finished event.
                _analytics.OnDinoSpawned(_settings, GetPlayerControlled(), _gameState, _playerStatistic);
            }
            _analytics.OnMatchFinished(_settings, _gameState.MatchState,
                GetPlayerControlledId(),
                GetPlayerControlled() != null,
                AnalyticsDataProvider.MatchFinishReason.finished);
        }

        public override void Leave()
        {
            base.Leave();
            // The leaver counts as having no pilots left when the number of dead slots equals the
            // number of dinos in their config. For example, 3 dead slots with 3 dinos reports
            // left_no_pilots.
            var isDeserterLeft = _gameState.MatchState.PlayerScore.Find(u => u.Key == GetPlayerControlledId()).Value.DeadSlots.Count 
                == _settings.Players.Find(pl => pl.Id == GetPlayerControlledId()).Config.Count;
            // The result is overwritten as a leave, and the match length is the tick at the moment
            // of leaving.
            _gameState.MatchState.Result = new MatchResult
            {
                MatchLength = _gameState.LocalPlayerTick,
                MatchFinishResult = MatchFinishResult.Left,
                FinishReason = MatchFinishReason.Left
            };

                // analytics reporter (aggregating dino lives)
            _analytics.OnMatchFinished(_settings, _gameState.MatchState, 
                GetPlayerControlledId(), GetPlayerControlled() != null, 
                isDeserterLeft ? AnalyticsDataProvider.MatchFinishReason.left_no_pilots : AnalyticsDataProvider.MatchFinishReason.left);
        }

        #endregion
    }
}
