/*
 * Drives which HUD panels the locally controlled player sees, through a string-keyed state machine
 * that starts in NotGame and moves between Game, Spawn, WaitSpawn, DeathCam, HaveNotDinos and
 * HaveNotPilots. Once the player has a score entry, DoUpdate raises the match's running flag and
 * the controlled player's state as events each update, then ticks the machine. Each state's enter
 * and exit handlers toggle panels on IMatchUIView, ISpawnPanelView and ConquestMatchSpawnMapUI. In
 * Spawn the service keeps the map's beacon and player markers in step with GameState, tracks the
 * chosen beacon and dino slot, and runs an auto-spawn countdown. A spawn request is raced against
 * a lock timer before WaitSpawn picks Game or Spawn.
 */
using System.Collections.Generic;
using System.Linq;
using FullMetalMonsters.Ai;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.GameNotifications;
using FullMetalMonsters.Meta;
using FullMetalMonsters.Meta.Ui.PostGameScreen;
using FullMetalMonsters.Popups;
using UnityEngine;
using Zenject;
using RSG;
using Utils = FullMetalMonsters.Core.Utils;

namespace FullMetalMonsters.UI
{
    public class PlayerHudStateSwitchService : UpdatableService
    {
        /// <summary>
        /// Field-injected; supplies the capture and recapture times that scale beacon progress in
        /// UpdateBeaconMarkers.
        /// </summary>
        [Inject]
        DominationConfigData _dominationConfig;

        /// <summary>
        /// Supplies SimulationFreq, which turns capture times into tick counts comparable with
        /// TicksToCapture.
        /// </summary>
        [Inject]
        GameLogicConfig _logicConfig;

        [Inject]
        MatchSettings _matchSettings;

        [Inject]
        private INotificationService _notificationService;

        /// <summary>
        /// Shows the death popup whose completion moves DeathCam on to Spawn or Game.
        /// </summary>
        [Inject]
        private IGeneralPopupService _popupService;

        private readonly CoroutineRunner _coroutineRunner;
        private readonly ConfigService _configService;
        private readonly IMatchUIView _matchUiView;
        private readonly IMatch _match;
        private readonly MatchParameters _settings;
        private readonly GameState _state;
        private readonly ConquestMatchSpawnMapUI _conquestMatchUi;
        private readonly ISpawnPointsProvider _spawnPoints;
        private readonly ISpawnPanelView _spawnPanel;
        /// <summary>
        /// Player markers keyed by player id, kept in step with _conquestMatchUi.PlayerMarkers so
        /// an entry can be removed from both.
        /// </summary>
        private readonly Dictionary<int, PlayerMapMarkerVM> _markers = new Dictionary<int, PlayerMapMarkerVM>();
        /// <summary>
        /// Beacon markers keyed by beacon id; id 0 is the home base marker created in Begin.
        /// </summary>
        private readonly Dictionary<int, BeaconMapMarkerVM> _beaconMarkers = new Dictionary<int, BeaconMapMarkerVM>();

        /// <summary>
        /// 0 means the home base, which CanSpawnOnSlot always accepts; other values are beacon ids.
        /// </summary>
        private byte _selectedBeacon;
        /// <summary>
        /// -1 means no dino slot is chosen; CanSpawnOnDino rejects any negative index.
        /// </summary>
        private int _selectedDino = -1;

        private readonly Fsm _stateFsm = new Fsm();
        private readonly float _spawnTime;
        private readonly float _spawnTimeNotification;
        private readonly MapCornersProvider _cornersProvider;

        /// <summary>
        /// Reduced by the update delta while in Spawn; at zero or below, EventTimeNonSpawned is
        /// raised on every update for as long as the machine stays in Spawn.
        /// </summary>
        private float _autospawnTimeLeft;
        /// <summary>
        /// Counts entries to DeathCam so the first one can skip the death popup.
        /// </summary>
        private int _deathCamStateCounter;
        /// <summary>
        /// True while the match countdown has not ended; Game sends a death to Spawn in that case
        /// and to DeathCam otherwise, and the Spawn map shows only once this is false.
        /// </summary>
        private bool DoesBeaconsCanBeCaptured => !_match.IsCountdownEnded;

