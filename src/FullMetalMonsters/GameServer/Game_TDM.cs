/*
 * Runs the server side of a two-team match between human and bot players. ProcessDataFromPlayer
 * files each client's inputs, states, spawn requests, damage and status effects under the server
 * tick they belong to. GameTick, on a 30 ms schedule, advances the server tick from a stopwatch,
 * answers spawn requests, checks end conditions and kicks silent actors. GenerateOutput applies
 * damage once it is 10 ticks old and sends every active actor a packet covering the ticks since
 * its last acknowledged one. Shared data is guarded by _dataLocker; calls run constructor,
 * InitiateMatch, MatchStarted, then FinishMatch or AllPlayersLeft raise the result and finish
 * events and dispose the schedules.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.Matchmaking.Protocol;
using FullMetalMonsters.Meta.Shared;
using Newtonsoft.Json;
using Debug = UnityEngine.Debug;
using Utils = FullMetalMonsters.Core.Network.Utils;

namespace FullMetalMonsters.GameServer
{
    public class Game_TDM : IDisposable
    {
        /// <summary>
        /// Spawn requests keyed by the server tick they were filed under; UpdateMatchState reads
        /// and empties the sample for each tick it processes.
        /// </summary>
        private Sampler<List<SpawnRequest>>   _spawnRequests  = new Sampler<List<SpawnRequest>>();
        /// <summary>
        /// Spawn answers per tick; GenerateOutput resends each one while its tick is inside an
        /// actor's window, that is until it is more than 10 ticks old or a packet covering it has
        /// been acknowledged.
        /// </summary>
        private Sampler<List<SpawnResponse>> _spawnResponses = new Sampler<List<SpawnResponse>>();
        /// <summary>
        /// Raised after results are collected: at once from AllPlayersLeft, or 1000 ms later from
        /// FinishMatch, right before Dispose.
        /// </summary>
        public  event    Action                                   OnMatchFinished;
        /// <summary>
        /// CollectResults invokes this without a null check, so a subscriber has to be attached
        /// before either finishing path runs.
        /// </summary>
        public event Action<BattleResultDto> OnMatchResultReady;
        private readonly IMatchLogger _log;
        /// <summary>
        /// Replaced wholesale by MatchParametersChanged; its InstancesMap maps each spawned
        /// instance id to (player id, hangar slot) and is extended by SpawnOnPoint.
        /// </summary>
        protected        MatchParameters                          _matchParameters;
        /// <summary>
        /// Created in InitMatchBase; holds personal and team scores, the bot-host pairs (Key is the
        /// hosting actor, Value the hosted player, a Key of 0 means no host yet) and the result,
        /// and is sent whole on packets whose id is a multiple of 5.
        /// </summary>
        protected        MatchState                               _state;

        /// <summary>
        /// Per-player damage, spawn and disconnect tallies that CollectResults turns into the
        /// battle result.
        /// </summary>
        protected MatchStatistics _statistics;
        /// <summary>
        /// Guards the samplers, bot-host list and health records shared between the receive path
        /// and the scheduled ticks; OnPlayerDied and ReplaceWithBot take it again from callers
        /// already holding it, which a C# lock allows on the same thread.
        /// </summary>
        protected object _dataLocker    = new object();
        /// <summary>
        /// Byte id of the packet being sent; GenerateOutput increments it and steps over 0 when it
        /// wraps.
        /// </summary>
        private byte _packetIdGen = 0;
        /// <summary>
        /// Divisor turning server ticks into damage ticks: damage stamped at server tick 100 lands
        /// in damage tick 33.
        /// </summary>
        private uint             _damageSyncRate = 3;
        /// <summary>
        /// Recomputed in GameTick as stopwatch milliseconds divided by the simulation step in
        /// milliseconds, so it only rises while the stopwatch runs.
        /// </summary>
        private uint             _serverStateTick = 0;
        /// <summary>
        /// Round-robin counters into each team's initial spawn points, indexed by team id minus
        /// one; InitiateMatch adds one entry per team.
        /// </summary>
        protected     List<byte>                    _spawnPointsUsed = new List<byte>();
        private ITaskScheduller                     _executionFiber;
        private IEventsSender                       _eventsSender;
        private IActorsProvider                     _actorsProvider;
        protected Dictionary<string, EntityWithId> _mapsConfig;
        private Dictionary<string, EntityWithId> _config;

        /// <summary>
        /// Per-player state history keyed by tick, 40 samples, created on the player's first
        /// approved spawn; a player's inputs and states are stored only once this exists.
        /// </summary>
        protected Dictionary<byte, Sampler<PlayerState>> _stateSamplers    = new Dictionary<byte, Sampler<PlayerState>>();
        /// <summary>
        /// Per-player input history, 40 samples, created on the first snapshot that arrives after
        /// the player has a state sampler; GenerateOutput forwards it to the other actors.
        /// </summary>
        private   Dictionary<byte, Sampler<InputData>>   _inputSamplers    = new Dictionary<byte, Sampler<InputData>>();
        /// <summary>
        /// Keyed by packet id, remembers the highest server tick each sent packet covered, so an
        /// acknowledgement tells GenerateOutput which ticks the client already holds.
        /// </summary>
        private   CircularSampler<PacketContents>        _packetDataSendToPlayers = new CircularSampler<PacketContents>();

        /// <summary>
        /// Hangar slots each player has spawned from; each slot spawns once and the number of slots
        /// is capped by PilotsCount.
        /// </summary>
        protected Dictionary<byte, List<byte>>       _playerSpawnedDinos = new Dictionary<byte, List<byte>>();
        /// <summary>
        /// Newest packet id received from each actor, null before any; sent back as
        /// LastPacketIdReceived.
        /// </summary>
        private   Dictionary<byte, byte?>            _lastPacketReceived = new Dictionary<byte, byte?>();
        /// <summary>
        /// Newest server packet id each actor has acknowledged, null before any; it picks the
        /// delta-compression base and the start of the tick window.
        /// </summary>
        private   Dictionary<byte, byte?>            _lastPacketAcked    = new Dictionary<byte, byte?>();
        /// <summary>
        /// Client clock value from the actor's newest packet, sent back as
        /// LastLocalTicksFromMatchStarted.
        /// </summary>
        private   Dictionary<byte, long>             _playersReceivedTicks          = new Dictionary<byte, long>();
        /// <summary>
        /// Client rendered tick from the actor's newest packet; data for ticks at or below it is
        /// not applied, which also shuts out data the client produced before a resync.
        /// </summary>
        private   Dictionary<byte, uint>             _localVisibleTicks        = new Dictionary<byte, uint>();
        /// <summary>
        /// Dinos alive per team (1 and 2): raised in OnPlayerSpawned, lowered in OnPlayerDied; a
        /// zero starts the end checks in CheckEndCondition.
        /// </summary>
        protected Dictionary<byte,int> _aliveDinosCount = new Dictionary<byte, int>();
        /// <summary>
        /// Server tick at which each actor's last packet arrived. A missing entry or a gap over 30
        /// ticks turns the next packet into a resync; a gap over _timeoutTicksToKick disconnects
        /// the actor.
        /// </summary>
        private   Dictionary<byte, uint>             _lastTickReceivedData     = new Dictionary<byte, uint>();
        /// <summary>
        /// Damage reported by each actor, held until its damage tick reaches _lastDamageTick and
        /// ApplyDamage merges it.
        /// </summary>
        private   Dictionary<byte, List<DamageRecord>> _damageRecordsFromPlayers = new Dictionary<byte, List<DamageRecord>>();
        /// <summary>
        /// Status effects reported by each actor, held and released on the same damage-tick rule as
        /// damage.
        /// </summary>
        private Dictionary<byte, List<StatusEffectRecord>> _statusEffectsFromPlayers = new Dictionary<byte, List<StatusEffectRecord>>();
        /// <summary>
        /// Per actor, copies of the last 10 packets sent, keyed by packet id, kept as bases for
        /// delta serialization.
        /// </summary>
        private Dictionary<byte ,CircularSampler<FromServerDTO>> _packetsForDeltaCompression = new Dictionary<byte, CircularSampler<FromServerDTO>>();

        /// <summary>
        /// Per actor, the last 5 data ticks received, so a tick repeated in later packets is
        /// processed once.
        /// </summary>
        private Dictionary<byte, CircularSampler<uint?>> _ticksReceivedFromPlayers = new Dictionary<byte, CircularSampler<uint?>>();

        /// <summary>
        /// HP of each live dino and of each shield or armor linked to one through PlayerInstanceId;
        /// records leave when their dino dies.
        /// </summary>
        private List<HPRecord> _instancesHealth = new List<HPRecord>();

        /// <summary>
        /// Next instance id; starting at 1 lets 0 mean no instance, as CheckForCheating and
        /// DestroySelfInstanceId treat it.
        /// </summary>
        private byte _instanceGen    = 1;
        /// <summary>
        /// The full match state rides only on packets whose id is a multiple of this.
        /// </summary>
        private int _packetsPerOneState = 5;

        private Stopwatch             _timer  = new Stopwatch();
        private List<IDisposable>     _disposables = new List<IDisposable>();
        /// <summary>
        /// Runs while a team has no living dinos but still has pilots left, measured against
        /// TimeToWinByEmptyTeam.
        /// </summary>
        private Stopwatch     _allDeadTimer = new Stopwatch();
        /// <summary>
        /// Seconds after start during which bot slots may still be offered to new players; the
        /// MaxTimeToAddPlayers config entry overrides it.
        /// </summary>
        private float _maxTimeToAddPalyers = 60;

        /// <summary>
        /// Per instance, the damage-per-second ceiling from CalculateMaxDamagePerSec; a personal
        /// damage record above it earns a suspicious point.
        /// </summary>
        private Dictionary<byte, int> _maxDamagePerSec = new Dictionary<byte, int>();
        /// <summary>
        /// Per instance, the heal ceiling from the regen ability, 0 without one; a heal (negative
        /// damage) beyond it earns a suspicious point.
        /// </summary>
        private Dictionary<byte, int> _maxHealPerSec = new Dictionary<byte, int>();

        public bool Finished { get { return _finished; }}

        protected GameSettings _settings;

        protected List<KillerRecord> _deadRecords = new List<KillerRecord>();
        
        /// <summary>
        /// Seconds per simulation tick, the inverse of GameLogicConfig.SimulationFreq.
        /// </summary>
        private float _simulationStep;
        /// <summary>
        /// Cancelled when the join window closes or the match ends, stopping the search for players
        /// to take bot slots.
        /// </summary>
        private CancellationTokenSource _additionalPlayersReqs = new CancellationTokenSource();
        
        protected MatchPresetConfig _presetConfig;

        /// <summary>
        /// GameTick runs the ammo check when its counter passes this value, so once every 11 calls.
        /// </summary>
        private int _packetsToCheckForCheating = 10;
        private int _packetsCheatingCounter = 0;

        /// <summary>
        /// Set once the all-dead finish has been scheduled, so that finish is scheduled a single
        /// time.
        /// </summary>
        private bool _isMatchFinishedByTeamDead = false;
        /// <summary>
        /// Highest damage tick already applied; records at or below it are merged on the next pass.
        /// </summary>
        private uint _lastDamageTick = 0;

        /// <summary>
        /// Server ticks of silence after which GameTick disconnects an actor.
        /// </summary>
        private uint _timeoutTicksToKick = 90;

        /// <summary>
        /// Set by FinishMatch or AllPlayersLeft; it stops RearrangeBots and makes FinishMatch run
        /// once.
        /// </summary>
        protected bool _finished = false;
        
        /// <summary>
        /// Keeps FindAdditionalPlayers to a single request per match.
        /// </summary>
        private bool _replacementStarted = false;

        private static int genSend;
        private static int genReceive;

        public Game_TDM(Dictionary<string, EntityWithId> config, Dictionary<string, EntityWithId> mapsConfig, MatchParameters matchParameters,
            ITaskScheduller executionFiber, IEventsSender eventsSender, IActorsProvider actorsProvider, IMatchLogger logger, GameSettings settings)
        {
            _settings = settings;
            _eventsSender = eventsSender;
            _mapsConfig = mapsConfig;
            _config = config;
            _executionFiber = executionFiber;
            _actorsProvider = actorsProvider;
            _matchParameters = matchParameters;
            _statistics = new MatchStatistics(matchParameters);
            _log = logger;
            _packetDataSendToPlayers.Init(10);
            // First throws when config holds no GameLogicConfig. Example: SimulationFreq 30 gives
            // a step of about 0.0333 s, which MatchStarted and GameTick turn into 33 ms.
            _simulationStep = 1.0f / (_config.First(el => el.Value is GameLogicConfig).Value as GameLogicConfig).SimulationFreq;
            EntityWithId timeEntity;
            config.TryGetValue("MaxTimeToAddPlayers", out timeEntity);
            // Both spawn samplers keep 20 ticks of history.
            _spawnRequests.Init(20, 0);
            _spawnResponses.Init(20, 0);
            // MaxTimeToAddPlayers is optional; when present its Value replaces the 60-second
            // default.
            if (timeEntity != null)
            {
                _maxTimeToAddPalyers = (timeEntity as MatchConstantConfigData).Value;
            }
        }
        
        /// <summary>
        /// Swaps a departing actor for a newly added one. If the departing actor has a live dino
        /// with no kill record, the dino is recorded as killed by its own owner and OnPlayerDied
        /// lowers the team's alive count, so the end checks see it gone. Its queued spawn requests
        /// and per-actor tracking are dropped, bot-host pairs hosting it are removed, and the new
        /// player gets a score entry. Both player records are broadcast as JSON with type names.
        /// </summary>
        public void MatchParametersChanged(MatchParameters matchParameters, byte addedActorId, byte removedActorId)
        {
            lock (_dataLocker)
            {
                _log.InfoFormat("Removed actor {0} | Added actor {1}", removedActorId, addedActorId);
                _matchParameters = matchParameters;
                var health = _instancesHealth.Find(el => el.PlayerId == removedActorId && el.IsPlayerNotShield);
                if (health != null)
                {
                    var killerRecord = _deadRecords.Find(rec => rec.InstanceId == health.InstanceId);
                    if (killerRecord == null)
                    {
                        killerRecord = new KillerRecord();
                        _deadRecords.Add(killerRecord);
                        killerRecord.InstanceId = health.InstanceId;
                        killerRecord.KillerId = removedActorId;
                        var instance = _matchParameters.InstancesMap[killerRecord.InstanceId];
                        OnPlayerDied(instance.Key, killerRecord.InstanceId, instance.Value);
                    }
                }
                else
                {
                    _log.InfoFormat($"Can not find health for removing actor {removedActorId}");
                }

                // Requests queued for coming ticks must go, or UpdateMatchState would later spawn
                // a dino for the departed actor.
                foreach (var sample in _spawnRequests.GetSamples())
                {
                    sample.Data?.RemoveAll(req => req.PlayerId == removedActorId);
                }
                
                _stateSamplers.Remove(removedActorId);
                _inputSamplers.Remove(removedActorId);
                _lastPacketReceived.Remove(removedActorId);
                _playersReceivedTicks.Remove(removedActorId);
                _localVisibleTicks.Remove(removedActorId);
                _lastTickReceivedData.Remove(removedActorId);
                _lastPacketAcked.Remove(removedActorId);
                // Only pairs that host the removed actor as a bot are removed; pairs where it is
                // the host stay.
                _state.BotsHosts.RemoveAll(pair => pair.Value == removedActorId);
                var addedPlayer = matchParameters.Players.Find(el => el.Id == addedActorId);
                _state.PlayerScore.Add(new SerializableKeyValuePair<byte, PersonalScore>(addedPlayer.Id, new PersonalScore()));
                _statistics.OnPlayerAdded(addedPlayer.Id);
                var json = JsonConvert.SerializeObject(_matchParameters.Players.FindAll(pl => pl.Id == addedActorId || pl.Id == removedActorId), new JsonSerializerSettings()
                {
                    TypeNameHandling = TypeNameHandling.Auto
                });
                _eventsSender.AddToSendQueue((byte)EventCode.MatchEntity, json);
            }
        }

        /// <summary>
        /// Prepares per-actor buffers without replacing existing ones, so a repeat join, as from
        /// ProcessReconnectFromPlayer, keeps history; then sends the match parameters to that
        /// actor. The first join starts the match clock.
        /// </summary>
        public void ActorJoined(byte actorNr)
        {
            if (!_timer.IsRunning)
            {
                _timer.Start();
            }

            if (!_packetsForDeltaCompression.ContainsKey(actorNr))
            {
                var sampler = new CircularSampler<FromServerDTO>();
                sampler.Init(10);
                _packetsForDeltaCompression.Add(actorNr, sampler);
            }

            if (!_ticksReceivedFromPlayers.ContainsKey(actorNr))
            {
                var sampler = new CircularSampler<uint?>();
                sampler.Init(5);
                _ticksReceivedFromPlayers.Add(actorNr, sampler);
            }
            
            // Starting at the current server tick means client data stamped at or before this tick
            // is ignored.
            if (!_localVisibleTicks.ContainsKey(actorNr))
            {
                _localVisibleTicks.Add(actorNr, _serverStateTick);
            }
            
            // Both ack maps are filled together, so they hold the same keys.
            if (!_lastPacketReceived.ContainsKey(actorNr))
            {
                _lastPacketReceived.Add(actorNr, null);
                _lastPacketAcked.Add(actorNr, null);
            }
            lock (_dataLocker)
            {
                var data = JsonConvert.SerializeObject(_matchParameters, new JsonSerializerSettings()
                {
                    TypeNameHandling = TypeNameHandling.Auto
                });
                _log.InfoFormat("Match Params Send To Player {0}", actorNr);
                _eventsSender.AddToSendQueue((byte) EventCode.MatchParams, data, actorNr);
            }
        }

        /// <summary>
        /// Joins each connected actor, broadcasts the parameters, then builds a fresh state: every
        /// bot is hosted by the first Network player in the roster and each player gets a score
        /// entry.
        /// </summary>
        protected void InitMatchBase()
        {
            foreach (var actorNr in _actorsProvider.ActiveActorsNr)
            {
                ActorJoined(actorNr);
            }

            var json = JsonConvert.SerializeObject(_matchParameters, new JsonSerializerSettings()
            {
                TypeNameHandling = TypeNameHandling.Auto
            });
            
            
            _eventsSender.AddToSendQueue((byte)EventCode.MatchParams, json);
            
            _state = new MatchState();
            var humanPlayer = _matchParameters.Players
                                              .Find(pl => pl.PlayerType == PlayerType.Network);
            foreach (var player in _matchParameters.Players)
            {
                if (player.PlayerType == PlayerType.Bot)
                {
                    _state.BotsHosts.Add(new SerializableKeyValuePair<byte, byte>(humanPlayer.Id, player.Id));
                }

                _state.PlayerScore.Add(new SerializableKeyValuePair<byte, PersonalScore>(player.Id, new PersonalScore()));
                _statistics.OnPlayerAdded(player.Id);
            }

            InitPreset();
        }

        /// <summary>
        /// Chooses the spawn preset: the map config for MatchLocation, its objective entry matching
        /// the match objective, then the preset at MapPresentIndex.
        /// </summary>
        protected virtual void InitPreset()
        {
            var mapConfig = (_mapsConfig[_matchParameters.MatchLocation] as MapServerConfig);
            var objective = mapConfig.ObjectivesConfig.Find(obj => obj.Mode == _matchParameters.MatchConfig.Objective);
            _presetConfig = objective.Presets[_matchParameters.MapPresentIndex];
        }


        /// <summary>
        /// Fixes the match to teams 1 and 2: zero scores, one spawn-point counter each (index team
        /// minus one) and zero alive dinos until spawns are approved.
        /// </summary>
        public virtual void InitiateMatch()
        {
            InitMatchBase();
            _state.TeamScores.Add(new SerializableKeyValuePair<byte, TeamScore>(1, new TeamScore(){Score = 0}));
            _state.TeamScores.Add(new SerializableKeyValuePair<byte, TeamScore>(2, new TeamScore(){Score = 0}));
            _spawnPointsUsed.Add(0);
            _spawnPointsUsed.Add(0);
            _aliveDinosCount.Add(1, 0);
            _aliveDinosCount.Add(2, 0);
        }

        /// <summary>
        /// Sends a full resync to one actor: MatchStart, the roster as JSON, and a packed packet
        /// holding the player's newest stored state if it has spawned, the whole match state and
        /// the server clock. It then resets the actor's receive tracking so its next packet is
        /// taken fresh, reruns ActorJoined and takes the player back from bot control.
        /// </summary>
        public void ProcessReconnectFromPlayer(byte actorNr)
        {
            _eventsSender.AddToSendQueue((byte) EventCode.MatchStart, null, actorNr);
            
            // The newest state sample of the actor's own player, with the current server tick used
            // when the player has not spawned yet.
            var tick = _stateSamplers.ContainsKey(actorNr) ? _stateSamplers[actorNr].GetMaxTick() : _serverStateTick;
            var packet = new FromServerDTO();
            packet.MatchSnapshots.Add(new MatchDataDTO());
            var state = _stateSamplers.ContainsKey(actorNr) ? _stateSamplers[actorNr].GetSample(tick).Data : null;
            if (state != null)
            {
                var data = new PlayerSnapshot()
                {
                    InputSample = null,
                    InstanceId = state.InstanceId,
                    State = state
                };
                packet.MatchSnapshots[0].SnapShots.Add(data);
            }

            if (state != null)
            {
                _log.InfoFormat("Reconnect position:{0}|{1}|{2}", state.Position.X, state.Position.Y, state.Position.Z);
            }
            
            // Converts Stopwatch ticks to 100 ns units. Example: with Frequency 3,000,000, freq is
            // about 3.33, so one second (3,000,000 ticks) becomes 10,000,000. Without a
            // high-resolution timer Stopwatch ticks are already 100 ns units and freq stays 1.
            double freq = 1;
            if (Stopwatch.IsHighResolution)
            {
                freq = 10000000.0 / Stopwatch.Frequency;
            }
            
            packet.ServerStateTick = _serverStateTick;
            packet.TicksFromMatchStarted = (long)(((double) _timer.ElapsedTicks) * freq);
            packet.MatchSnapshots[0].MatchState = _state;
            packet.PacketId = _packetIdGen;
            var jsonPlayers = JsonConvert.SerializeObject(_matchParameters.Players, new JsonSerializerSettings()
            {
                TypeNameHandling = TypeNameHandling.Auto
            });
            var packer = new StrictBitsPacker();
            packet.Ser(packer);
            _eventsSender.AddToSendQueue((byte) EventCode.MatchEntity, jsonPlayers, actorNr);
            _eventsSender.AddToSendQueue((byte) EventCode.MatchReconnect, packer.Flush(), actorNr);
            // Clearing the received id lets the next packet's id be taken as newest whatever its
            // value.
            if (_lastPacketReceived.ContainsKey(actorNr))
                _lastPacketReceived[actorNr] = null;
            
            if (_playersReceivedTicks.ContainsKey(actorNr))
                _playersReceivedTicks.Remove(actorNr);
            
            // Moving the visible tick to now drops any data the client rendered before the resync.
            if (_localVisibleTicks.ContainsKey(actorNr))
                _localVisibleTicks[actorNr] = _serverStateTick;
            
            ActorJoined(actorNr);
            // The player is Network again and stops being hosted as a bot by another actor.
            lock (_dataLocker)
            {
                _matchParameters.Players.Find(pl => pl.Id == actorNr).PlayerType = PlayerType.Network;
                _state.BotsHosts.RemoveAll(pair => pair.Value == actorNr);
            }
        }
        
        /// <summary>
        /// Decodes one client packet and files its contents by server tick. A first packet after a
        /// join or leave, or one arriving more than 30 server ticks after the previous, is answered
        /// with ProcessReconnectFromPlayer and its contents dropped. Otherwise each data block
        /// newer than the client's visible tick feeds spawn requests, inputs, states, damage and
        /// status effects; then the packet and ack ids, the client timing and any self-destroy
        /// report are processed.
        /// </summary>
        public void ProcessDataFromPlayer(byte actorNr, object operationRequestParameter)
        {
            var packer = new StrictBitsPacker();
            packer.LoadData((byte[])operationRequestParameter);
            var packet = new ToServerDTO();
            // Decoding reads _matchParameters but runs before the lock is taken.
            packet.Deser(_matchParameters,packer);

            bool reconnect = false;
            
            lock (_dataLocker)
            {
                // No entry means the actor's first packet since it joined or left: bots with no
                // host (Key 0) move to it, and if it was itself run as a bot it takes its slot
                // back.
                if (!_lastTickReceivedData.ContainsKey(actorNr))
                {
                    _lastTickReceivedData.Add(actorNr, 0);
                    if (_state.BotsHosts.Find(bot => bot.Key == 0) != null)
                    {
                        _state.BotsHosts.FindAll(pair => pair.Key == 0).ForEach(bot => bot.Key = actorNr);
                    }

                    var oldBotHost = _state.BotsHosts.Find(bot => bot.Value == actorNr);
                    if (oldBotHost != null)
                    {
                        _state.BotsHosts.Remove(oldBotHost);
                        _matchParameters.Players.Find(pl => pl.Id == actorNr).PlayerType = PlayerType.Network;
                    }
                    reconnect = true;
                }

                // Stored values are earlier readings of the rising server tick, so the difference
                // cannot wrap. Example: last data at tick 200, now 235, a gap of 35 forces a
                // resync.
                if (_serverStateTick - _lastTickReceivedData[actorNr] > 30)
                {
                    reconnect = true;                    
                }
                _lastTickReceivedData[actorNr] = _serverStateTick;
            }
            if (reconnect)
            {
                _log.InfoFormat("Reconnect by first packet received");
                ProcessReconnectFromPlayer(actorNr);
                return;
            }

            if (!_damageRecordsFromPlayers.ContainsKey(actorNr))
            {
                _damageRecordsFromPlayers.Add(actorNr, new List<DamageRecord>());
                _statusEffectsFromPlayers.Add(actorNr, new List<StatusEffectRecord>());
            }

            if (!_playersReceivedTicks.ContainsKey(actorNr))
            {
                _playersReceivedTicks.Add(actorNr, 0);
            }
            
            lock (_dataLocker)
            {
                foreach (var data in packet.PlayersData)
                {
                   // data.Tick counts back from the client's rendered tick, shifted by its time
                   // offset. Example: rendered 100, LocalTimeDiff 4, data.Tick 2 gives server tick
                   // 102.
                   var tick = (packet.LocalRenderedTick + packet.LocalTimeDiff - data.Tick);
                   
                   // Blocks are repeated in later packets; a tick seen among the last five is
                   // skipped.
                   if (_ticksReceivedFromPlayers[actorNr].GetSample(tick) != null)
                       continue;
                   
                    _ticksReceivedFromPlayers[actorNr].CreateSample(tick);

                    // A request with HangarId over 32 or BeaconId over 5 abandons the rest of the
                    // packet, including the packet-id, ack and self-destroy handling below.
                    if (data.SpawnRequests.Find(req => req.HangarId > 32 || req.BeaconId > 5) != null)
                    {
                        _log.ErrorFormat("Bad Spawn request: {0}", JsonConvert.SerializeObject(packet));
                        return;
                    }

                    // Data at or before the visible tick is dropped, though its tick is still
                    // marked as seen.
                    if (tick > _localVisibleTicks[actorNr])
                    {
                        // One request per player per tick is kept; later duplicates are ignored.
                        data.SpawnRequests.ForEach(req =>
                        {
                            var sample = _spawnRequests.GetSample(tick) ?? _spawnRequests.CreateSample(tick);
                            if (sample.Data.Find(request => request.PlayerId == req.PlayerId) == null)
                            {
                                sample.Data.Add(req);
                            }
                        });

                        foreach (var snapShot in data.SnapShots)
                        {
                            if (snapShot.InputSample != null)
                            {
                                snapShot.InstanceId = snapShot.InstanceId;
                            }

                            // InstancesMap gives (player id, hangar slot); the snapshot is used
                            // only when that player already has a state sampler.
                            var playerHangar = _matchParameters.InstancesMap[snapShot.InstanceId];
                            
                            if (_stateSamplers.ContainsKey(playerHangar.Key))
                            {
                                Sampler<InputData> sampler;
                                if (!_inputSamplers.TryGetValue(playerHangar.Key, out sampler))
                                {
                                    sampler = new Sampler<InputData>();
                                    _inputSamplers.Add(playerHangar.Key, sampler);
                                    sampler.Init(40, playerHangar.Key);
                                }
                                
                                // Input is stored once per tick; a later copy does not replace the
                                // first.
                                if (sampler.GetSample(tick) == null)
                                {
                                    sampler.CreateSample(tick).Data = snapShot.InputSample;
                                }
                                
                                // States do overwrite the tick's sample, and the team is taken
                                // from the roster rather than from the client.
                                if (snapShot.State != null)
                                {
                                    var playerMatch = _matchParameters.Players.Find(pl => pl.Id == snapShot.State.PlayerId);
                                    snapShot.State.TeamId = playerMatch.Team;
                                    _stateSamplers[playerHangar.Key].CreateSample(tick).Data = snapShot.State;
                                }
                            }
                        }
                        
                        foreach (var damageRecord in data.Damage)
                        {
                            // Damage from an instance not in InstancesMap is dropped.
                            if (_matchParameters.InstancesMap.ContainsKey(damageRecord.SourceInstanceId))
                            {
                                var playerId = _matchParameters.InstancesMap[damageRecord.SourceInstanceId].Key;
                                // Damage is personal when its source belongs to the sender or to a
                                // bot the sender hosts; personal damage keeps the sender's tick,
                                // other damage is moved back by LocalTimeDiff, and both are
                                // divided by _damageSyncRate. Example: tick 102, diff 4, not
                                // personal: 98 / 3 gives damage tick 32.
                                var personalDamage = playerId == actorNr;
                                if (!personalDamage)
                                {
                                    var isBotById = _state.BotsHosts.Find(pl => pl.Value == playerId);
                                    if (isBotById != null)
                                    {
                                        personalDamage = isBotById.Key == actorNr;
                                    }
                                }
                            
                                damageRecord.TickForDamage = (personalDamage ? tick : tick - packet.LocalTimeDiff) /
                                                             _damageSyncRate;
                                _damageRecordsFromPlayers[actorNr].Add(damageRecord);
                                // Only personal records are tested, against the ceilings
                                // SpawnOnPoint stored for the source. Example: a ceiling of 160
                                // and a record of 200 adds a point; a heal of 50 against a regen
                                // ceiling of 30 does too.
                                if (personalDamage)
                                {
                                    if (damageRecord.Damage > _maxDamagePerSec[damageRecord.SourceInstanceId] ||
                                        damageRecord.Damage < 0 && _maxHealPerSec[damageRecord.SourceInstanceId] < damageRecord.Damage * -1)
                                    {
                                        _log.InfoFormat("Suspitious damage record {0} | MaxDamage {1} | MaxHealth {2}", damageRecord.Damage, _maxDamagePerSec[damageRecord.SourceInstanceId],
                                            _maxHealPerSec[damageRecord.SourceInstanceId]);
                                        var player = _matchParameters.Players.Find(el => el.Id == actorNr);
                                        player.SuspitiousPoints++;
                                        // Testing equality makes the ban step happen once, when
                                        // the count reaches the setting; BanHealthCheaters only
                                        // decides whether the player is flagged and reported.
                                        if (player.SuspitiousPoints == _settings.SuspitiousDamagePacketsForBan)
                                        {
                                            if (_settings.BanHealthCheaters)
                                            {
                                                player.IsCheater = true;
                                                _actorsProvider.OnCheaterDetected(actorNr, "DamageCheater");
                                            }
                                            _log.ErrorFormat("DamageCheater {0}", actorNr);
                                        }
                                    }
                                }
                            }
                        }

                        foreach (var statusEffectRecord in data.StatusEffects)
                        {
                            _log.InfoFormat($"Status Effect Received: {statusEffectRecord.StatusEffect} | {statusEffectRecord.Duration} | {statusEffectRecord.SourceInstanceId} | {actorNr}");
                            // Status effects follow the same source check and tick rules as
                            // damage, with no ceiling test.
                            if (!_matchParameters.InstancesMap.ContainsKey(statusEffectRecord.SourceInstanceId))
                            {
                                continue;
                            }
                            var playerId = _matchParameters.InstancesMap[statusEffectRecord.SourceInstanceId].Key;
                            var personalDamage = playerId == actorNr;
                            if (!personalDamage)
                            {
                                var isBotById = _state.BotsHosts.Find(pl => pl.Value == playerId);
                                if (isBotById != null)
                                {
                                    personalDamage = isBotById.Key == actorNr;
                                }
                            }
                            statusEffectRecord.TickForDamage = (personalDamage ? tick : tick - packet.LocalTimeDiff) / _damageSyncRate;
                            _statusEffectsFromPlayers[actorNr].Add(statusEffectRecord);
                        }
                    }
                }

                // Utils.GetNewestPacketId picks between the stored id and the incoming one;
                // newestPacket stays 0 when the actor has no entry.
                byte newestPacket = 0;
                if (_lastPacketReceived.ContainsKey(actorNr))
                {
                    newestPacket = _lastPacketReceived[actorNr].HasValue
                        ? Utils.GetNewestPacketId(_lastPacketReceived[actorNr].Value, packet.PacketId)
                        : packet.PacketId;

                    _lastPacketReceived[actorNr] = newestPacket;
                }
                
                // The ack keeps the newer of the stored and reported ids, so a packet arriving out
                // of order cannot move it back.
                var newestAckPacket = _lastPacketAcked[actorNr].HasValue
                    ? Utils.GetNewestPacketId(_lastPacketAcked[actorNr].Value, packet.LastPacketIdReceived)
                    : packet.LastPacketIdReceived;
                _lastPacketAcked[actorNr] = newestAckPacket;

                // Client timing is taken only from the newest packet, so a late packet cannot
                // rewind the visible tick.
                if (newestPacket == packet.PacketId)
                {
                    _localVisibleTicks[actorNr] = packet.LocalRenderedTick;
                    if (!_playersReceivedTicks.ContainsKey(actorNr))
                    {
                        _playersReceivedTicks.Add(actorNr, packet.LocalTicksFromMatchStarted);
                    }
                    _playersReceivedTicks[actorNr] = packet.LocalTicksFromMatchStarted;
                }

                // A client may report one of its own dinos, or one of a bot it hosts, as
                // destroyed; the first report for an instance records the sender as killer and
                // runs OnPlayerDied. Reports about other players' dinos change nothing.
                if (packet.DestroySelfInstanceId > 0 && _deadRecords.Find(dead => dead.InstanceId == packet.DestroySelfInstanceId) == null &&
                    _matchParameters.InstancesMap.ContainsKey(packet.DestroySelfInstanceId))
                {
                    var ownerId = _matchParameters.InstancesMap[packet.DestroySelfInstanceId].Key;
                    var ownInstance = ownerId == actorNr;
                    if (!ownInstance)
                    {
                        var isBotById = _state.BotsHosts.Find(pl => pl.Value == ownerId);
                        if (isBotById != null)
                        {
                            ownInstance = isBotById.Key == actorNr;
                        }
                    }

                    var killerRecord = _deadRecords.Find(rec => rec.InstanceId == packet.DestroySelfInstanceId);
                    if (ownInstance && killerRecord == null)
                    {
                        killerRecord = new KillerRecord();
                        _deadRecords.Add(killerRecord);
                        killerRecord.InstanceId = packet.DestroySelfInstanceId;
                        killerRecord.KillerId = actorNr;
                        var instance = _matchParameters.InstancesMap[killerRecord.InstanceId];
                        OnPlayerDied(instance.Key, killerRecord.InstanceId, instance.Value);
                    }
                }
            }
        }
        
        /// <summary>
        /// Checks one player's newest state: for a Network player that is neither disabled nor
        /// already flagged, a weapon holding more ammo than its config AmmoCount (say 31 against
        /// 30) flags the player and reports it to the actors provider. A mismatch between weapon
        /// and state counts is logged and only the shared part is checked; an exception is logged
        /// and rethrown to GameTick.
        /// </summary>
        private void CheckForCheating(Sample<PlayerState> newSample)
        {
            if (newSample.Data == null || newSample.Data.InstanceId == 0)
            {
                return;
            }
            SerializableKeyValuePair<byte, byte> playerHangar = _matchParameters.InstancesMap[newSample.Data.InstanceId];
            MatchPlayer player = _matchParameters.Players.Find(pl => pl.Id == playerHangar.Key);
            DinoInstance dino = player.Config[playerHangar.Value];
            if (player.PlayerType != PlayerType.Network || player.IsDisabled || player.IsCheater)
            {
                return;
            }
            try
            {
                var isCheater = false;
                if (dino.Weapons.Count != newSample.Data.WeaponStates.Count)
                {
                    _log.ErrorFormat("WeaponsCount is'nt equals states count: Pl {0} Hg {1}", playerHangar.Key, playerHangar.Value);
                }
                for (var i = 0; i < dino.Weapons.Count && i < newSample.Data.WeaponStates.Count; i++)
                {
                    WeaponState weaponState = newSample.Data.WeaponStates[i];
                    if (weaponState == null)
                    {
                        _log.ErrorFormat("WeaponStateIsNull: Pl {0} Hg {1}", playerHangar.Key, playerHangar.Value);
                        continue;
                    }

                    var wepConfig = _config[dino.Weapons[i].DataId] as WeaponConfigData;
                    if (wepConfig != null && weaponState.AmmoLeft > wepConfig.AmmoCount)
                    {
                            _log.InfoFormat("Cheater detected {0}|{1}|{2} : Weapon {3} has ammo {4}", playerHangar.Key, newSample.Data.InstanceId, playerHangar.Value, dino.Weapons[i].DataId, newSample.Data.WeaponStates[i].AmmoLeft);
                        isCheater = true;
                        break;
                    }
                }

                if (isCheater)
                {
                    player.IsCheater = true;
                    _actorsProvider.OnCheaterDetected(playerHangar.Key, "AmmoCheater");
                }
            }
            catch (Exception e)
            {
                _log.Exception(e);
                throw;
            }
        }

        /// <summary>
        /// Removes the dino's HP record and every shield or armor record linked to it, so later
        /// damage finds no target and GetSpawnResponse sees no live dino; adds the hangar to the
        /// player's dead slots once and lowers the team's alive count.
        /// </summary>
        protected virtual void OnPlayerDied(byte playerId, byte instanceId, byte hangarId)
        {
            _log.InfoFormat("Instance died {0}|{1}|{2}", playerId, instanceId, hangarId);
            lock (_dataLocker)
            {
                _instancesHealth.RemoveAll(el => el.InstanceId == instanceId || el.PlayerInstanceId == instanceId);
            }
            var scores = _state.PlayerScore.Find(sc => sc.Key == playerId).Value;
            if (!scores.DeadSlots.Contains(hangarId))
            {
                scores.DeadSlots.Add(hangarId);
            }
            
            var player = _matchParameters.Players.Find(pl => pl.Id == playerId);
            _aliveDinosCount[player.Team]--;
        }

        /// <summary>
        /// Broadcasts MatchStart and starts three schedules, each after 100 ms: GenerateOutput
        /// every three simulation steps, GameTick every 30 ms and RearrangeBots every second.
        /// Example: a 30 Hz simulation gives a 33 ms step, so output goes every 99 ms. Starting a
        /// running stopwatch leaves it unchanged.
        /// </summary>
        public void MatchStarted()
        {
            _log.InfoFormat("Send Match started to all");
            _eventsSender.AddToSendQueue((byte) EventCode.MatchStart);
            _timer.Start();
            var simStep = (long)(_simulationStep * 1000);
            _disposables.Add(_executionFiber.ScheduleOnInterval(GenerateOutput, 100, simStep * 3));
            _disposables.Add(_executionFiber.ScheduleOnInterval(GameTick, 100, 30));
            _disposables.Add(_executionFiber.ScheduleOnInterval(RearrangeBots, 1000, 1000));
        }

        /// <summary>
        /// Rebalances bot hosting once per second: bots with host 0 go to the first active actor,
        /// each player's BotsHosted is recounted, and with more than one enabled Network player a
        /// single bot moves from the busiest host to the least busy when they differ by more than
        /// one. Example: hosts holding 3 and 1 differ by 2, so one moves, leaving 2 and 2; 2 and 1
        /// stay.
        /// </summary>
        private void RearrangeBots()
        {
            if (_finished)
            {
                return;
            }
            
            // Counts are reset outside the lock and rebuilt inside it.
            _matchParameters.Players.ForEach(pl => pl.BotsHosted = 0);
            lock (_dataLocker)
            {
                if (_actorsProvider.ActiveActorsNr.Count > 0)
                {
                    var humanPlayer = _actorsProvider.ActiveActorsNr[0];
                    _state.BotsHosts.ForEach(host =>
                    {
                        if (host.Key == 0)
                        {
                            host.Key = humanPlayer;
                        }
                    });
                }

                _state.BotsHosts.ForEach(el =>
                {
                    var humanPlayer = _matchParameters.Players.Find(pl => pl.Id == el.Key);
                    if (humanPlayer != null)
                    {
                        humanPlayer.BotsHosted++;
                    }
                });

                var activePlayers = _matchParameters.Players.FindAll(pl => !pl.IsDisabled && pl.PlayerType == PlayerType.Network);
                if (activePlayers.Count > 1)
                {
                    var mostFreePlayer = new KeyValuePair<byte, int>(activePlayers[0].Id, activePlayers[0].BotsHosted);
                    var botsMax = new KeyValuePair<byte, int>(activePlayers[0].Id, activePlayers[0].BotsHosted);
                    foreach (var player in activePlayers)
                    {
                        if (player.BotsHosted > botsMax.Value)
                        {
                            botsMax = new KeyValuePair<byte, int>(player.Id, player.BotsHosted);
                        }

                        if (player.BotsHosted < mostFreePlayer.Value)
                        {
                            mostFreePlayer = new KeyValuePair<byte, int>(player.Id, player.BotsHosted);
                        }
                    }
                    if (botsMax.Value - mostFreePlayer.Value > 1)
                    {
                            _log.InfoFormat($"OneBot moved from {botsMax.Key} to {mostFreePlayer.Key}");
                        _state.BotsHosts.Find(bot => bot.Key == botsMax.Key).Key = mostFreePlayer.Key;
                    }
                }
            }
        }

        /// <summary>
        /// A team is dead when each enabled member has lost at least min(PilotsCount, hangar size)
        /// dinos. Example: 3 pilots and 5 slots need 3 dead slots. A team with no enabled members,
        /// or whose members lack score entries, counts as dead.
        /// </summary>
        private bool IsTeamDead(byte teamId)
        {
            var team = _matchParameters.Players.FindAll(player => player.Team == teamId && !player.IsDisabled);
            bool deadTeam = true;
            foreach (var pl in team)
            {
                var playerScore = _state.PlayerScore.Find(score => score.Key == pl.Id);
                if (playerScore != null)
                {
                    if (playerScore.Value.DeadSlots.Count < Math.Min(pl.PilotsCount, pl.Config.Count))
                    {
                        deadTeam = false;
                    }

                }
            }
            return deadTeam;
        }

        /// <summary>
        /// Answers the spawn requests filed for one tick. The response list for that tick is
        /// created and emptied first, so a tick without requests yields an empty list; approved new
        /// spawns run OnPlayerSpawned, and the requests are cleared so no tick answers them twice.
        /// </summary>
        protected virtual void UpdateMatchState(uint tick)
        {
            var reqest = _spawnRequests.GetSample(tick);
            var responseSample = _spawnResponses.CreateSample(tick);
            responseSample.Data.Clear();
            reqest?.Data.ForEach(sr =>
            {
                _log.InfoFormat("Received spawn request: {0}", JsonConvert.SerializeObject(sr));
                var response = GetSpawnResponse(sr);
                // RetrySpawn answers carry an existing live dino, which must not be counted as a
                // new spawn.
                if (response.Approved && !response.RetrySpawn)
                {
                    OnPlayerSpawned(response);
                }
                responseSample.Data.Add(response);
            });
            
            if (reqest == null)
                return;
            
            reqest.Data.Clear();
        }

        /// <summary>
        /// Runs only after the countdown. When a team has no living dinos and either team has used
        /// up its pilots, a win by kills is scheduled TimeToWinByAllEnemiesDead seconds later,
        /// once. Otherwise the empty-team timer starts, and past TimeToWinByEmptyTeam seconds the
        /// match ends the same way. Living dinos on both sides stop the timer; the next empty phase
        /// restarts it from zero.
        /// </summary>
        protected virtual void CheckEndCondition(uint tick)
        {
            if (_timer.Elapsed.TotalSeconds > _matchParameters.MatchConfig.Countdown)
            {
                if (_aliveDinosCount[1] == 0 || _aliveDinosCount[2] == 0)
                {
                    if (IsTeamDead(1) || IsTeamDead(2))
                    {
                        if (!_isMatchFinishedByTeamDead)
                        {
                            _isMatchFinishedByTeamDead = true;
                            _disposables.Add(_executionFiber.Schedule(() =>
                            {
                                SetWinner(false, true);
                                FinishMatch();
                            }, (long) _matchParameters.MatchConfig.TimeToWinByAllEnemiesDead * 1000));
                        }
                    }
                    else if (!_allDeadTimer.IsRunning)
                    {
                        _allDeadTimer.Restart();
                    }
                    else if (_allDeadTimer.Elapsed.TotalSeconds >
                             _matchParameters.MatchConfig.TimeToWinByEmptyTeam)
                    {
                        SetWinner(false, true);
                        FinishMatch();
                    }
                }
                else
                {
                    _allDeadTimer.Stop();
                }
            }
        }

        private void TryToReplaceBotsWithPlayers()
        {
            // Asks once for as many new players as there are enabled bots.
            if (!_replacementStarted)
            {
                _replacementStarted = true;
                var bots = _matchParameters.Players.FindAll(pl => pl.PlayerType == PlayerType.Bot && !pl.IsDisabled);
                _actorsProvider.FindAdditionalPlayers(_additionalPlayersReqs.Token, bots.Count);
            }
        }

        /// <summary>
        /// Every 30 ms: keeps the player search open during the join window, advances the server
        /// tick from the clock and runs UpdateMatchState and CheckEndCondition for each tick
        /// passed, then ends the match on time, kicks silent actors and checks ammo every 11th
        /// call.
        /// </summary>
        private void GameTick()
        {
            if (_timer.Elapsed.TotalSeconds < _maxTimeToAddPalyers)
            {
                TryToReplaceBotsWithPlayers();
            }
            else if (!_additionalPlayersReqs.IsCancellationRequested)
            {
                _additionalPlayersReqs.Cancel();
            }
            
            var oldTick = _serverStateTick;
            // Example: 1000 ms elapsed with a 33.3 ms step gives tick 30; if the previous call
            // left tick 27, ticks 28 to 30 are processed in order.
            _serverStateTick = (uint)(_timer.ElapsedMilliseconds / (_simulationStep * 1000));

            for (uint tick = oldTick + 1; tick <= _serverStateTick; tick++)
            {
                lock (_dataLocker)
                {
                    UpdateMatchState(tick);
                }
                CheckEndCondition(tick);
            }

            // MatchDuration is counted after the countdown, so the total is their sum.
            if (_timer.Elapsed.TotalSeconds >=
                _matchParameters.MatchConfig.MatchDuration + _matchParameters.MatchConfig.Countdown)
            {
                SetWinner(true, false);
                FinishMatch();
            }
            
            // One actor is kicked per call: the break leaves the loop right after its entry is
            // removed, since changing the dictionary mid-enumeration would throw.
            foreach (var pair in _lastTickReceivedData)
            {
                if (_serverStateTick > pair.Value + _timeoutTicksToKick)
                {
                    lock (_dataLocker)
                    {
                        _actorsProvider.Disconnect(pair.Key);
                        _lastPacketAcked[pair.Key] = null;
                        _lastTickReceivedData.Remove(pair.Key);
                        break;
                    }
                }
            }

            // The counter starts at 0 and the test is greater-than, so the check runs on every
            // 11th call, using each player's state closest to the current tick.
            _packetsCheatingCounter++;
            if (_packetsCheatingCounter > _packetsToCheckForCheating)
            {
                _packetsCheatingCounter = 0;
                foreach (var pair in _stateSamplers)
                {
                    var sample = pair.Value.GetClosestSample(_serverStateTick);
                    CheckForCheating(sample);
                }
            }
        }



        /// <summary>
        /// Ends the match with reason Left and winner team 0. Unlike FinishMatch it broadcasts no
        /// MatchResult and raises OnMatchFinished and Dispose at once; players no longer active are
        /// recorded as disconnected before results are built.
        /// </summary>
        public virtual void AllPlayersLeft()
        {
            if (!_additionalPlayersReqs.IsCancellationRequested)
            {
                _additionalPlayersReqs.Cancel();
            }

            if (_state.Result == null)
            {
                _state.Result = new MatchResult();
            }
            
            _state.Result.FinishReason = MatchFinishReason.Left;
            _state.Result.WinnerTeam = 0;
            _finished = true;
            var disconnected = _actorsProvider.InactiveActorsNr;
            foreach (var player in _matchParameters.Players)
            {
                if (disconnected.Contains(player.Id))
                {
                    _statistics.OnPlayerDisconnect(player.Id);
                }
            }
            CollectResults();
            OnMatchFinished?.Invoke();
            Dispose();
        }
        
        /// <summary>
        /// On time, team scores are sorted ascending and the last, highest, wins. On all-dead, the
        /// winner is a team with a nonzero alive count; when both are nonzero the later one in
        /// dictionary order is kept, and when both are zero WinnerTeam keeps its earlier value.
        /// </summary>
        private void SetWinner(bool timeIsUp, bool allEnemiesDied)
        {
            if (_state.Result == null)
            {
                _state.Result = new MatchResult();
            }
            if (timeIsUp)
            {
                _state.TeamScores.Sort((a, b) => a.Value.Score.CompareTo(b.Value.Score));
                _state.Result.WinnerTeam = _state.TeamScores.Last().Key;
                _state.Result.FinishReason = MatchFinishReason.Time;
            }
            else if (allEnemiesDied)
            {
                foreach (var pair in _aliveDinosCount)
                {
                    if (pair.Value != 0)
                    {
                        _state.Result.WinnerTeam = pair.Key;
                    }
                }
                _state.Result.FinishReason = MatchFinishReason.Kills;
            }
        }
        
        /// <summary>
        /// Runs once: cancels the player search, marks the match finished, records disconnected
        /// players, builds results and broadcasts the final state, then 1000 ms later raises
        /// OnMatchFinished and disposes the schedules. GameTick and GenerateOutput keep running
        /// during that second.
        /// </summary>
        protected virtual void FinishMatch()
        {
            if (_finished)
            {
                return;
            }
            
            if (!_additionalPlayersReqs.IsCancellationRequested)
            {
                _additionalPlayersReqs.Cancel();
            }
            
            _finished = true;
            var disconnected = _actorsProvider.InactiveActorsNr;
            foreach (var player in _matchParameters.Players)
            {
                if (disconnected.Contains(player.Id))
                {
                    _statistics.OnPlayerDisconnect(player.Id);
                }
            }

            CollectResults();
            SendMatchFinished();
            _executionFiber.Schedule(() =>
            {
                OnMatchFinished?.Invoke();
                Dispose();
            }, 1000);
        }

        /// <summary>
        /// Builds the battle result. Each player with statistics gets a record whose damage is
        /// broken down per own dino and target dino, resolved through InstancesMap to hangar Uids;
        /// players reserved but never joined are only logged. Bots are listed with a reference
        /// player id when they have one, or with their hangar as JSON otherwise.
        /// </summary>
        private void CollectResults()
        {
            var results = new List<PlayerResultDto>();
            foreach (var player in _matchParameters.Players)
            {
                if (_statistics.Players.ContainsKey(player.Id))
                {
                    var data = _statistics.Players[player.Id];
                    var damages = new List<DamageInfoDto>();
                    // data.Damage is keyed by the dealing instance, each value by the target
                    // instance.
                    foreach (var target in data.Damage)
                    {
                        foreach (var damagePair in target.Value)
                        {
                            var damageStats = new DamageInfoDto();
                            var ownDinoId = _matchParameters.InstancesMap[target.Key].Value;
                            damageStats.OwnDinoId = player.Config[ownDinoId].Uid;
                            var targetPlayerId =
                                _matchParameters.InstancesMap[damagePair.Key].Key;
                            var targetPlayer = _matchParameters.Players.Find(pl => pl.Id == targetPlayerId);
                            var targetDinoId =
                                _matchParameters.InstancesMap[damagePair.Key].Value;
                            damageStats.TargetDinoId = targetPlayer.Config[targetDinoId].Uid;
                            damageStats.TargetPlayerId = targetPlayer.PlayerId;
                            // Amount is truncated to an int.
                            damageStats.Damage = (int)damagePair.Value.Amount;
                            damages.Add(damageStats);
                        }
                    }
                    results.Add(new PlayerResultDto()
                    {
                        CapturedPoints = data.BeaconsCaptured,
                        FinishType = data.FinishType,
                        PlayerId = player.PlayerId,
                        Scores = data.Scores,
                        SquadId = string.IsNullOrEmpty(player.SquadId) ? "" : player.SquadId,
                        TeamId = player.Team.ToString(),
                        TotalKills = _state.PlayerScore.Find(u => u.Key == player.Id).Value.Kills,
                        Damages = {damages}
                    });
                }
                else
                {
                    _log.InfoFormat("Player was reserved, but not joined match: Id:{0} Profile:{1}", player.Id, player.PlayerId);
                }
            }

            var bots = new List<BotProfileDto>();
            foreach (var player in _matchParameters.Players)
            {
                if (player.PlayerType == PlayerType.Bot)
                {
                    var botDto = new BotProfileDto()
                    {
                        BotId = player.PlayerId,
                        Invisible = player.IsDisabled,
                        Name = player.UserName
                    };
                    if (player.RererencePlayerId != null)
                    {
                        botDto.ReferenceId = player.RererencePlayerId;
                    }
                    else
                    {
                        botDto.HangarJson = JsonConvert.SerializeObject(player.Config, new JsonSerializerSettings()
                        {
                            NullValueHandling = NullValueHandling.Ignore
                        });
                    }
                    bots.Add(botDto);
                }
            }
            var dto = new BattleResultDto()
            {
                BattleId = _matchParameters.MatchId,
                BattleMode = _matchParameters.MatchConfig.Objective.ToString(),
                MapName = _matchParameters.MatchLocation,
                WinTeam = _state.Result.WinnerTeam.ToString(),
                Results = {results},
                Bots = {bots}
            };
            OnMatchResultReady(dto);
        }


        /// <summary>
        /// Disposes the scheduled loops and any pending all-dead finish; raises no events and
        /// leaves match state as it is.
        /// </summary>
        public void Dispose()
        {
            _disposables.ForEach(d => d.Dispose());
            _disposables.Clear();
        }

        /// <summary>
        /// Per sent packet, the highest server tick it covered.
        /// </summary>
        private class PacketContents
        {
            public uint MaxTick;
        }

        /// <summary>
        /// Takes every reported damage record whose damage tick has been reached, credits it to
        /// statistics and applies it to HP grouped by target. A dino whose HP drops below zero
        /// (exactly zero keeps it alive) gets a kill record credited to the owner of the group's
        /// first source, a kill on that player's score and OnPlayerDied; a shield or armor below
        /// zero passes its deficit to its dino and rests at 0.
        /// </summary>
        private void ApplyDamage(long delta)
        {
            var mergeList = new List<DamageRecord>();
            var activeActorsCount = _actorsProvider.ActiveActorsNr.Count;
            foreach (var pair in _damageRecordsFromPlayers)
            {
                var toMerge = pair.Value.FindAll(rec => rec.TickForDamage <= _lastDamageTick);
                foreach (var damage in toMerge)
                {
                    var health = _instancesHealth.Find(pl => pl.InstanceId == damage.InstanceId);
                    if (health != null && health.IsPlayerNotShield &&
                        _matchParameters.InstancesMap.ContainsKey(damage.SourceInstanceId))
                    {
                        // Statistics credit only hits on live dinos, split by the number of active
                        // actors. Example: three active actors and a 90 damage record credit 30.
                        _statistics.OnPlayerDamage(_matchParameters.InstancesMap[damage.SourceInstanceId].Key,
                            damage.SourceInstanceId, damage.InstanceId, damage.Damage / activeActorsCount);
                        
                    }
                }

                mergeList.AddRange(toMerge);
                pair.Value.RemoveAll(rec => rec.TickForDamage <= _lastDamageTick);
            }
            // Sorting by target makes each target's records contiguous, so the loop can jump i by
            // the group size.
            mergeList.Sort((a, b) => a.InstanceId.CompareTo(b.InstanceId));
            if (mergeList.Count > 0)
            {
                for (var i = 0; i < mergeList.Count;)
                {
                    var sameInstance = mergeList.FindAll(el => el.InstanceId == mergeList[i].InstanceId);
                    var mergeResult = MergeDamage(sameInstance, activeActorsCount);

                    var healthRec = _instancesHealth.Find(pl => pl.InstanceId == mergeResult.InstanceId);
                    if (healthRec != null)
                    {
                        healthRec.HP -= mergeResult.Damage;
                        // Negative damage heals, capped at HPMax.
                        if (healthRec.HP > healthRec.HPMax)
                        {
                            healthRec.HP = healthRec.HPMax;
                        }

                        if (healthRec.HP < 0)
                        {
                            if (healthRec.IsPlayerNotShield)
                            {
                                if (_deadRecords.Find(rec => rec.InstanceId == mergeResult.InstanceId) == null)
                                {
                                    var instance = _matchParameters.InstancesMap[mergeResult.InstanceId];
                                    _deadRecords.Add(new KillerRecord()
                                    {
                                        InstanceId =
                                            mergeResult.InstanceId,
                                        KillerId = _matchParameters.InstancesMap[mergeResult.SourceInstanceId].Key
                                    });
                                    
                                    OnPlayerDied(instance.Key, mergeResult.InstanceId, instance.Value);

                                    if (_matchParameters.InstancesMap.ContainsKey(mergeResult.SourceInstanceId))
                                    {
                                        var killerPlayerId =
                                            _matchParameters.InstancesMap[mergeResult.SourceInstanceId].Key;
                                        _log.InfoFormat("Instance:{0} Killed By Player:{1}|Instance:{2}",
                                            mergeResult.InstanceId, killerPlayerId, mergeResult.SourceInstanceId);
                                        _state.PlayerScore.Find(pl => pl.Key == killerPlayerId).Value.Kills++;
                                    }
                                    else
                                    {
                                        _log.InfoFormat("Instance:{0} Killed By Instance:{2} that is not player",
                                            mergeResult.InstanceId, mergeResult.SourceInstanceId);
                                    }
                                }
                            }
                            else
                            {
                                // Example: a shield at 20 takes 50 and ends at -30; the dino loses
                                // 30 and the shield is set to 0.
                                var player = _instancesHealth.Find(pl => pl.InstanceId == healthRec.PlayerInstanceId);
                                if (player != null)
                                {
                                    player.HP += healthRec.HP;
                                    healthRec.HP = 0;
                                }
                            }
                        }
                    }

                    i += sameInstance.Count;
                }
            }
        }
        
        /// <summary>
        /// Collects status effects due by the current damage tick and applies each to its target's
        /// HP record; an effect keeps the longer of the current and new duration rather than adding
        /// them. Targets without an HP record, such as dead dinos, and effect types not listed are
        /// skipped.
        /// </summary>
        private void ApplyStatusEffects()
        {
            var mergeList = new List<StatusEffectRecord>();
            foreach (var pair in _statusEffectsFromPlayers)
            {
                var toMerge = pair.Value.FindAll(rec => rec.TickForDamage <= _lastDamageTick);
                
                mergeList.AddRange(toMerge);
                pair.Value.RemoveAll(rec => rec.TickForDamage <= _lastDamageTick);
            }
            mergeList.Sort((a, b) => a.InstanceId.CompareTo(b.InstanceId));
            if (mergeList.Count > 0)
            {
                for (var i = 0; i < mergeList.Count;)
                {
                    _log.InfoFormat($"AppliedMerged: {mergeList[i].StatusEffect} | {mergeList[i].Duration}");
                    var health = _instancesHealth.Find(pl => pl.InstanceId == mergeList[i].InstanceId);
                    if (health != null)
                    {
                        switch (mergeList[i].StatusEffect)
                        {
                            case StatusEffect.Stun:
                                health.StunDuration = Math.Max(health.StunDuration, mergeList[i].Duration);
                                break;
                            case StatusEffect.Silence:
                                health.SilenceDuration = Math.Max(health.SilenceDuration, mergeList[i].Duration);
                                break;
                            case StatusEffect.Disarm:
                                health.DisarmDuration = Math.Max(health.DisarmDuration, mergeList[i].Duration);
                                break;
                            case StatusEffect.Stealth:
                                health.StealthDuration = Math.Max(health.StealthDuration, mergeList[i].Duration);
                                break;
                            case StatusEffect.Root:
                                health.RootDuration = Math.Max(health.RootDuration, mergeList[i].Duration);
                                break;
                            case StatusEffect.Reflect:
                                health.ReflectDuration = Math.Max(health.ReflectDuration, mergeList[i].Duration);
                                break;
                        }
                    }

                    i++;
                }
            }
            
        }

        
        /// <summary>
        /// Under the lock, counts each effect duration down by delta, stopping at 0 (stun 5 with
        /// delta 6 becomes 0), then applies due damage and new effects. Effects applied in this
        /// pass keep their full duration until the next pass.
        /// </summary>
        private void RecalculateDamage(byte delta)
        {
            lock (_dataLocker)
            {
                foreach (var health in _instancesHealth)
                {
                    health.StunDuration -= health.StunDuration > delta ? delta : health.StunDuration;
                    health.SilenceDuration -= health.SilenceDuration > delta ? delta : health.SilenceDuration;
                    health.DisarmDuration -= health.DisarmDuration > delta ? delta : health.DisarmDuration;
                    health.StealthDuration -= health.StealthDuration > delta ? delta : health.StealthDuration;
                    health.RootDuration -= health.RootDuration > delta ? delta : health.RootDuration;
                    health.ReflectDuration -= health.ReflectDuration > delta ? delta : health.ReflectDuration;
                }
                
                ApplyDamage(delta);
                ApplyStatusEffects();
            }
            
        }


        /// <summary>
        /// Sums one target's records into one, keeping the first record's source. With a BotPreset,
        /// damage from a bot's instance is scaled by BotDamageMultiplier and positive damage to a
        /// bot by DamageOnBotMultiplier, truncating each time and writing the scaled value back
        /// into the record. The sum is divided by playersCount minus one when more than one actor
        /// is active. Example: three actors, records 90 and 90 give 180 / 2 = 90.
        /// </summary>
        private DamageRecord MergeDamage(List<DamageRecord> sameInstance, int playersCount)
        {
            var result = new DamageRecord()
            {
                InstanceId = sameInstance[0].InstanceId,
                SourceInstanceId = sameInstance[0].SourceInstanceId
            };
            
            for (var i = 0; i < sameInstance.Count; i++)
            {
                if (_matchParameters.BotPreset != null)
                {
                    var healthSrc = _instancesHealth.Find(ins => ins.InstanceId == sameInstance[i].SourceInstanceId);
                    if (healthSrc != null)
                    {
                        // Only PlayerType.Bot is scaled; a human replaced by a bot is not.
                        if (_matchParameters.Players.Find(pl => pl.Id == healthSrc.PlayerId).PlayerType ==
                            PlayerType.Bot)
                        {
                            sameInstance[i].Damage =
                                (int) (sameInstance[i].Damage * _matchParameters.BotPreset.BotDamageMultiplier);
                        }
                    }

                    var healthDst = _instancesHealth.Find(ins => ins.InstanceId == sameInstance[i].InstanceId);
                    if (healthDst != null &&
                        _matchParameters.Players.Find(pl => pl.Id == healthDst.PlayerId).PlayerType == PlayerType.Bot &&
                        sameInstance[i].Damage > 0)
                    {
                        sameInstance[i].Damage =
                            (int) (sameInstance[i].Damage * _matchParameters.BotPreset.DamageOnBotMultiplier);
                    }
                }
                result.Damage += sameInstance[i].Damage;
            }

            result.Damage /= playersCount > 1 ? playersCount - 1 : 1;
            return result;
        }
        
        /// <summary>
        /// Marks the result finished, stores the match length in server ticks and broadcasts the
        /// whole state as JSON.
        /// </summary>
        private void SendMatchFinished()
        {
            if (_state.Result == null)
            {
                _state.Result = new MatchResult();
            }
            _state.Result.MatchFinishResult = MatchFinishResult.Finished;
            _state.Result.MatchLength = _serverStateTick;
            _eventsSender.AddToSendQueue((byte) EventCode.MatchResult,
                JsonConvert.SerializeObject(_state));
        }

        /// <summary>
        /// Records an approved spawn: attaches the dino's config data to its hangar slot, marks the
        /// slot spawned, raises the team's alive count and informs statistics. Errors are logged
        /// and swallowed, so a failure leaves the steps before it applied.
        /// </summary>
        private void OnPlayerSpawned(SpawnResponse spawnResponse)
        {
            try
            {
                var playerSpawn = _matchParameters.Players.Find(pl => pl.Id == spawnResponse.PlayerId);
                var dinoConfig = _config[playerSpawn.Config[spawnResponse.State.HangarId].DataId] as DinoConfigData;
                playerSpawn.Config[spawnResponse.State.HangarId].Data = dinoConfig;
                _playerSpawnedDinos[spawnResponse.PlayerId].Add(spawnResponse.State.HangarId);
                _aliveDinosCount[playerSpawn.Team]++;
                _log.InfoFormat("Stats PlayerSpawn: {0} {1} {2}", spawnResponse.PlayerId, spawnResponse.State.HangarId, spawnResponse.State.InstanceId);
                _statistics.OnPlayerSpawned(spawnResponse.PlayerId, spawnResponse.State.HangarId, spawnResponse.State.InstanceId);
            }
            catch (Exception e)
            {
                _log.ErrorFormat("Failed spawn: {0}", e.ToString());
            }
        }

        /// <summary>
        /// Cycles through the team's initial spawn points; beaconId is not used here. Example: 3
        /// points for team 2 with its counter at 4 picks point 1 (4 mod 3) and moves the counter to
        /// 5.
        /// </summary>
        protected virtual void GetSpawnPos(byte beaconId, byte teamId, out Vector3Shared position, out QuaternionShared rotation)
        {
            var initialSpawns = _presetConfig.InitialSpawnPoints.FindAll(spawn => spawn.TeamId == teamId);
            var spawnConfig = initialSpawns[_spawnPointsUsed[teamId-1]++ % initialSpawns.Count];
            position = spawnConfig.Position;
            rotation = spawnConfig.Rotation;
        }

        
        /// <summary>
        /// Creates a fresh dino with a new instance id, full health, a spawn point and full ammo
        /// for each weapon. Shield and armor abilities get their own instance ids and HP records
        /// linked to the dino, then the dino gets its HP record, an InstancesMap entry and its
        /// damage and heal ceilings. A missing weapon ends the spawn with null before any HP record
        /// is added, with the dino's instance id already used.
        /// </summary>
        private PlayerState SpawnOnPoint(byte playerId, byte hangarId, byte beaconId)
        {
            var player = _matchParameters.Players.Find(pl => pl.Id == playerId);
            var dino = player.Config[hangarId];
            var dinoConfig = _config[dino.DataId] as DinoConfigData;
            
            Vector3Shared position;
            QuaternionShared rotation;
            
            GetSpawnPos(beaconId, player.Team, out position, out rotation);
            
            // Create player state
            var newState = new PlayerState
            {
                Position = position,
                RotationY = rotation.QuatToEulerY(),
                Velocity = new Vector3Shared(),
                HangarId = hangarId,
                Hp = dinoConfig.Health,
                TeamId = player.Team,
                PlayerId = playerId,
                InstanceId = _instanceGen++,
                WeaponStates = new List<WeaponState>()
            };
            
            player.Config[hangarId].Weapons.ForEach(wep =>
            {
                if (wep != null)
                {
                    var data = _config[wep.DataId] as WeaponConfigData;
                    newState.WeaponStates.Add(new WeaponState() {AmmoLeft = data.AmmoCount, RechargeState = 0});
                }
                else
                {
                    newState.WeaponStates.Add(null);
                }
            });
            if (newState.WeaponStates.Contains(null))
            {
                _log.ErrorFormat("No weapon on dino");
                return null;
            }

            // Instance ids follow creation order. Example: with _instanceGen at 7 and one shield
            // ability, the dino gets 7 and the shield 8.
            dinoConfig.AbilitiesData.ForEach(ab =>
            {
                var state = AbilityCreator.CreateStateById(ab.AbilityType);
                state.Init(ab);
                switch (ab.AbilityType)
                {
                    case AbilityState.AbilitiesMask.Shield:
                        var ss = (ShieldState)state;
                        ss.InstanceId = _instanceGen++;
                        var shieldClientInfo = new HPRecord()
                        {
                            HP = (int)((ShieldAbilityConfigData)ab).ShieldMaxHp,
                            HPMax = (int)((ShieldAbilityConfigData)ab).ShieldMaxHp,
                            IsPlayerNotShield = false,
                            InstanceId = ss.InstanceId,
                            PlayerInstanceId = newState.InstanceId,
                            PlayerId = playerId
                        };
                        _instancesHealth.Add(shieldClientInfo);
                        _log.InfoFormat("Spawned Shield Instance: Instance {0} PlayerInstance {1}", shieldClientInfo.InstanceId,
                            shieldClientInfo.PlayerInstanceId);
                        break;
                    case AbilityState.AbilitiesMask.Armor:
                        var armorState = (ArmorState)state;
                        armorState.InstanceId = _instanceGen++;
                        var armorRec = new HPRecord()
                        {
                            HP = (int)((ArmorAbilityConfigData)ab).ShieldMaxHp,
                            HPMax = (int)((ArmorAbilityConfigData)ab).ShieldMaxHp,
                            IsPlayerNotShield = false,
                            InstanceId = armorState.InstanceId,
                            PlayerInstanceId = newState.InstanceId,
                            PlayerId = playerId
                        };
                        _instancesHealth.Add(armorRec);
                        _log.InfoFormat("Spawned Armor Instance: Instance {0} PlayerInstance {1}", armorRec.InstanceId,
                            armorRec.PlayerInstanceId);
                        break;
                }
                newState.AbilityStates.Add(state);
            });
            
            _instancesHealth.Add(new HPRecord()
            {
                HP = (int)(dinoConfig.Health),
                HPMax = (int)(dinoConfig.Health),
                IsPlayerNotShield = true,
                InstanceId = newState.InstanceId,
                PlayerId = playerId
            });
            
            _matchParameters.InstancesMap.Add(newState.InstanceId, new SerializableKeyValuePair<byte, byte>(playerId, hangarId));
            _maxDamagePerSec.Add(newState.InstanceId, CalculateMaxDamagePerSec(player.Config[hangarId], dinoConfig));
            _maxHealPerSec.Add(newState.InstanceId, GetMaxHealPerSec(player.Config[hangarId], dinoConfig));
            
            _log.InfoFormat("Spawned Instance: Instance {0} Player {1} Hangar {2}", newState.InstanceId, playerId, hangarId);
            return newState;
        }

        /// <summary>
        /// Uses only the first regen ability, truncated to an int, or 0 without one; the dino
        /// instance is not consulted.
        /// </summary>
        private int GetMaxHealPerSec(DinoInstance dinoInstance, DinoConfigData dinoConfig)
        {
            var regenData = dinoConfig.AbilitiesData.Find(ab => ab is RegenAbilityConfigData) as RegenAbilityConfigData;
            if (regenData == null)
            {
                return 0;
            }

            return (int) regenData.HealthPerSec;
        }

        // in dps
        private int CalculateMaxDamagePerSec(DinoInstance dinoInstance, DinoConfigData dinoConfig)
        {
            // Bite damage counts double when BiteTimeout is under 1; each weapon adds damage times
            // pellets times the lower of its magazine (plus AmmoCount / ReloadTime when reload is
            // continuous) and its FireRate. Example: bite 20 with timeout 0.5 gives 40; a weapon
            // of 10 damage, 3 pellets, 6 rounds without continuous reload and fire rate 4 adds 30
            // × 4 = 120, total 160.
            var dps = 0;
            dps = (int) dinoConfig.BiteDamage;
            if (dinoConfig.BiteTimeout < 1)
            {
                dps *= 2;
            }

            foreach (var weaponInstance in dinoInstance.Weapons)
            {
                var wpnData = _config[weaponInstance.DataId] as WeaponConfigData;
                var damageInBullet = wpnData.Damage * wpnData.ShotPelletsCount;
                var burstSpeed = Math.Min(wpnData.AmmoCount + (wpnData.ContinuousReload ? wpnData.AmmoCount / (wpnData.ReloadTime) : 0), wpnData.FireRate);
                dps += (int)(damageInBullet * burstSpeed);
            }

            return dps;
        }

        /// <summary>
        /// Decides one spawn request. A player who still has a live dino gets that dino's newest
        /// state back with RetrySpawn set, and nothing new spawns. Otherwise the request is
        /// approved when the player is enabled, the hangar slot is unused and fewer dinos have
        /// spawned than PilotsCount; approval creates the dino and files its state. Any exception
        /// yields a rejection.
        /// </summary>
        protected virtual SpawnResponse GetSpawnResponse(SpawnRequest request)
        {
            try
            {
                if (!_playerSpawnedDinos.ContainsKey(request.PlayerId))
                {
                    _playerSpawnedDinos.Add(request.PlayerId, new List<byte>());
                }

                var aliveSpawn = _instancesHealth.Find(inst => inst.IsPlayerNotShield && inst.PlayerId == request.PlayerId);
                var player = _matchParameters.Players.Find(pl => pl.Id == request.PlayerId);

                if (aliveSpawn != null)
                {
                    _log.InfoFormat("SpawnResponse - sent alive instance");
                    var state = _stateSamplers[aliveSpawn.PlayerId].GetSample(_stateSamplers[aliveSpawn.PlayerId].GetMaxTick()).Data;
                    var aliveResponse = new SpawnResponse()
                    {
                        PlayerId = request.PlayerId,
                        Approved = !player.IsDisabled,
                        State = state,
                        InstanceId = aliveSpawn.InstanceId,
                        RetrySpawn = true,
                    };
                    return aliveResponse;
                }
                
                
                // Example: PilotsCount 3 and spawned slots 0 and 2: slot 1 is approved, slot 0
                // refused, and after slot 1 every further request is refused.
                var response = new SpawnResponse()
                {
                    PlayerId = request.PlayerId,
                    Approved = !player.IsDisabled && !_playerSpawnedDinos[request.PlayerId].Contains(request.HangarId) && player.PilotsCount > _playerSpawnedDinos[request.PlayerId].Count
                };
                if (response.Approved)
                {
                    var spawnState = SpawnOnPoint(request.PlayerId, request.HangarId, request.BeaconId);
                    if (spawnState != null)
                    {
                        if (!_stateSamplers.ContainsKey(request.PlayerId))
                        {
                            var sampler = new Sampler<PlayerState>();
                            _stateSamplers.Add(request.PlayerId, sampler);
                            sampler.Init(40, request.PlayerId);
                        }
                        // Placing the spawn state one tick past both the newest stored sample and
                        // the server tick makes it the newest sample for this player.
                        var stateMax = _stateSamplers[request.PlayerId].GetMaxTick();
                        _stateSamplers[request.PlayerId].CreateSample(
                            (stateMax > _serverStateTick ?
                                stateMax : _serverStateTick) + 1).Data = spawnState;
                        response.State = spawnState;
                        response.InstanceId = spawnState.InstanceId;
                    }
                    else
                    {
                        response.Approved = false;
                    }
                }
                _log.InfoFormat("SpawnResponse:IsAlive:{0} SpawnedThatBefore:{0} HasNoPilots:{1} IsApproved:{2}", _playerSpawnedDinos[request.PlayerId].Contains(request.HangarId), player.PilotsCount <= _playerSpawnedDinos[request.PlayerId].Count, response.Approved);
                return response;
            }
            catch (Exception e)
            {
                _log.Exception(e);
                return new SpawnResponse(){Approved = false, PlayerId = request.PlayerId};
            }
        }
        /// <summary>
        /// Builds and queues one sync packet per active actor every three simulation steps. Damage
        /// is applied only once it is more than 10 server ticks old. Each packet covers ticks from
        /// the later of 10 ticks ago and the last tick the actor acknowledged up to now, with the
        /// other players' inputs and states, spawn answers and match data, written as a difference
        /// from the acknowledged packet when delta compression is on.
        /// </summary>
        private void GenerateOutput()
        {
            // Example: server tick 40 gives 30, damage tick 10; if _lastDamageTick is 8,
            // RecalculateDamage gets 30 - 24 = 6 ticks and _lastDamageTick becomes 10.
            var oldestNoDamaged = _serverStateTick > 10 ? _serverStateTick - 10 : 0 ;
            
            if (oldestNoDamaged / _damageSyncRate > _lastDamageTick)
            {
                RecalculateDamage((byte)(oldestNoDamaged - (_lastDamageTick * _damageSyncRate)));
                _lastDamageTick = oldestNoDamaged / _damageSyncRate;
            }

            // Ids run 1 to 255 and wrap past 0.
            _packetIdGen++;
            if (_packetIdGen == 0)
            {
                _packetIdGen++;
            }
            
            lock (_dataLocker)
            {
                var respawned = new List<int>();
                // One DTO serves all actors; its snapshot list and instances map are rebuilt for
                // each.
                var positionalInputAbilityData = new FromServerDTO();
                foreach (var actorNr in _actorsProvider.ActiveActorsNr)
                {
                    positionalInputAbilityData.MatchSnapshots = new List<MatchDataDTO>();
                    positionalInputAbilityData.ServerStateTick = _serverStateTick;
                    if (_playersReceivedTicks.ContainsKey(actorNr))
                    {
                        positionalInputAbilityData.LastLocalTicksFromMatchStarted = _playersReceivedTicks[actorNr];
                    }
                    
                    double freq = 1;
                    if (Stopwatch.IsHighResolution)
                    {
                        freq = 10000000.0;
                        freq /= Stopwatch.Frequency;
                    }
                    positionalInputAbilityData.TicksFromMatchStarted = (long)(((double)_timer.ElapsedTicks) * freq);
                    

                    // Example: server tick 50 and an acknowledged packet that covered up to 45
                    // give ticks 45 to 50, each sent as its distance back from now, 5 down to 0.
                    var minTick = _serverStateTick > 10 ? _serverStateTick - 10 : 0;

                    if (_lastPacketAcked[actorNr].HasValue)
                    {
                        var ackPacket = _packetDataSendToPlayers.GetSample(_lastPacketAcked[actorNr].Value);
                        if (ackPacket != null)
                        {
                            minTick = Math.Max(minTick, ackPacket.Data.MaxTick);
                        }
                    }
                    
                    var maxTickPacket = _serverStateTick;
                    var statesIncluded = new List<byte>();
                    var playersIncluded = new List<byte>();

                    for (UInt32 tickToSend = minTick; tickToSend <= maxTickPacket; tickToSend++)
                    {
                        var packetToAdd = new MatchDataDTO();
                        packetToAdd.Tick = (byte) (_serverStateTick - tickToSend);
                        packetToAdd.SnapShots = new List<PlayerSnapshot>();
                        foreach (var pairData in _matchParameters.Players)
                        {
                            var playerToSendId = pairData.Id;
                            // Skips the actor's own player and bots it hosts.
                            if (actorNr != playerToSendId && _state.BotsHosts.Find(el => el.Key == actorNr && el.Value == playerToSendId) == null)
                            {
                                if (!playersIncluded.Contains(playerToSendId))
                                {
                                    playersIncluded.Add(playerToSendId);
                                }

                                if (_inputSamplers.ContainsKey(playerToSendId))
                                {
                                    var inputSample = _inputSamplers[playerToSendId].GetSample(tickToSend);
                                    if (inputSample != null)
                                    {
                                        var playerState = new PlayerSnapshot();
                                        packetToAdd.SnapShots.Add(playerState);
                                        playerState.InputSample = inputSample.Data;
                                        // A player's state goes out at most once per packet, on
                                        // the earliest tick in the window that has one, while
                                        // inputs go out for every tick.
                                        if (!statesIncluded.Contains(playerToSendId) &&
                                            _stateSamplers.ContainsKey(playerToSendId))
                                        {
                                            var state = _stateSamplers[playerToSendId].GetSample(tickToSend);
                                            if (state != null)
                                            {
                                                playerState.State = state.Data;
                                                statesIncluded.Add(playerToSendId);
                                            }
                                        }

                                        playerState.InstanceId = playerState.InputSample.InstanceId;
                                    }
                                }
                            }
                        }

                        var responses = _spawnResponses.GetSample(tickToSend);
                        // Match data (spawn answers, kill and HP records, and the full state on
                        // every fifth packet id) rides on the last tick and on any tick with spawn
                        // answers.
                        if (tickToSend == maxTickPacket || (responses != null && responses.Data.Count > 0))
                        {
                            if (responses != null)
                            {
                                packetToAdd.Response.AddRange(responses.Data);
                            }
                            packetToAdd.MatchState = _packetIdGen % _packetsPerOneState == 0 ? _state : null;
                            packetToAdd.KillRecords.AddRange(_deadRecords);
                            packetToAdd.HpRecords.AddRange(_instancesHealth);
                            packetToAdd.HasMatchData = true;
                        }

                        // Ticks with nothing to send are left out, but the last tick is always
                        // included.
                        if (packetToAdd.SnapShots.Count > 0 || tickToSend == maxTickPacket || packetToAdd.Response.Count > 0)
                        {
                            positionalInputAbilityData.MatchSnapshots.Add(packetToAdd);
                        }
                    }

                    if (_lastPacketReceived.ContainsKey(actorNr))
                        positionalInputAbilityData.LastPacketIdReceived =
                            _lastPacketReceived[actorNr].HasValue ? _lastPacketReceived[actorNr].Value : (byte)0;
                    else
                        positionalInputAbilityData.LastPacketIdReceived = 0;
                    positionalInputAbilityData.InstancesMap.Clear();
                    foreach (var pair in _matchParameters.InstancesMap)
                    {
                        positionalInputAbilityData.InstancesMap.Add(pair.Key, new SerializableKeyValuePair<byte, byte>(pair.Value.Key, pair.Value.Value));
                    }
                    
                    positionalInputAbilityData.PacketId = _packetIdGen;
                    var lastAck = _lastPacketAcked[actorNr];
                    // The base is the copy stored for the acknowledged packet id; without one,
                    // null is passed.
                    var copyFor = lastAck.HasValue && _settings.UseDeltaCompression
                        ? _packetsForDeltaCompression[actorNr].GetSample(lastAck.Value)?.Data
                        : null;
                    var packer = new StrictBitsPacker();
                    positionalInputAbilityData.SerDiff(packer, copyFor, respawned);
                    var setting = new JsonSerializerSettings();
                    setting.Formatting = Formatting.Indented;
                    setting.TypeNameHandling = TypeNameHandling.Auto;
                    if (_settings.UseDeltaCompression)
                    {
                        // The sample for this packet id stores a copy of what was sent, the base
                        // for a later diff once the actor acknowledges this id.
                        var deltaSample = _packetsForDeltaCompression[actorNr].CreateSample(_packetIdGen);
                        if (deltaSample.Data == null)
                        {
                            deltaSample.Data = new FromServerDTO();
                        }

                        try
                        {

                            positionalInputAbilityData.CopyTo(_matchParameters, deltaSample.Data);
                        }
                        catch (Exception e)
                        {
                            // On a copy failure the parameters and packet are logged before
                            // rethrowing.
                            _matchParameters.PreSer();
                            _log.InfoFormat(JsonConvert.SerializeObject(_matchParameters, setting));
                            _log.InfoFormat(JsonConvert.SerializeObject(positionalInputAbilityData, setting));
                            _log.Exception(e);
                            throw;
                        }
                    }

                    var data = packer.Flush();
                    _eventsSender.AddToSendQueue((byte) EventCode.MatchSync, data, actorNr, false);
                }
            }
            // Recorded after all actors, so an acknowledgement of this id lets a later window
            // start at this tick.
            _packetDataSendToPlayers.CreateSample(_packetIdGen).Data.MaxTick = _serverStateTick;
        }

        private bool CompareData(byte[] data1, byte[] data2)
        {
            if (data1.Length != data2.Length)
            {
                return false;
            }

            for (int i = 0; i < data1.Length; i++)
            {
                if (data1[i] != data2[i])
                {
                    return false;
                }
            }
            
            return true;
        }

        /// <summary>
        /// Hands a leaving Network player to bot control: its type becomes NetworkReplacedByBot, it
        /// is hosted by the first remaining Network player, and bots it hosted move to that player
        /// too. With no Network player left the host is 0, which RearrangeBots or the next first
        /// packet reassigns. Unknown ids and players that are not Network are left as they are.
        /// </summary>
        private void ReplaceWithBot(int actorNr)
        {
            var player = _matchParameters.Players.Find(pl => pl.Id == actorNr);
            if (player == null)
            {
                return;
            }

            if (player.PlayerType != PlayerType.Network)
            {
                return;
            }
            lock (_dataLocker)
            {
                player.PlayerType = PlayerType.NetworkReplacedByBot;
                // The leaving player's type changes before this search, so it cannot be picked as
                // its own host.
                byte humanPlayerId = _matchParameters.Players.Find(pl => pl.PlayerType == PlayerType.Network)?.Id ?? 0;
                if (_state.BotsHosts.Find(pair => pair.Value == actorNr) == null)
                {
                    _state.BotsHosts.Add(new SerializableKeyValuePair<byte, byte>(humanPlayerId, (byte)actorNr));
                }

                foreach (var host in _state.BotsHosts)
                {
                    if (host.Key == actorNr)
                    {
                        host.Key = humanPlayerId;
                    }
                }
            }
        }
        
        /// <summary>
        /// Removing the tick entry stops GameTick from kicking the actor again and makes its next
        /// packet count as a first packet, which triggers a resync. When nobody is left the clock
        /// stops, freezing the server tick until ActorJoined starts it again.
        /// </summary>
        public void ActorLeft(byte actorNr)
        {
            lock (_dataLocker)
            {
                _lastTickReceivedData.Remove(actorNr);
                ReplaceWithBot(actorNr);
            }

            if (_actorsProvider.ActiveActorsNr.Count == 0)
            {
                _log.ErrorFormat("Server turned to sleep");
                _timer.Stop();
            }

        }
    }
}
