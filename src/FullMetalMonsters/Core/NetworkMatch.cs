/*
 * Runs the client side of an online match on top of BotMatch. Start, finish and reconnect arrive
 * as events from the network provider and the matchmaking service. GameplayService's network tick
 * sends this client's data at most once per 31 ticks and pulls in incoming data. Each DoUpdate
 * replays the buffered match-state samples between the last applied tick and the current
 * simulation tick, applying server match state, kill and health records and spawn responses. It
 * then moves sampled states of remote players into PlayerStates, reconciles Player objects with
 * those states, and records the states this client owns: its own player and the bots BotsHosts
 * assigns to it.
 */
using System;
using System.Collections.Generic;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.Meta.Ui;
using RSG;
using UnityEngine;
using Zenject;
using PostGameScreen = FullMetalMonsters.Meta.Ui.PostGameScreen;

namespace FullMetalMonsters.Core
{
    public class NetworkMatch : BotMatch
    {
        private IGameNetworkProvider _networkProvider;
        private byte _playerId = 255;
        /// <summary>
        /// Ids of the bots this client drives. UpdateNetworkBotsOwnership keeps it in step with the
        /// BotsHosts entries keyed by our id, and it is checked wherever local ownership decides
        /// what to apply, record or control.
        /// </summary>
        private readonly List<byte> _hostedBots = new List<byte>();
        
        [Inject] private BattlePerformanceService _performanceService;

        private MMService _mmService;
        private byte _spawnedHangarId;
        private IConfigSource _mapsConfig;
        private Coroutine _reconnectCoroutine;
        /// <summary>
        /// Network tick of the last SendData, used by NetworkUpdate to throttle sending.
        /// </summary>
        private uint _prevSendTick;
        /// <summary>
        /// Lower end of the tick range DoUpdate replays. It is set to the current simulation tick
        /// after each pass.
        /// </summary>
        private uint _prevAppliedMatchStateTick = 0;
        /// <summary>
        /// Pending promise for the local player's spawn request. Repeated requests share it, and
        /// clearing HasSpawnRequest resolves it.
        /// </summary>
        private Promise _spawnRequestPromise;

        /// <summary>
        /// End undoes these subscriptions, except OnNetworkUpdate, which OnMatchFinished removes.
        /// OnMatchStarted also unsubscribes itself.
        /// </summary>
        [Inject]
        public void InjectDependencies(
            MMService mm,
            IGameNetworkProvider networkProvider,
            GameplayService gameplayService)
        {
            _mmService = mm;
            _mmService.OnMMFailed += Leave;
            _networkProvider = networkProvider;
            _networkProvider.OnMatchStarted += OnMatchStarted;
            _networkProvider.OnMatchFinished += OnMatchFinished;
            _networkProvider.OnReconnectDataReceived += ReconnectReceived;
            _gameplayService = gameplayService;
            _gameplayService.OnNetworkUpdate += NetworkUpdate;
        }

        public override byte GetPlayerControlledId()
        {
            return _mmService.GetMyId();
        }

        /// <summary>
        /// Caches the team on the first call. A team of 0 looks the same as "not cached", so for
        /// such a team the lookup runs again on every call.
        /// </summary>
        public override byte GetPlayerTeam()
        {
            if (_playerTeam == default(byte))
            {
                _playerTeam = _settings.Players.Find(pl => pl.Id == _mmService.GetMyId()).Team;
            }

            return _playerTeam;
        }

        /// <summary>
        /// Derived from CurrentSpawnRequestSlot, where -1 means no request. Setting true does
        /// nothing, because RequestPlayerSpawn sets the slot itself. Setting false clears the slot,
        /// then resolves and drops the promise, so the next request gets a fresh one.
        /// </summary>
        private bool HasSpawnRequest
        {
            get { return _gameState.CurrentSpawnRequestSlot != -1; }
            set
            {
                if (value)
                {
                    return;
                }
                
                _gameState.CurrentSpawnRequestSlot = -1;
                _spawnRequestPromise?.Resolve();
                _spawnRequestPromise = null;
            }
        }