        [Inject]
        public PlayerHudStateSwitchService(
            UpdateService update, IMatch match, MatchParameters settings, GameState state,
            MapCornersProvider mapCorners, ConquestMatchSpawnMapUI conquestMatchUi,
            ISpawnPointsProvider spawnPoints, IMatchUIView matchUiView, ISpawnPanelView spawnPanel,
            CoroutineRunner coroutineRunner, ConfigService configService)
            : base(update)
        {
            _match = match;
            _settings = settings;
            _state = state;
            _cornersProvider = mapCorners;
            _conquestMatchUi = conquestMatchUi;
            _spawnPoints = spawnPoints;
            _matchUiView = matchUiView;
            _spawnPanel = spawnPanel;
            _coroutineRunner = coroutineRunner;
            _configService = configService;

            // Design values with fallbacks of 15 and 5: with the defaults, the auto-spawn timer
            // appears after 10 of the 15 have passed in Spawn.
            _spawnTime = _configService.GetDesignFloat("autospawn_in_match_timer", 15);
            _spawnTimeNotification = _configService.GetDesignFloat("autospawn_in_match_timer_notification", 5);

            // Begin builds and starts the state machine and subscribes to the spawn panel, so the
            // service is live as soon as it is constructed.
            Begin();
        }

        class EventPilotsEmpty
        {
        }

        class EventDinosEmpty
        {
        }

        class EventMatchState
        {
            public bool IsActive;
        }

        class EventPlayerState
        {
            public PlayerState State;
        }

        class EventSpawnPointSelected
        {
            /// <summary>
            /// 0 selects the home base; other values are beacon ids.
            /// </summary>
            public byte PointIndex;
        }

        class EventDinoSelected
        {
            /// <summary>
            /// Index into the player's dino config slots.
            /// </summary>
            public byte Index;
        }

        class EventSpawnFinished
        {
        }

        class EventGoToBattle
        {
        }

        /// <summary>
        /// Raised by Spawn's update once the auto-spawn countdown reaches zero.
        /// </summary>
        class EventTimeNonSpawned
        {
        }
        
