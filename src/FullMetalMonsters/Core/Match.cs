/*
 * Runs the client-side match lifecycle. Begin registers the match in GameState, sets up player and
 * team scores and beacon states, and then joins the update queue. Each tick reconciles spawned
 * Player objects with GameState.PlayerStates, applies controls once the countdown is over, and
 * writes player objects back into their states. Players are keyed by PlayerId in _idToPlayers and
 * paired with a PlayerControl in _controls; SpawnPlayer adds to both maps and RemovePlayer removes
 * from both. Finish and Leave save a result, end the service, and hand off to the post-game screen
 * or the bootstrap flow.
 */
using System;
using System.Collections.Generic;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.GameServer;
using FullMetalMonsters.Meta;
using FullMetalMonsters.Meta.Ui;
using FullMetalMonsters.Sounds;
using FullMetalMonsters.UI;
using RSG;
using UnityEngine;
using Zenject;
using PostGameScreen = FullMetalMonsters.Meta.Ui.PostGameScreen;
using Debug = UnityEngine.Debug;

namespace FullMetalMonsters.Core
{
  public class Match : Service, IMatch, IUpdatable
  {
    [Inject] IActorSpawner _spawner;
    [Inject] protected ISpawnPointsProvider _spawnPoints;
    [Inject] protected IBeaconsProvider _beaconsProvider;

    [Inject] protected MatchParameters _settings;

    [Inject] SimulationUpdateService _updateService;
    [Inject] protected PlayerInputControl.Factory _inputFactory;

    [Inject] protected GameplayService _gameplayService;

    [Inject] protected ClientPlayerStatistic _clientPlayerStatistic;

    [Inject] DominationConfigData _dominationConfigData;

    [Inject] IResourceFactory _resourceFactory;

    [Inject] protected GameState _gameState;
    [Inject] protected readonly DiContainer _container;
    [Inject] MatchResultsService _resultsService;
    [Inject] protected Dispatcher _dispatcher;
    [Inject] protected LocationViewPoint _viewPoint;
    [Inject] protected ICameraController _camera;
    [Inject] protected CoroutineRunner _coroutineRunner;

    [Inject] GameStateMachineService _gameStateMachine;
    [Inject] ISoundManager _sounds;

    protected readonly Dictionary<int, Player> _idToPlayers = new Dictionary<int, Player>();
    protected readonly Dictionary<Player, PlayerControl> _controls = new Dictionary<Player, PlayerControl>();

    // Public
    public bool IsCountdownEnded => MatchTimePassed > _settings.MatchConfig.Countdown;

    public MatchPresetConfig GetPresetConfig() { return _settings.MatchPresetConfig; }

    public virtual byte GetPlayerControlledId()
    {
      return _settings.Players.Find(pl => pl.PlayerType == PlayerType.Local).Id;
    }

    /// <summary>
    /// Always team 1; SpawnPlayer compares each state's TeamId against it.
    /// </summary>
    public virtual byte GetPlayerTeam() { return 1; }
    public float MatchTimePassed => _gameplayService.TimePassed();

    /// <summary>
    /// Removing the state makes PlayerStates and Players differ in count, so the next DoUpdate runs
    /// ApplyState, which removes the Player.
    /// </summary>
    public virtual void PlayerDied(PlayerState deadone) { _gameState.PlayerStates.Remove(deadone); }

    public virtual PlayerState GetPlayerControlled()
    {
      return _gameState.PlayerStates.Find(u => u.PlayerId == GetPlayerControlledId());
    }

    protected virtual void StartGameplayService()
    {
      _gameplayService.SetCountdown(_settings.MatchConfig.Countdown);
      _gameplayService.Begin();
    }