        public override void Begin()
        {
            base.Begin();
            _performanceService.Begin();
        }

        public override void End()
        {
            base.End();
            _mmService.OnMMFailed -= Leave;
            _mmService.ClearReconnectData();
            _networkProvider.OnMatchStarted -= OnMatchStarted;
            _networkProvider.OnMatchFinished -= OnMatchFinished;
            _networkProvider.OnReconnectDataReceived -= ReconnectReceived;
            if (_mmService.IsRunning)
            {
                _mmService.End();
            }

            _performanceService.End();
        }

        protected override PostGameScreen.MatchResultSave ComputeResult()
        {
            var save = base.ComputeResult();
            save.IsOnline = true;
            _networkProvider.AppendToMatchResult(save);
            return save;
        }

        protected override void StartGameplayService()
        {
            Debug.Log("Gameplay service");
            _gameplayService.AutoUpdate = false;
            _gameplayService.SetNetworkUpdated(_networkProvider);
            _gameplayService.SetCountdown(_settings.MatchConfig.Countdown);
            _gameplayService.Begin();
        }

        /// <summary>
        /// Rebuilds local state after a reconnect. The simulation tick jumps to the server's value.
        /// If a player state came back, any old state and Player for that id are dropped, and the
        /// state is re-linked to its configs, made the controlled player and given samplers.
        /// </summary>
        private void ReconnectReceived(PlayerState state, uint simulationTick)
        {
            Debug.Log("Reconnect received");
            if (!_gameplayService.IsRunning)
            {
                _gameplayService.Begin();
            }

            lock (_gameState.IntermediatesToServerLock)
            {
                _gameState.AccumulatedDamageLocal.Clear();
                _gameState.AccumulatedStatusEffectsLocal.Clear();
            }

            // DoUpdate holds this same lock while it replays samples, so it sees the swapped-in
            // state either whole or not at all.
            lock (_gameState.SamplersLock)
            {
                _gameplayService.SetReconnectTime();
                _gameState.SimulationTick = simulationTick;

                if (state != null)
                {
                    _gameState.PlayerStates.RemoveAll(st => st.PlayerId == state.PlayerId);
                    var pl = _gameState.Players.Find(pl => pl.PlayerId == state.PlayerId);
                    if (pl != null)
                    {
                        RemovePlayer(pl);
                    }

                    // The received state's config is taken from match settings by player id and
                    // hangar slot. Each non-null weapon state then gets the data of the weapon in
                    // the same slot.
                    state.Config = _settings.Players.Find(player => player.Id == state.PlayerId)
                        .Config[state.HangarId];

                    for (int i = 0; i < state.Config.Weapons.Count; i++)
                    {
                        if (state.WeaponStates[i] != null)
                        {
                            state.WeaponStates[i].WeaponConfig = state.Config.Weapons[i].GetData();
                        }
                    }

                    _gameState.PlayerStates.Add(state);
                    _playerControlled = state;

                    var sampler = _gameState.StateSamplers.Find(sm => sm.Id == state.PlayerId);
                    if (sampler == null)
                    {
                        sampler = new PlayerStateSampler();
                        sampler.Init(30, state.PlayerId);
                        _gameState.StateSamplers.Add(sampler);
                    }

                    var inputSampler = new InputSampler();
                    inputSampler.Init(30, state.PlayerId);
                    _gameState.Samplers.Add(inputSampler);
                }
            }
        }

        /// <summary>
        /// Ignores the event if the match is already running, and unsubscribes so that StartMatch
        /// happens only once.
        /// </summary>
        private void OnMatchStarted()
        {
            if (IsRunning) return;
            _networkProvider.OnMatchStarted -= OnMatchStarted;
            StartMatch();
        }