        void InitFsm()
        {
            // Only domination matches show the conquest map in Spawn.
            var isMapEnabled = _settings.MatchConfig.Objective == MatchObjective.DOM;
            _stateFsm
                .In("Spawn")
                    .OnEnter(() =>
                    {
                        // The auto-spawn countdown restarts on every entry to Spawn.
                        _autospawnTimeLeft = _spawnTime;
                        // Clears the map highlight and both choices, so each spawn starts from the
                        // home base; UpdateSlots then picks the first usable dino slot.
                        foreach (var marker in _beaconMarkers.Values)
                            marker.IsSelected = false;
                        _selectedBeacon = 0;
                        _selectedDino = -1;

                        // In domination the map appears only after the countdown has ended.
                        _conquestMatchUi.MapEnabled = isMapEnabled && !DoesBeaconsCanBeCaptured;
                        _matchUiView.SpawnPanelEnabled = true;
                        _matchUiView.DominationModeUIEnabled = _settings.MatchConfig.Objective == MatchObjective.DOM;

                        // May raise EventPilotsEmpty or EventDinosEmpty, which sends Spawn
                        // straight to a dead-end state.
                        UpdateSlots();
                    })
                    .OnExit(() =>
                    {
                        _matchUiView.SpawnPanelEnabled = false;
                        _conquestMatchUi.MapEnabled = false;
                    })
                    .OnUpdate(dt =>
                    {
                        // Map content refreshes only while the map is visible; UpdateSlots runs
                        // here too, so losing the last pilot or dino while in Spawn is noticed.
                        if (_conquestMatchUi.MapEnabled)
                        {
                            UpdateBeaconMarkers();
                            UpdatePlayerMarkers();
                            UpdatePlayerDeathSlot();
                            UpdateMapBorders();
                            UpdateSlots();
                        }

                        // Flags a chosen beacon that the player's team no longer holds; the home
                        // base (0) never needs changing.
                        var needChangeSlot = _selectedBeacon != 0
                            && _state.MatchState.BeaconStates.Find(b => b.Id == _selectedBeacon).TeamId
                                != _match.GetPlayerTeam();
                        _spawnPanel.NeedChangeSlot = needChangeSlot;

                        _autospawnTimeLeft -= dt;
                        // The countdown shows only in its last _spawnTimeNotification units, and
                        // only when both current choices would be accepted.
                        _spawnPanel.AutospwnTimerVisible = (_autospawnTimeLeft <= _spawnTimeNotification) && CanSpawnOnDino(_selectedDino) && CanSpawnOnSlot(_selectedBeacon);
                        _spawnPanel.TimeToAutospawn = Utils.ToTimerText(_autospawnTimeLeft);
                        _spawnPanel.IsButtonSpawnVisible = CanSpawnOnDino(_selectedDino);
                        // EventTimeNonSpawned becomes a spawn only when the current selection is
                        // valid; otherwise nothing changes.
                        if (_autospawnTimeLeft <= 0)
                            _stateFsm.Raise(new EventTimeNonSpawned());
                    })
                    .On<EventSpawnPointSelected>((tr, ev) =>
                    {
                        var index = ev.PointIndex;
                        // A beacon not held by the player's team, or one being captured, is
                        // refused with a notification, and the previous choice stays.
                        if (CanSpawnOnSlot(index))
                        {
                            _selectedBeacon = index;
                        }
                        else
                        {
                            _notificationService.ShowCouldNotSpawnOnSlot();
                        }
                    })
                    .On<EventDinoSelected>((tr, ev) =>
                    {
                        var index = ev.Index;
                        // Unusable dino slots are ignored without a notification.
                        if (CanSpawnOnDino(index))
                        {
                            _selectedDino = index;
                        }
                    })
                    .On<EventGoToBattle>((tr, ev) =>
                    {
                        // Guards both the button and the auto-spawn path against selections that
                        // went stale.
                        if (!CanSpawnOnDino(_selectedDino) || !CanSpawnOnSlot(_selectedBeacon))
                            return;

                        // Switching first hides the spawn panel and map at once, so later clicks
                        // no longer reach Spawn's handlers.
                        tr.Switch("WaitSpawn");
                        // Whichever settles first ends the wait: the spawn response or the lock
                        // timer (3 by default). A rejection is only logged. Finally unlocks the
                        // slots and raises EventSpawnFinished, so WaitSpawn returns to Spawn if no
                        // controlled player has appeared.
                        Promise.Race(
                                _match.RequestPlayerSpawn(_match.GetPlayerControlledId(),
                                    (byte) _selectedDino, _selectedBeacon),
                                _coroutineRunner.StartPromiseTimer(_configService.GetDesignFloat(
                                    "ID_DESIGNVARIABLE_LOCK_SPAWN_PANEL", 3f))
                            )
                            .Catch(Debug.LogException)
                            .Finally(() =>
                            {
                                _spawnPanel.UnlockSlots();
                                _stateFsm.Raise(new EventSpawnFinished());
                            })
                            .Done();
                    })
                    .On<EventTimeNonSpawned>((tr, ev) =>
                    {
                        // Auto-spawn reuses the battle path with the current choices.
                        if (CanSpawnOnDino(_selectedDino) && CanSpawnOnSlot(_selectedBeacon))
                            _stateFsm.Raise(new EventGoToBattle());
                    })
                    .On<EventPlayerState>((tr, ev) =>
                    {
                        // A controlled player appearing while still in Spawn goes through
                        // WaitSpawn, which moves to Game on the next non-null state.
                        if (ev.State != null)
                            tr.Switch("WaitSpawn");
                    })
                    .On<EventPilotsEmpty>((tr, ev) => { tr.Switch("HaveNotPilots"); })
                    .On<EventDinosEmpty>((tr, ev) => { tr.Switch("HaveNotDinos"); });

            _stateFsm.In("Game")
                .OnEnter(() =>
                {
                    _matchUiView.GameplayUIEnabled = true;
                    _matchUiView.DominationModeUIEnabled =
                        _settings.MatchConfig.Objective == MatchObjective.DOM;
                })
                .OnExit(() =>
                {
                    _matchUiView.GameplayUIEnabled = false;
                    _matchUiView.DominationModeUIEnabled = false;
                })
                .On<EventPlayerState>((tr, ev) =>
                {
                    // Only a missing controlled player, after a death or before any spawn, leaves
                    // Game.
                    if (ev.State != null)
                        return;

                    // Clears both choices before leaving, so neither Spawn nor DeathCam starts
                    // from the previous life's selection.
                    _selectedBeacon = 0;
                    _selectedDino = -1;

                    tr.Switch(DoesBeaconsCanBeCaptured ? "Spawn" : "DeathCam");
                });

            _stateFsm.In("DeathCam")
                .OnEnter(() =>
                {
                    // The first entry moves on at once; later entries wait for the popup, which
                    // lasts DeathCamDuration (3 by default).
                    _deathCamStateCounter++;

                    // Do this transition only if player not died on the first creation.
                    if (_deathCamStateCounter > 1)
                    {
                        var deathDuration = _configService.GetDesignFloat("DeathCamDuration", 3f);
                        _popupService.ShowYouDeadPopup(deathDuration)
                            .Then(()=>
                            {
                                // Decided when the popup completes, by whether a controlled player
                                // exists by then.
                                _stateFsm.Switch(_match.GetPlayerControlled() == null
                                    ? "Spawn"
                                    : "Game");
                            });
                    }
                    else
                    {
                        _stateFsm.Switch(_match.GetPlayerControlled() == null
                            ? "Spawn"
                            : "Game");
                    }
                });

            _stateFsm.In("WaitSpawn")
                .OnEnter(() =>
                {
                    _matchUiView.SpawnPanelEnabled = false;
                    _conquestMatchUi.MapEnabled = false;
                })
                .On<EventSpawnFinished>((tr, ev) =>
                {
                    // When the timer won the race or the spawn failed, no controlled player
                    // exists, so the machine goes back to Spawn.
                    tr.Switch(_match.GetPlayerControlled() != null ? "Game" : "Spawn");
                })
                .On<EventPlayerState>((tr, ev) =>
                {
                    // Lets a spawn confirmed after the race has already settled still reach Game.
                    if (ev.State != null)
                        tr.Switch("Game");
                });

            // Chained on _stateFsm with no In(...) before it, so it is not listed under a named
            // state; a match reported as not running switches to NotGame.
            _stateFsm
                .On<EventMatchState>((tr, ev) =>
                {
                    if (!ev.IsActive)
                        tr.Switch("NotGame");
                });

            _stateFsm.In("NotGame")
                .OnEnter(() =>
                {
                    _matchUiView.SpawnPanelEnabled = false;
                    _conquestMatchUi.MapEnabled = false;
                    _matchUiView.GameplayUIEnabled = false;
                    _matchUiView.DominationModeUIEnabled = false;
                })
                .On<EventMatchState>((tr, ev) =>
                {
                    // Returning to Game lets Game's player-state handler send a missing player to
                    // Spawn or DeathCam.
                    if (ev.IsActive)
                        tr.Switch("Game");
                });

            _stateFsm.In("HaveNotDinos")
                .OnEnter(() =>
                {
                    _matchUiView.SpawnPanelEnabled = false;
                    _conquestMatchUi.MapEnabled = false;
                    _matchUiView.GameplayUIEnabled = false;
                    _matchUiView.DominationModeUIEnabled = false;
                    // HaveNotDinos hides the whole HUD and sets ShowPilotPopup, and it registers
                    // no event handlers here.
                    _spawnPanel.ShowPilotPopup = true;
                });
            
            _stateFsm.In("HaveNotPilots")
                .OnEnter(() =>
                {
                    _matchUiView.SpawnPanelEnabled = false;
                    _conquestMatchUi.MapEnabled = false;
                    _matchUiView.GameplayUIEnabled = false;
                    _matchUiView.DominationModeUIEnabled = false;
                    // Same panel changes as HaveNotDinos, also with no event handlers registered
                    // here.
                    _spawnPanel.ShowPilotPopup = true;
                });
            
           // Starting in NotGame keeps every panel hidden until the match reports that it is
           // running.
           _stateFsm.Start("NotGame"); 
        }