    public override void Begin()
    {
      _gameStateMachine.CurrentState = GameStateMachineService.GameStates.Match;
      _gameState.Match = this;
      _camera.AttachTarget(_viewPoint);

      for (int i = 0; i < _settings.Players.Count; i++)
      {
        var player = _settings.Players[i];
        _gameState.MatchState.PlayerScore.Add(new SerializableKeyValuePair<byte, PersonalScore>(player.Id, new()));
        // Each team gets one score entry, starting at 1000 when beacons are present and at 0
        // otherwise.
        if (_gameState.MatchState.TeamScores.Find(score => score.Key == player.Team) == null)
        {
          _gameState.MatchState.TeamScores.Add(new SerializableKeyValuePair<byte, TeamScore>(player.Team,
            new() {Score = (ushort) (_beaconsProvider != null ? 1000 : 0)}));
        }
      }

      if (_beaconsProvider != null)
      {
        var beacons = _beaconsProvider.GetBeacons();

        foreach (var beacon in beacons)
        {
          // BeaconConfigs is indexed at Id - 1, which relies on BeaconsProvider numbering beacons
          // from 1.
          var beaconState = new BeaconState {Id = beacon.Id};
          _gameState.Beacons.Add(beacon);
          _gameState.MatchState.BeaconStates.Add(beaconState);
          //hack
          beaconState.Config = (GetPresetConfig() as ConquestPresetConfig).BeaconConfigs[beacon.Id-1];
        }
      }

      base.Begin();
      _updateService.AddToUpdateQueue(this);
    }

    public override void End()
    {
      base.End();
      _updateService.RemoveFromUpdateQueue(this);
    }

    public virtual void StartMatch()
    {
      // Players are spawned from the current states before Begin registers the update, and the
      // countdown starts last.
      ApplyState();
      Begin();
      StartGameplayService();
    }

    protected virtual PostGameScreen.MatchResultSave ComputeResult()
    {
      return
        new PostGameScreen.MatchResultSave
        {
          MatchState = _gameState.MatchState, MatchParameters = _settings, LocalPlayerId = GetPlayerControlledId(),
          IsAlive = GetPlayerControlled() != null
        };
    }


    private void FinishImpl(bool showResult)
    {
      if (!IsRunning)
      {
        return;
      }

      // The result is computed before End so it reads the live match state.
      var result = ComputeResult();

      _resultsService.SaveMatchResult(result);
      End();

      if (showResult)
      {
        _dispatcher.Invoke(() => { MetaLoader.LoadPostScreen(_container, result).Done(); });
      }
      else
      {
        // Leaving without results releases the gameplay sound scene before returning to the
        // bootstrap flow.
        _sounds.ReleaseGameplayScene();

        _dispatcher.Invoke(() => { LeaveToBootstrap.Execute().Done(); });
      }
    }

    public virtual void Finish()
    {
      FinishImpl(true);
    }

    public virtual void Leave()
    {
      FinishImpl(false);
    }

    public virtual void DestroySelf()
    {
      // Adds the controlled player's state to DeadPlayers with its own InstanceId as the second
      // value; nothing happens when no such state exists.
      var playerControlled = GetPlayerControlled();
      if (playerControlled != null)
      {
        _gameState.DeadPlayers.Add(new KeyValuePair<PlayerState, int>(playerControlled, playerControlled.InstanceId));
      }
    }

    protected virtual void OnPlayerSpawned(Player player, PlayerState state) { }