        /// <summary>
        /// Only bots that BotsHosts assigns to this client get a spawner. Other bots are skipped
        /// here.
        /// </summary>
        protected override void CreateBotSpawner(MatchPlayer pl)
        {
            var hostedBot = _gameState.MatchState.BotsHosts.Find(el =>
                el.Key == GetPlayerControlledId() &&
                el.Value == pl.Id);
            if (hostedBot != null)
            {
                base.CreateBotSpawner(pl);
            }
        }

        /// <summary>
        /// Compares BotsHosts with _hostedBots. Example: BotsHosts gives us bots 5 and 7 while
        /// _hostedBots is {7, 9}. Bot 5 becomes hosted and gets a spawner and, if its state exists,
        /// bot input. Bot 9 is unhosted and loses its spawner and bot control. Bot 7 is left as it
        /// is.
        /// </summary>
        private void UpdateNetworkBotsOwnership()
        {
            var toHost = _gameState.MatchState.BotsHosts.FindAll(el => el.Key == GetPlayerControlledId());
            var shouldBeHosted = toHost.FindAll(el => !_hostedBots.Contains(el.Value));
            var shouldBeUnhosted = _hostedBots.FindAll(el => toHost.Find(pair => pair.Value == el) == null);
            // The list is updated before the loops below because CreateInputGenerator only builds
            // input for ids already in _hostedBots.
            _hostedBots.AddRange(shouldBeHosted.ConvertAll(el => el.Value));
            _hostedBots.RemoveAll(el => shouldBeUnhosted.Contains(el));

            foreach (var bot in shouldBeHosted)
            {
                Debug.Log("Hosting Bot:" + bot.Value);
                // Calls the base method directly, since this bot is already known to be hosted by
                // us.
                base.CreateBotSpawner(_settings.Players.Find(pl => pl.Id == bot.Value));
                var state = _gameState.PlayerStates.Find(st => st.PlayerId == bot.Value);
                if (state != null)
                {
                    CreateInputGenerator(state);
                }
            }

            foreach (var bot in shouldBeUnhosted)
            {
                Debug.Log("Unhosting Bot:" + bot);
                RemoveBotSpawner(bot);
                var state = _gameState.PlayerStates.Find(st => st.PlayerId == bot);
                if (state != null)
                {
                    var pl = _gameState.Players.Find(pl => pl.InstanceId == state.InstanceId);
                    if (pl != null)
                    {
                        BotControlRemoved(pl);
                    }
                }
            }
        }

        public override void Leave()
        {
            base.Leave();
            _mmService.ClearReconnectData();
            _mmService.End();
            _gameplayService.End();
        }

        /// <summary>
        /// Only asks the network provider to destroy the controlled instance. Nothing is removed
        /// locally here.
        /// </summary>
        public override void DestroySelf()
        {
            if (GetPlayerControlled() != null)
            {
                _networkProvider.DestroySelf(GetPlayerControlled().InstanceId);
            }
        }

        /// <summary>
        /// The local player gets the camera and becomes _playerControlled. Every spawned state goes
        /// to CreateInputGenerator, which acts only for hosted bots.
        /// </summary>
        protected override void OnPlayerSpawned(Player player, PlayerState state)
        {
            var player1 = _settings.Players.Find(pl => pl.Id == state.PlayerId);
            if (player1.Id == _mmService.GetMyId())
            {
                _camera.AttachTarget(player);
                _playerControlled = state;
            }

            CreateInputGenerator(state);
        }


        /// <summary>
        /// Human players, including the local one, get no generator here; only ids in _hostedBots
        /// get bot input.
        /// </summary>
        protected override void CreateInputGenerator(PlayerState state)
        {
            var pl = _settings.Players.Find(pl => pl.Id == state.PlayerId);
            if (_hostedBots.Contains(pl.Id))
            {
                CreateBotInputGenerator(state);
            }
        }