        public override void Begin()
        {
            // InitFsm runs first, so the machine exists before anything can raise events into it.
            InitFsm();
            base.Begin();
            // Pre-creates the home base marker (id 0) at the team's base position, selected and in
            // the team colour.
            var basePoint = GetMarger(0, _spawnPoints.GetBasePosition(_match.GetPlayerTeam()));
            basePoint.IsSelected = true;
            basePoint.Color = _match.GetTeamColor(_match.GetPlayerTeam());
            _spawnPanel.OnSlotClicked += SpawnSlotClicked;
            _spawnPanel.OnGoToBattleClicked += GoToBattle;
        }

        public override void End()
        {
            // Removes the same handlers Begin added.
            _spawnPanel.OnGoToBattleClicked -= GoToBattle;
            _spawnPanel.OnSlotClicked -= SpawnSlotClicked;
            base.End();
        }

        /// <summary>
        /// Always accepts the home base; a beacon must exist in the match state, belong to the
        /// player's team and have no capture in progress (CapturingTeamId 0).
        /// </summary>
        bool CanSpawnOnSlot(int index)
        {
            if (index == 0)
                return true;

            var beacon = _state.MatchState.BeaconStates.Find(u => u.Id == index);
            if (beacon == null)
                return false;
            var team = _match.GetPlayerTeam();
            if (beacon.TeamId != team)
                return false;
            if (beacon.CapturingTeamId != 0)
                return false;
            return true;
        }