    protected Player SpawnPlayer(PlayerState state)
    {
      Debug.Log("PlayerSpawned: " + state.PlayerId);
      var id = state.PlayerId;
      var instance = state.InstanceId;
      var team = state.TeamId;
      var player = _spawner.SpawnPlayer(state.Config, state.Position, state.Rotation);

      // The fourth argument is true when the state's team differs from GetPlayerTeam.
      player.InjectIds(id, instance, team, state.TeamId != GetPlayerTeam());

      _gameState.Players.Add(player);

      // For the controlled player the statistics restart: spawn data is recorded and each weapon's
      // damage entry is set back to 0 so DamageSystem can add to it.
      if (GetPlayerControlledId() == state.PlayerId)
      {
        _clientPlayerStatistic.PlayerId = state.PlayerId;
        _clientPlayerStatistic.SpawnPosition = state.Position;
        _clientPlayerStatistic.SpawnTime = Time.realtimeSinceStartup;
        _clientPlayerStatistic.WeaponDamages.Clear();
        foreach (var weapon in player.GetConfig().Weapons)
        {
          _clientPlayerStatistic.WeaponDamages[weapon.DataId] = 0;
        }
      }

      var control = _inputFactory.Create();
      _controls.Add(player, control);
      control.InjectPlayer(player);

      // Dictionary.Add throws on a repeated PlayerId, so callers must check _idToPlayers first, as
      // ApplyState does.
      _idToPlayers.Add(state.PlayerId, player);
      OnPlayerSpawned(player, state);
      return player;
    }


    protected virtual void ApplyState()
    {
      var playersToRemove = new List<Player>();
      foreach (var playerState in _gameState.PlayerStates)
      {
        Player player = null;

        if (!_idToPlayers.TryGetValue(playerState.PlayerId, out player))
        {
          player = SpawnPlayer(playerState);
        }

        // A different InstanceId means the state belongs to a new instance, so the old Player is
        // queued for removal. The resulting count mismatch makes a later DoUpdate call ApplyState
        // again, which then spawns the new one.
        if (player.InstanceId != playerState.InstanceId)
        {
          playersToRemove.Add(player);
        }
        else
        {
          player.ApplyState(playerState, false, true);
        }
      }

      // remove players that are not in state
      if (_gameState.Players.Count > _gameState.PlayerStates.Count)
      {
        _gameState.Players.ForEach(pl =>
        {
          if (_gameState.PlayerStates.Find(plState => plState.PlayerId == pl.PlayerId) == null)
          {
            playersToRemove.Add(pl);
          }
        });
      }

      // Removal waits until iteration ends because RemovePlayer changes GameState.Players, which
      // the loop above enumerates.
      playersToRemove.ForEach(RemovePlayer);
    }

    protected virtual void RemovePlayer(Player player)
    {
      // The hook runs before destruction so OnPlayerRemoved can still read the GameObject's
      // position.
      OnPlayerRemoved(player);

      _controls.Remove(player);
      _gameState.Players.Remove(player);
      _idToPlayers.Remove(player.PlayerId);
      player.SafeDestroy();
    }

    protected virtual void OnPlayerRemoved(Player player)
    {
      _gameState.DeathPoint = player.gameObject.transform.position;
    }

    // This method should be overridden in server and client (NetworkMatch) classes
    public virtual IPromise RequestPlayerSpawn(byte playerId, byte hangarId, byte beaconId = default)
    {
      return Promise.Rejected(new NotImplementedException());
    }

    public virtual void DoUpdate(float delta)
    {
      // ApplyState runs only when the counts differ, such as after PlayerDied removes a state.
      if (_gameState.PlayerStates.Count != _gameState.Players.Count)
      {
        ApplyState();
      }

      // Input is applied to every controlled player only after the countdown, and RecordState then
      // writes each Player back into its state.
      if (_gameplayService.TimePassed() > _settings.MatchConfig.Countdown)
      {
        foreach (var controlsValue in _controls)
        {
          controlsValue.Value.ApplyControl(true);
        }
      }

      RecordState();
    }

    public virtual void RecordState()
    {
      foreach (var playerState in _gameState.PlayerStates)
      {
        Player player = null;
        // States with no spawned Player are skipped.
        if (_idToPlayers.TryGetValue(playerState.PlayerId, out player))
        {
          player.SaveState(playerState);
        }
      }
    }

    public int UpdateQueue => -2;
    public LinkedListNode<IUpdatable> UpdateQueueNode { get; set; }
  }
}