        /// <summary>
        /// Takes the server's final match state as authoritative and re-attaches beacon configs by
        /// id, so beacon 1 uses BeaconConfigs[0]. It then stops listening for finish and network
        /// ticks before finishing the match.
        /// </summary>
        private void OnMatchFinished(MatchState finalState)
        {
            _mmService.ClearReconnectData();
            _gameState.MatchState = finalState;
            foreach (var el in _gameState.MatchState.BeaconStates)
            {
                el.Config = (GetPresetConfig() as ConquestPresetConfig).BeaconConfigs[el.Id - 1];
            }
            _networkProvider.OnMatchFinished -= OnMatchFinished;
            _gameplayService.OnNetworkUpdate -= NetworkUpdate;
            Finish();
        }

        /// <summary>
        /// For the local player, the hangar is stored in CurrentSpawnRequestSlot and one shared
        /// promise is returned. A server response for that player resolves it by clearing
        /// HasSpawnRequest. For any other id the request is sent and an already-resolved promise is
        /// returned.
        /// </summary>
        public override IPromise RequestPlayerSpawn(byte playerId, byte hangarId, byte beaconId = 0)
        {
            if (playerId == GetPlayerControlledId())
            {
                Debug.Log($"Player Spawn Request hangar={hangarId} beacon={beaconId}");
                _networkProvider.AddSpawnRequest(
                    playerId,
                    hangarId, beaconId);
                _spawnedHangarId = hangarId;
                _gameState.CurrentSpawnRequestSlot = hangarId;
                return _spawnRequestPromise ?? (_spawnRequestPromise = new Promise());
            }

            _networkProvider.AddSpawnRequest(playerId, hangarId, beaconId);
            return Promise.Resolved();
        }

        /// <summary>
        /// Replaces any existing state for this id with the approved one and makes sure both
        /// samplers exist. It records the state as the sample for the current local tick, then runs
        /// ApplyState so the Player is spawned or swapped. Hosted bots also get bot input.
        /// </summary>
        private void SpawnOnPoint(PlayerState state)
        {
            _gameState.PlayerStates.RemoveAll(pl => pl.PlayerId == state.PlayerId);
            _gameState.PlayerStates.Add(state);
            var inputSampler = _gameState.Samplers.Find(sm => sm.Id == state.PlayerId);
            if (inputSampler == null)
            {
                inputSampler = new InputSampler();
                inputSampler.Init(30, state.PlayerId);
                _gameState.Samplers.Add(inputSampler);
            }

            var stateSampler = _gameState.StateSamplers.Find(sm => sm.Id == state.PlayerId);
            if (stateSampler == null)
            {
                stateSampler = new PlayerStateSampler();
                stateSampler.Init(30, state.PlayerId);
                _gameState.StateSamplers.Add(stateSampler);
            }

            stateSampler.CreateSample(_gameState.LocalPlayerTick).Data = state;

            ApplyState();

            if (_hostedBots.Contains(state.PlayerId))
            {
                CreateBotInputGenerator(state);
            }
        }

        #region SyncMatchData

        /// <summary>
        /// Sending is throttled while receiving happens on every call. With _prevSendTick at 100,
        /// ticks 101 to 130 only receive and tick 131 sends.
        /// </summary>
        private void NetworkUpdate(uint networkTick)
        {
            if (networkTick > _prevSendTick + 30)
            {
                _networkProvider.SendData(_hostedBots, GetPlayerControlledId());
                _prevSendTick = networkTick;
            }

            _networkProvider.ReceiveData();
        }