        /// <summary>
        /// Returns the marker for a beacon id and creates it on first use. A new marker is
        /// registered with the conquest UI and given a click handler that raises
        /// EventSpawnPointSelected for that id. Its position is recomputed on every call.
        /// </summary>
        BeaconMapMarkerVM GetMarger(byte id, Vector3 position)
        {
            BeaconMapMarkerVM marker;
            if (!_beaconMarkers.TryGetValue(id, out marker))
            {
                marker = new BeaconMapMarkerVM { IsHome = id == 0 };
                _beaconMarkers.Add(id, marker);
                _conquestMatchUi.BeaconMarkers.Add(marker);
                // Captures id, so each marker reports its own beacon.
                marker.OnClicked += () => BeaconClicked(id);
            }

            marker.Position = CalculatePosition(position);

            return marker;
        }

        void UpdateBeaconMarkers()
        {
            // Falls back to the home base if the chosen beacon was lost or came under capture.
            if (!CanSpawnOnSlot(_selectedBeacon))
                _selectedBeacon = 0;
            var team = _match.GetPlayerTeam();

            foreach (var b in _state.MatchState.BeaconStates)
            {
                var marker = GetMarger(b.Id, b.Config.Position);
                marker.Color = _match.GetTeamColor(b.TeamId);
                // Beacon ids from 1 become letters: id 1 gives "A" and id 3 gives "C".
                marker.Id = ((char)('A' + b.Id - 1)).ToString();
                marker.AllyProgress = 0f;
                marker.EnemyProgress = 0f;

                // A held beacon shows full progress on its owner's side.
                if (b.TeamId != 0)
                {
                    if (b.TeamId == team)
                    {
                        marker.AllyProgress = 1f;
                    }
                    else
                    {
                        marker.EnemyProgress = 1f;
                    }
                }

                // While a capture runs, p is the share of the full capture already done. The total
                // is CaptureTime for a neutral beacon and RecaptureTime for a held one, turned
                // into ticks through SimulationFreq. p replaces the capturing side's value, and
                // the other side keeps its value.
                if (b.TicksToCapture != 0)
                {
                    float p = 1 - (b.TicksToCapture / ((b.TeamId == 0
                                      ? _dominationConfig.CaptureTime
                                      : _dominationConfig.RecaptureTime)
                                  * _logicConfig.SimulationFreq));

                    if (b.CapturingTeamId == team)
                    {
                        marker.AllyProgress = p;
                    }
                    else
                    {
                        marker.EnemyProgress = p;
                    }
                }
            }

            // Highlights only the marker whose key equals _selectedBeacon, home base included.
            foreach (var marker in _beaconMarkers)
            {
                marker.Value.IsSelected = marker.Key == _selectedBeacon;
            }
        }

        /// <summary>
        /// Keeps one marker for each living player (Hp above 0), creating it as needed and updating
        /// its position, rotation and ally flag; a dead player or one without a state loses its
        /// marker.
        /// </summary>
        void UpdatePlayerMarkers()
        {
            var players = _state.Players;
            foreach (var pl in players)
            {
                var plState = _state.PlayerStates.Find(st => st.PlayerId == pl.PlayerId);
                if (plState != null
                    && plState.Hp > 0)
                {
                    PlayerMapMarkerVM marker;
                    if (!_markers.TryGetValue(pl.PlayerId, out marker))
                    {
                        marker = new PlayerMapMarkerVM();
                        _markers.Add(pl.PlayerId, marker);
                        _conquestMatchUi.PlayerMarkers.Add(marker);
                    }

                    Vector2 position;
                    Quaternion rotation;
                    CalculatePositionRotation(plState, out position, out rotation);
                    marker.Position = position;
                    marker.Rotation = rotation;
                    marker.IsAlly = plState.TeamId == _match.GetPlayerTeam();
                }
                else if (_markers.ContainsKey(pl.PlayerId))
                {
                    _conquestMatchUi.PlayerMarkers.Remove(_markers[pl.PlayerId]);
                    _markers.Remove(pl.PlayerId);
                }
            }

            // Removes markers whose player has left _state.Players; keys are collected first
            // because the dictionary can't change while it is enumerated.
            if (_markers.Count > 0)
            {
                var toRemove = new List<int>();
                foreach (var key in _markers.Keys)
                {
                    if (players.Find(pl => pl.PlayerId == key) == null)
                    {
                        toRemove.Add(key);
                    }
                }

                toRemove.ForEach(key =>
                {
                    _conquestMatchUi.PlayerMarkers.Remove(_markers[key]);
                    _markers.Remove(key);
                });
            }
        }

        void UpdatePlayerDeathSlot()
        {
            // The death slot shows only while GameState holds a death point.
            _conquestMatchUi.DeathSlotVisible = _state.DeathPoint.HasValue;
            if (_state.DeathPoint.HasValue)
                _conquestMatchUi.DeathPoint = CalculatePosition(_state.DeathPoint.Value);
        }

        void UpdateMapBorders()
        {
            _conquestMatchUi.CornerMin = CalculatePosition(_cornersProvider.Min);
            _conquestMatchUi.CornerMax = CalculatePosition(_cornersProvider.Max);
        }

        /// <summary>
        /// Uses the same mapping as CalculatePosition and adds the world yaw, negated, as a Z
        /// rotation for the 2D marker.
        /// </summary>
        void CalculatePositionRotation(PlayerState plState, out Vector2 pos, out Quaternion rot)
        {
            var r = _cornersProvider.MapRect;
            pos = new Vector2(
                _conquestMatchUi.MapSize.x * (plState.Position.X - r.xMin) / r.width,
                _conquestMatchUi.MapSize.y * (plState.Position.Z - r.yMin) / r.height
            );
            rot = Quaternion.Euler(0, 0, -plState.RotationY);
        }