        public override void DoUpdate(float delta)
        {
            // Ordering the two values keeps the loop running forward even if the simulation tick
            // fell below the last applied one, as when ReconnectReceived resets it. Last applied
            // 500 and simulation 480 replays ticks 480 to 500.
            var prev = Math.Min(_prevAppliedMatchStateTick, _gameState.SimulationTick);
            var tick = Math.Max(_prevAppliedMatchStateTick, _gameState.SimulationTick);
            _prevAppliedMatchStateTick = prev;
            lock (_gameState.SamplersLock)
            {
                // The range is inclusive, so the last tick is visited again on the next pass. The
                // data of consumed samples is nulled below, which keeps them from being applied
                // twice.
                for (uint i = prev; i <= tick; i++)
                {
                    var sample = _gameState.MatchStateSampler.GetSample(i);
                    if (sample != null && sample.Data != null && sample.Data.HasMatchData)
                    {
                        _gameState.KillerRecords = sample.Data.KillRecords;
                        if (sample.Data.MatchState != null)
                        {
                            _gameState.MatchState = sample.Data.MatchState;
                        }

                        _gameState.ServerSyncHealth = sample.Data.HpRecords;
                        // Match states come in without beacon configs, so the configs are
                        // re-attached after each one is applied.
                        foreach (var el in _gameState.MatchState.BeaconStates)
                        {
                            el.Config = (GetPresetConfig() as ConquestPresetConfig).BeaconConfigs[el.Id - 1];
                        }
                  
                        if (sample.Data.Response.Count > 0)
                        {
                            foreach (var resp in sample.Data.Response)
                            {
                                // Denied or empty responses skip config setup and only release the
                                // pending request.
                                if (!resp.Approved || resp.State == null)
                                {
                                    // Only responses for requests this client made, for its own
                                    // player or a hosted bot, clear the pending flag.
                                    if (resp.PlayerId == GetPlayerControlledId() || _hostedBots.Contains(resp.PlayerId))
                                    {
                                        Debug.Log($"Spawn Request for {resp.PlayerId} can't be done.");
                                        HasSpawnRequest = false;
                                    }

                                    continue;
                                }
                                    // Approved states get config, team and weapon data from match
                                    // settings before they are used.
                                    var player = _settings.Players.Find(pl => pl.Id == resp.PlayerId);
                                resp.State.Config = player.Config[resp.State.HangarId];
                                resp.State.TeamId = player.Team;
                                for (int j = 0; j < resp.State.Config.Weapons.Count; j++)
                                {
                                    if (resp.State.WeaponStates[j] != null)
                                    {
                                        resp.State.WeaponStates[j].WeaponConfig = resp.State.Config.Weapons[j].GetData();
                                    }
                                }

                                // Approved spawns for players this client doesn't own are not
                                // applied here.
                                if (resp.Approved)
                                {
                                    if (resp.PlayerId == GetPlayerControlledId() || _hostedBots.Contains(resp.PlayerId))
                                    {
                                        SpawnOnPoint(resp.State);
                                        // A hosted bot's spawn leaves the local player's pending
                                        // request untouched.
                                        if (resp.PlayerId != GetPlayerControlledId()) continue;
                                        HasSpawnRequest = false;
                                        continue;
                                    }
                                }
                            }
                        }

                        // Nulling the data marks the sample as consumed, so the overlapping next
                        // pass skips it.
                        sample.Data = null;
                    }
                }

                _prevAppliedMatchStateTick = tick;
                var playersToRemove = new List<Player>();
                // Handles remote players only. The local player and hosted bots are skipped
                // because their states are produced locally and saved by RecordState.
                foreach (var sampler in _gameState.StateSamplers)
                {
                    if (_playerControlled != null && sampler.Id == _playerControlled.PlayerId) continue;
                    if (_hostedBots.Contains(sampler.Id)) continue;
                    var state = _gameState.PlayerStates.Find(st => st.PlayerId == sampler.Id);
                    var statelsampl = sampler.GetSample(_gameState.SimulationTick);
                    if (statelsampl?.Data == null)
                        continue;
                    var stateSample = statelsampl.Data;

                    // A player with a kill record for this instance keeps its current state and is
                    // not updated from samples.
                    if (null !=
                        _gameState.KillerRecords.Find(el => el.InstanceId == stateSample.InstanceId))
                    {
                        continue;
                    }

                    // The old state is removed before the config check. A sample without a config
                    // therefore leaves the player with no state, and ApplyState can remove its
                    // Player while Players outnumber states.
                    if (state != null && statelsampl?.Data != null)
                    {
                        _gameState.PlayerStates.Remove(state);
                    }

                    if (stateSample.Config == null)
                    {
                        Debug.Log("Waiting new match params for player:" + stateSample.PlayerId);
                        continue;
                    }

                    var player = _gameState.Players.Find(pl => pl.PlayerId == stateSample.PlayerId);
                    _gameState.PlayerStates.Add(stateSample);

                    if (player != null)
                    {
                        try
                        {
                            // The second argument is true only when the sample belongs to exactly
                            // the current simulation tick.
                            player.ApplyState(stateSample, statelsampl.SimulationTick == _gameState.SimulationTick);
                        }
                        catch (Exception ex)
                        {
                            Debug.LogException(ex);
                            Debug.LogError(
                                $"Failed to apply state: instance {player.InstanceId} | player {player.PlayerId} | config != null {stateSample.Config != null}");
                            playersToRemove.Add(player);
                        }
                    }

                    // A different instance id means the sample describes a new instance, so the
                    // old Player is queued for removal and ApplyState can spawn the new one.
                    if (player != null && player.InstanceId != stateSample.InstanceId)
                    {
                        playersToRemove.Add(player);
                    }
                }

                // Server health and status effects are applied to every Player, including those
                // this client owns.
                foreach (var player in _gameState.Players)
                {
                    var hp = _gameState.ServerSyncHealth.Find(hp => hp.InstanceId == player.InstanceId);
                    if (hp != null)
                    {
                        player.ApplyStatusEffects(hp);
                        var state = _gameState.PlayerStates.Find(pl => pl.InstanceId == player.InstanceId);
                        if (state != null)
                        {
                            state.Hp = hp.HP;
                        }
                    }
                }

                playersToRemove.ForEach(RemovePlayer);

                ApplyState();

                // Controls are active only for the local player and hosted bots.
                foreach (var control in _controls)
                {
                    control.Value.ApplyControl(
                        (_playerControlled != null && control.Key.PlayerId == _playerControlled.PlayerId) ||
                        _hostedBots.Contains(control.Key.PlayerId));
                }

                RecordState();
                // Ownership changes run after recording, so a newly hosted bot is skipped in the
                // sampler loop and recorded only from the next pass.
                UpdateNetworkBotsOwnership();
            }
        }