        /// <summary>
        /// Maps world X and Z linearly from MapRect into map UI space and ignores Y; with xMin 0,
        /// width 100 and MapSize.x 500, world x 20 lands at 100.
        /// </summary>
        Vector2 CalculatePosition(Vector3 worldPosition)
        {
            var r = _cornersProvider.MapRect;
            return new Vector2(
                _conquestMatchUi.MapSize.x * (worldPosition.x - r.xMin) / r.width,
                _conquestMatchUi.MapSize.y * (worldPosition.z - r.yMin) / r.height
            );
        }

        void BeaconClicked(byte id)
        {
            _stateFsm.Raise(new EventSpawnPointSelected{ PointIndex = id });
        }

        /// <summary>
        /// Accepts a slot only when it is non-negative and the controlled player is in the
        /// settings. The slot must not be a dead slot, fewer slots must have died than the player
        /// has pilots, and the player must have no live state. With PilotsCount 3 and DeadSlots {0,
        /// 2}, slot 1 passes; a third death blocks every slot.
        /// </summary>
        bool CanSpawnOnDino(int newDinoSlot)
        {
            if (newDinoSlot < 0)
                return false;
            var plId = _match.GetPlayerControlledId();
            var pl = _settings.Players.Find(u => u.Id == plId);
            if (pl == null)
                return false;

            var plScore = _state.MatchState.PlayerScore.Find(u => u.Key == plId);

            if (plScore != null)
            {
                if (plScore.Value.DeadSlots.Contains((byte) newDinoSlot))
                {
                    return false;
                }

                var lostPilotsCount = plScore.Value.DeadSlots.Count;
                if (pl.PilotsCount <= lostPilotsCount)
                {
                    return false;
                }
            }
            
            return _state.PlayerStates.Find(u => u.PlayerId == plId) == null;
        }

        /// <summary>
        /// Keeps the current dino if it is still usable, else picks the lowest usable index or
        /// leaves -1. It then shows the pilots left, PilotsCount minus dead slots (3 minus 2 gives
        /// 1).
        /// </summary>
        void UpdateSlots()
        {
            var plId = _match.GetPlayerControlledId();
            var pl = _settings.Players.Find(u => u.Id == plId);
            
            if (!CanSpawnOnDino(_selectedDino))
            {
                _selectedDino = -1;
                for (int i = 0; i < pl.Config.Count; i++)
                {
                    if (CanSpawnOnDino(i))
                    {
                        _selectedDino = i;
                        break; 
                    }
                }
            }

            var plStateScore = _state.MatchState.PlayerScore.Find(u => u.Key == plId);
            var deadSlots = plStateScore.Value.DeadSlots;

            _spawnPanel.PilotsCount = pl.PilotsCount - deadSlots.Count;

            // The pilots check comes first, so when both pilots and dinos are used up,
            // EventPilotsEmpty is the one raised.
            if (_spawnPanel.PilotsCount == 0)
            {
                _stateFsm.Raise(new EventPilotsEmpty());
            }
            else if (pl.Config.Count == deadSlots.Count)
            {
                _stateFsm.Raise(new EventDinosEmpty());
            }
            else
            {
                _spawnPanel.SetupSlots(pl.Config, deadSlots);
            }
        }

        void SpawnSlotClicked(byte index)
        {
            _stateFsm.Raise(new EventDinoSelected{ Index = index });
        }

        void GoToBattle()
        {
            _stateFsm.Raise(new EventGoToBattle());
        }

        /// <summary>
        /// Nothing is raised until the controlled player has a score entry, so at the start the
        /// machine stays in NotGame. Match state is raised before player state, so a switch into or
        /// out of NotGame comes before the player-state handlers.
        /// </summary>
        public override void DoUpdate(float delta)
        {
            var plId = _match.GetPlayerControlledId();
            var plScore = _state.MatchState.PlayerScore.Find(pl => pl.Key == plId);

            if (plScore == null)
                return;
            
            _stateFsm.Raise(new EventMatchState{ IsActive = _match.IsRunning });
            _stateFsm.Raise(new EventPlayerState { State = _match.GetPlayerControlled() });
            _stateFsm.DoUpdate(delta);
        }
        public override int UpdateQueue
        {
            get { return 1; }
        }
    }
}