        /// <summary>
        /// Makes the Player set match PlayerStates. A state without a Player for its id gets one
        /// spawned. A Player whose instance id differs from its state is removed. When there are
        /// more Players than states, Players with no state are removed too. Removals are gathered
        /// and applied after both loops, so no collection changes while it is being walked.
        /// </summary>
        protected override void ApplyState()
        {
            var playersToRemove = new List<Player>();
            foreach (var state in _gameState.PlayerStates)
            {
                Player pl = null;
                if (!_idToPlayers.TryGetValue(state.PlayerId, out pl))
                {
                    pl = SpawnPlayer(state);
                    pl.ApplyState(state);
                }

                if (pl.InstanceId != state.InstanceId)
                {
                    playersToRemove.Add(pl);
                }
            }

            if (_gameState.Players.Count > _gameState.PlayerStates.Count)
            {
                _gameState.Players.ForEach(pl =>
                {
                    var state = _gameState.PlayerStates.Find(plState => plState.PlayerId == pl.PlayerId);
                    if (state == null)
                    {
                        playersToRemove.Add(pl);
                    }
                });
            }

            playersToRemove.ForEach(RemovePlayer);
        }

        /// <summary>
        /// Saves the current state of each Player this client owns into its PlayerState, which
        /// NetworkUpdate then sends through SendData.
        /// </summary>
        public override void RecordState()
        {
            foreach (var state in _gameState.PlayerStates)
            {
                if ((_playerControlled != null && state.PlayerId == _playerControlled.PlayerId) ||
                    _hostedBots.Contains(state.PlayerId))
                {
                    Player pl = null;
                    if (_idToPlayers.TryGetValue(state.PlayerId, out pl))
                    {
                        pl.SaveState(state);
                    }
                }
            }
        }

        #endregion
    }
}
