/*
 * Connects the match's gameplay state to an INetworkProvider: Begin subscribes to provider events,
 * SendData packs locally sampled ticks into an outgoing packet, and ReceiveData decodes server
 * packets into the shared GameState samplers. Each outgoing tick payload is serialized once and
 * cached by tick in _sendSampler, and packetContainment records the tick range each packet id
 * carried, so the next send resumes after the range the server last acknowledged. Incoming packets
 * are decoded as diffs against earlier packets kept in _diffData, and the newest one updates
 * smoothed ping, clock offset and simulation shift estimates. GameState samplers and the outgoing
 * accumulators are touched inside GameState's locks.
 */
using System;
using System.Collections.Generic;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Meta.Ui.PostGameScreen;
using FullMetalMonsters.Meta.Shared;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;
using Utils = FullMetalMonsters.Core.Network.Utils;

namespace FullMetalMonsters.Core.Network
{
    public class GameplayNetwork : Service, IGameNetworkProvider
    {
        #region Fields

        /// <summary>
        /// Serialized per-tick player payloads keyed by tick; GenerateSendSamples fills a tick only
        /// if it is missing, so a tick resent across several packets is serialized once.
        /// </summary>
        private Sampler<PrecachedSample> _sendSampler = new Sampler<PrecachedSample>();
        /// <summary>
        /// Keyed by outgoing packet id, holding the min and max tick that packet carried; SendData
        /// looks up the last acknowledged id here to choose its first tick.
        /// </summary>
        private Sampler<PacketContainment> packetContainment = new Sampler<PacketContainment>();
        /// <summary>
        /// Decoded server packets keyed by packet id, passed to DeserDiff so later packets can be
        /// decoded against them; cleared on connection loss and on reconnect.
        /// </summary>
        private CircularSampler<FromServerDTO> _diffData = new CircularSampler<FromServerDTO>();
        public List<DamageRecord> _rawDamage = new List<DamageRecord>();


        /// <summary>
        /// Window of 90 entries for the ping, packets-per-poll and loss lists; once a list exceeds
        /// it, the oldest entry is removed.
        /// </summary>
        private int _statsSamplesCount = 3 * 30;

        private MatchParameters _matchParameters;
        private INetworkProvider _networkService;

        [Inject] private InputSamplerConfig _samplersConfig;
        private List<int> _packetsPerTickSamples = new List<int>();
        private List<long> _pingSamples = new List<long>();
        private List<int> _packetsLossAndUnordered = new List<int>();

        private uint LastTickSendToServer = 0;
        private uint LastTickReceivedFromServer = 0;
        private List<SpawnRequest> _requests = new List<SpawnRequest>();

        /// <summary>
        /// Byte counter that wraps from 255 to 0; SendData skips the 0 value when assigning packet
        /// ids.
        /// </summary>
        private byte _idGen;
        /// <summary>
        /// Null until a packet is accepted or after a reconnect; SendData reports it to the server
        /// as LastPacketIdReceived, sending 0 while null.
        /// </summary>
        private byte? _newestPacketReceivedId;
        private uint _currentPacketSendId = 0;

        /// <summary>
        /// Set from every packet that reaches UpdateSyncronization and reset to 0, an id SendData
        /// never assigns, on connection loss or reconnect.
        /// </summary>
        private uint _lastAckedPacketId = 0;
        private long _ping = 0;
        /// <summary>
        /// Offset added to the provider's LocalTicks to estimate the server's ticks since match
        /// start, as in ServerSyncTicks.
        /// </summary>
        private long _syncTicksDelta = 0;
        private long _lastStateOnServer = 0;

        public int StalePacketsReceived = 0;

        private IBitPacker _writer = new StrictBitsPacker();
        private IBitPacker _reader = new StrictBitsPacker();

        public event Action OnMatchStarted;
        public event Action<MatchState> OnMatchFinished;
        public event Action<PlayerState, uint> OnReconnectDataReceived;
        public float LastReceivedServerTick;

        /// <summary>
        /// Caps the reported ping at 10,000,000 while the internal estimate stays unbounded.
        /// </summary>
        public long Ping => Math.Min(_ping, 10000000L);

        public long ServerSyncTicks => _networkService.LocalTicks + _syncTicksDelta;
        private uint _lastSendTick;
        private uint _lastReceivedTick;

        private long _simShift = 0;
        public long SimShift => _simShift;

        public long SyncTicksDelta => _syncTicksDelta;

        private ConfigService _config;
        private ulong _lastReceiveTick = 0;

        private byte _destroySelfInstanceId;
        private GameState _state;
        private string _debugFolderPath;

        [Inject] private GameplayService _gameplayService;
        [Inject] private MMService _mmService;
        public float AvgStatesReceived { get; private set; }
        public float AckToSendDiff { get; private set; }

        #endregion

        #region Service Functions

        /// <summary>
        /// Calls Begin itself, so the provider event handlers are attached as soon as the instance
        /// is built.
        /// </summary>
        [Inject]
        public GameplayNetwork(INetworkProvider networkService, MatchParameters matchParameters, ConfigService config, GameState state)
        {
            _config = config;
            _networkService = networkService;
            _matchParameters = matchParameters;
            _sendSampler.Init(20);
            packetContainment.Init(20);
            _diffData.Init(10);
            _state = state;
            Begin();
        }

        /// <summary>
        /// Ends gameplay and asks matchmaking to reconnect, and drops diff history because later
        /// packets cannot be decoded against it.
        /// </summary>
        private void ConnectionLost()
        {
            _gameplayService.End();
            _mmService.ReconnectIngame();
            _diffData.Clear();
            _lastAckedPacketId = 0;
        }

        /// <summary>
        /// Attaches the same three handlers that End removes.
        /// </summary>
        public override void Begin()
        {
            base.Begin();
            _networkService.OnConnectionLost += ConnectionLost;
            _networkService.OnDataReceived += OnDataReceived;
            _networkService.OnReconnectDataReceived += ReconnectReceived;
        }

        public override void End()
        {
            base.End();
            _networkService.OnConnectionLost -= ConnectionLost;
            _networkService.OnDataReceived -= OnDataReceived;
            _networkService.OnReconnectDataReceived -= ReconnectReceived;
        }

        public void AppendToMatchResult(MatchResultSave result)
        {
            result.IsLocal = false;
            // A match counts as online only when a non-empty match id is present.
            result.IsOnline = !string.IsNullOrEmpty(_matchParameters.MatchId);
        }

        #endregion

        #region Server communication

        /// <summary>
        /// Decodes a full snapshot rather than a diff, so diff history and acknowledgement are
        /// reset first; clearing the newest packet id lets the next received packet be accepted as
        /// newest.
        /// </summary>
        private void ReconnectReceived(byte[] data)
        {
            _diffData.Clear();
            _lastAckedPacketId = 0;
            FromServerDTO dto = new FromServerDTO();
            _reader.LoadData(data);
            dto.Deser(_matchParameters, _reader);
            // Set directly instead of smoothed; for example, server ticks 5,000,000 against
            // LocalTicks 4,200,000 gives a delta of 800,000.
            _syncTicksDelta = dto.TicksFromMatchStarted - _networkService.LocalTicks;
            // The local player's state is taken from the first snapshot of the first match
            // snapshot, or null when that list is empty.
            PlayerState localPlayerState = dto.MatchSnapshots[0].SnapShots.Count > 0
                ? dto.MatchSnapshots[0].SnapShots[0].State
                : null;
            _newestPacketReceivedId = null;
            OnReconnectDataReceived?.Invoke(localPlayerState, dto.ServerStateTick);
        }

        /// <summary>
        /// MatchData only starts gameplay if it is not running; packet contents are pulled
        /// separately through ReceiveData.
        /// </summary>
        private void OnDataReceived(NetworkEvent nEvent, object data)
        {
            if (nEvent == NetworkEvent.MatchStarted)
            {
                OnMatchStarted?.Invoke();
                return;
            }

            if (nEvent == NetworkEvent.MatchFinished)
            {
                OnMatchFinished?.Invoke(JsonConvert.DeserializeObject<MatchState>(data.ToString()));
                return;
            }

            if (nEvent == NetworkEvent.MatchPlayersChanged)
            {
                // TypeNameHandling.Auto with the custom binder lets polymorphic player data be
                // restored from type names in the JSON.
                List<MatchPlayer> newParams = JsonConvert.DeserializeObject<List<MatchPlayer>>((string) data,
                    new JsonSerializerSettings() {TypeNameHandling = TypeNameHandling.Auto, Binder = new ConfigSource.NoAssemblyBinder()});
                foreach (var pl in newParams)
                {
                    // Any existing entry with the same Id is replaced, so a player already in the
                    // list is updated and a new one is appended.
                    _matchParameters.Players.RemoveAll((player) => { return player.Id == pl.Id; });
                    _matchParameters.Players.Add(pl);
                    PlayerProfileUtils.SetConfigs(pl.Config, _config);
                }

                Debug.Log("New match params received");

                return;
            }

            if (nEvent == NetworkEvent.MatchData)
            {
                if (!_gameplayService.IsRunning)
                {
                    _gameplayService.Begin();
                }
            }
        }

        /// <summary>
        /// Requests wait in _requests until GenerateSendSamples serializes the next maxTick
        /// payload, which then clears the list.
        /// </summary>
        public void AddSpawnRequest(byte playerId, byte hangarId, byte beaconId)
        {
            Debug.Log("SpawnRequestAdded:" + playerId);
            _requests.Add(new SpawnRequest {HangarId = hangarId, PlayerId = playerId, BeaconId = beaconId});
        }

        /// <summary>
        /// The stored id is written into each later ToServerDTO.
        /// </summary>
        public void DestroySelf(byte instanceId)
        {
            _destroySelfInstanceId = instanceId;
        }

        /// <summary>
        /// For each tick in the range not yet cached, gathers snapshots of the listed players and
        /// the local player whose input sampler has that tick, serializes them, and stores bytes
        /// plus exact bit length in _sendSampler.
        /// </summary>
        private void GenerateSendSamples(List<byte> idsToSend, byte myId, uint minTick, uint maxTick)
        {
            var players = _matchParameters.Players.FindAll((pl) => { return idsToSend.Contains(pl.Id) || pl.Id == myId; });
            for (uint i = minTick; i <= maxTick; i++)
            {
                if (_sendSampler.GetSample(i) == null)
                {
                    List<PlayerSnapshot> snapshots = new List<PlayerSnapshot>();

                    foreach (var player in players)
                    {
                        var samp = _state.Samplers.Find(s => s.Id == player.Id);
                        // Only the newest tick carries the player's full state; earlier ticks send
                        // input alone.
                        var st = i == maxTick ? _state.PlayerStates.Find(pl => pl.PlayerId == player.Id) : null;
                        if (samp?.GetSample(i) != null)
                        {
                            snapshots.Add(new PlayerSnapshot()
                            {
                                InputSample = samp.GetSample(i).Data,
                                State = st,
                                InstanceId = samp.GetSample(i).Data.InstanceId
                            });
                        }
                    }

                    PlayersDataDTO dto = new PlayersDataDTO() {SnapShots = snapshots};

                    StrictBitsPacker packer = new StrictBitsPacker();

                    // Damage, status effects and spawn requests are read and cleared inside one
                    // lock, so each entry is serialized into exactly one tick payload.
                    lock (_state.IntermediatesToServerLock)
                    {
                        if (i == maxTick)
                        {
                            dto.Damage = _state.AccumulatedDamageLocal;
                            dto.SpawnRequests = _requests;
                            dto.StatusEffects = _state.AccumulatedStatusEffectsLocal;
                        }

                        // Serialization happens before the clear below, so the cleared lists have
                        // already been written into the packer.
                        dto.Ser(packer, false);
                        if (i == maxTick)
                        {
                            _state.AccumulatedDamageLocal.Clear();
                            _state.AccumulatedStatusEffectsLocal.Clear();
                            _requests.Clear();
                        }
                    }

                    var sample = _sendSampler.CreateSample(i).Data;
                    // Whole bytes times eight plus the bit offset in the current byte; 12 bytes
                    // and 3 bits gives 99 bits, which SendData copies without padding.
                    sample.bitsCount = packer.GetPos() * 8L + packer.GetBytePos();
                    sample.Data = packer.Flush();
                }
            }
        }

        /// <summary>
        /// Writes the header DTO, then a flag, a 4-bit count and, for each cached tick in range,
        /// its payload bits followed by an 8-bit offset from LocalPlayerTick.
        /// </summary>
        public void SendData(List<byte> idsToSend, byte myId)
        {
            ToServerDTO dto = new ToServerDTO();
            // When _idGen yields 0, the next value is taken instead, so packet ids run from 1 to
            // 255.
            byte sendIdFull = _idGen++;
            if (sendIdFull == 0) sendIdFull = _idGen++;
            // Distance from the last acknowledged id with wraparound; sending 3 after ack 250
            // gives 3 + 255 - 250 = 8.
            uint diff = (uint)(sendIdFull > _lastAckedPacketId
                ? sendIdFull - _lastAckedPacketId
                : sendIdFull + 255 - _lastAckedPacketId);
            // Exponential average with weight 0.1, seeded with the raw value while the average is
            // still below 0.01.
            AckToSendDiff = AckToSendDiff < 0.01f ? diff : diff * 0.1f + AckToSendDiff * 0.9f;
            _writer.Clear();
            uint minTick;
            var containment = packetContainment.GetSample(_lastAckedPacketId);
            // Starts right after the highest tick of the last acknowledged packet, or at tick 1
            // when no range is recorded for it.
            minTick = (uint)(containment != null ? containment.Data.MaxTick + 1 : 1);
            lock (_state.SamplersLock)
            {
                // Clamps the range to the last six ticks; with LocalPlayerTick 100 and an acked
                // maximum of 50, minTick becomes 94, and the guard keeps the uint subtraction from
                // underflowing.
                if (_state.LocalPlayerTick > 6)
                {
                    minTick = Math.Max(minTick,
                        _state.LocalPlayerTick - 6); //we can missed on server already, so not care about them
                }
                uint maxTick = _state.LocalPlayerTick;
                GenerateSendSamples(idsToSend, myId, minTick, maxTick);
                dto.DestroySelfInstanceId = _destroySelfInstanceId;
                dto.LastPacketIdReceived = _newestPacketReceivedId ?? 0;
                dto.LocalRenderedTick = _state.SimulationTick;
                // Stored in a byte, so a gap above 255 ticks is truncated.
                dto.LocalTimeDiff = (byte)(_state.LocalPlayerTick - _state.SimulationTick);
                dto.PlayersData.Clear();
                dto.PacketId = sendIdFull;
                dto.LocalTicksFromMatchStarted = _networkService.LocalTicks;
                dto.Ser(_writer, true);
                List<Sample<PrecachedSample>> toSend = new List<Sample<PrecachedSample>>();
                for (uint i = minTick; i <= maxTick; i++)
                {
                    var samp = _sendSampler.GetSample(i);
                    if (samp != null)
                    {
                        toSend.Add(samp);
                    }
                }

                // The range is recorded even when no cached ticks are found, so acknowledging this
                // id still advances the next send's start.
                var cont = packetContainment.CreateSample(sendIdFull).Data;
                cont.MaxTick = maxTick;
                cont.MinTick = minTick;
                _writer.WriteBool(toSend.Count > 0);
                if (toSend.Count > 0)
                {
                    // The clamp above limits the range to at most seven ticks, which fits the
                    // 4-bit count.
                    _writer.WriteByte((byte)toSend.Count, 4);
                    for (int i = 0; i < toSend.Count; i++)
                    {
                        _writer.Write(toSend[i].Data.Data, (int)toSend[i].Data.bitsCount);
                        _writer.WriteByte((byte)(_state.LocalPlayerTick-toSend[i].SimulationTick), 8);
                    }
                }
            }

            _networkService.SendData(_writer.Flush(), NetworkEvent.MatchData, false);
        }

        /// <summary>
        /// Maps each snapshot's instance id to its player id through InstancesMap, skipping unknown
        /// instances, and creates input and state samplers on first use; a value already stored for
        /// a tick is kept.
        /// </summary>
        private void AddSnapshotsToSamplers(List<PlayerSnapshot> snapshot, uint tick)
        {
            snapshot.ForEach((sn) =>
            {
                if (!_matchParameters.InstancesMap.ContainsKey(sn.InstanceId))
                {
                    Debug.Log("NoInstance in map:" + sn.InstanceId);
                    return;
                }

                Configs.SerializableKeyValuePair<byte, byte> plIdHgId = _matchParameters.InstancesMap[sn.InstanceId];
                if (sn.InputSample != null)
                {
                    var samp = _state.Samplers.Find((sampler => sampler.Id == plIdHgId.Key));
                    if (samp == null)
                    {
                        samp = new InputSampler();
                        samp.Init(30, plIdHgId.Key);
                        _state.Samplers.Add(samp);
                    }

                    if (samp.GetSample(tick) == null)
                    {
                        var s = samp.CreateSample(tick);
                        s.Data = sn.InputSample;
                    }
                }

                if (sn.State != null)
                {
                    var stateSampler = _state.StateSamplers.Find((sampler => sampler.Id == plIdHgId.Key));
                    if (stateSampler == null)
                    {
                        stateSampler = new PlayerStateSampler();
                        stateSampler.Init(30, plIdHgId.Key);
                        _state.StateSamplers.Add(stateSampler);
                    }

                    if (stateSampler.GetSample(tick) == null)
                    {
                        var s = stateSampler.CreateSample(tick);
                        s.Data = sn.State;
                        // Reattaches each WeaponConfig from the matching Config.Weapons entry, so
                        // WeaponStates must have at least as many entries as Config.Weapons.
                        for (int i = 0; i < s.Data.Config.Weapons.Count; i++)
                        {
                            if (s.Data.WeaponStates[i] != null)
                            {
                                s.Data.WeaponStates[i].WeaponConfig = s.Data.Config.Weapons[i].GetData();
                            }
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Stores the acknowledgement, then updates ping and clock offset only when the server
        /// echoes a local send time; non-positive estimates are replaced by the raw sample instead
        /// of smoothed.
        /// </summary>
        private void UpdateSyncronization(FromServerDTO dto)
        {
            _lastAckedPacketId = dto.LastPacketIdReceived;
            if (dto.LastLocalTicksFromMatchStarted > 0)
            {
                if (_ping > 0)
                {
                    // Weight 0.9 on the old value; ping 200,000 with a new sample of 300,000 gives
                    // 180,000 + 30,000 = 210,000.
                    _ping = (_ping * 9) / 10 +
                            (_networkService.LocalTicks - dto.LastLocalTicksFromMatchStarted) / 10;
                }
                else
                {
                    _ping = (_networkService.LocalTicks - dto.LastLocalTicksFromMatchStarted);
                }

                _ping = Math.Max(0, _ping);
                _pingSamples.Add(_networkService.LocalTicks - dto.LastLocalTicksFromMatchStarted);
                if (_pingSamples.Count > _statsSamplesCount)
                {
                    _pingSamples.RemoveAt(0);
                }

                if (_syncTicksDelta > 0)
                {
                    _syncTicksDelta = (_syncTicksDelta * 9) / 10 +
                                      (dto.TicksFromMatchStarted - dto.LastLocalTicksFromMatchStarted) / 10;
                }
                else
                {
                    _syncTicksDelta = (dto.TicksFromMatchStarted - dto.LastLocalTicksFromMatchStarted);
                }

                LastReceivedServerTick = dto.TicksFromMatchStarted / 1e+4f;
            }


            // Scales the estimated server tick count by 30 over 1e7; 20,000,000 gives 60.
            long serverCurrentTick = (long)((_networkService.LocalTicks + _syncTicksDelta) / 1e+7f / (1f / 30));
            // When the server's state lags its estimated current tick, the shift is ping plus the
            // lag scaled back; lag 3 with ping 1,000,000 gives about 2,000,000 before smoothing.
            if (serverCurrentTick > dto.ServerStateTick)
            {
                if (_simShift > 0)
                {
                    _simShift = (_simShift * 9) / 10 +
                                (_ping + (long)((serverCurrentTick - dto.ServerStateTick) * (1e+7f / 30))) / 10;
                }
                else
                {
                    _simShift = _ping + (long)((serverCurrentTick - dto.ServerStateTick) * (1e+7f / 30));
                }

                _simShift = Math.Max(_simShift, 0);
            }
            else
            {
                _simShift = 0;
            }
        }

        /// <summary>
        /// Polls the provider once, decodes each packet as a diff, stores it for later diffs,
        /// writes its snapshots into the samplers, updates loss statistics, and lets only the
        /// newest packet update synchronization.
        /// </summary>
        public void ReceiveData()
        {
            List<byte[]> packets = _networkService.GetReceivedData();
            _packetsPerTickSamples.Add(packets.Count);
            if (_packetsPerTickSamples.Count > _statsSamplesCount)
            {
                _packetsPerTickSamples.RemoveAt(0);
            }

            for (int z = 0; z < packets.Count; z++)
            {
                if (packets[z] == null) continue;
                int c = 0;
                FromServerDTO dto = new FromServerDTO();
                _reader.LoadData(packets[z]);

                bool fail = false;
                try
                {
                    // A false result means the packet cannot be applied, so it is skipped without
                    // touching any statistics.
                    if (!dto.DeserDiff(_matchParameters, _reader, _diffData))
                    {
                        continue;
                    }
                }
                catch (Exception e)
                {
                    // Sets the newest id 63 below the failed packet's id, with byte wrap, which
                    // the next SendData reports as LastPacketIdReceived.
                    _newestPacketReceivedId = (byte)(dto.PacketId - 63);
                    Debug.LogException(e);
                    Debug.LogError("Failed Deser: packetID " + dto.PacketId + " Diff packetID " + dto.DiffPacketId);
                    fail = true;
                }

                if (fail) continue;

                // Stored before its snapshots are applied so later packets can be decoded against
                // it.
                _diffData.CreateSample(dto.PacketId).Data = dto;

                lock (_state.SamplersLock)
                {
                    for (int i = 0; i < dto.MatchSnapshots.Count; i++)
                    {
                        AddSnapshotsToSamplers(dto.MatchSnapshots[i].SnapShots,
                            (uint)(dto.ServerStateTick - dto.MatchSnapshots[i].Tick));
                        c++;
                        // Only ticks ahead of the local simulation are stored as match state, and
                        // an existing sample for a tick is kept.
                        if (_state.SimulationTick < dto.ServerStateTick - dto.MatchSnapshots[i].Tick)
                        {
                            if (_state.MatchStateSampler.GetSamples() == null)
                            {
                                _state.MatchStateSampler.Init(30);
                            }

                            if (_state.MatchStateSampler.GetSample((uint)(dto.ServerStateTick - dto.MatchSnapshots[i].Tick)) == null)
                            {
                                _state.MatchStateSampler.CreateSample((uint)(dto.ServerStateTick - dto.MatchSnapshots[i].Tick)).Data =
                                    dto.MatchSnapshots[i];
                            }
                        }
                    }
                }
                // Counts a loss or reorder when the id is not the previous plus one with byte
                // wrap, so 0 after 255 is in order.
                if (_newestPacketReceivedId != null && (byte)(_newestPacketReceivedId + 1) != dto.PacketId)
                {
                    _packetsLossAndUnordered.Add(1);
                }
                else
                {
                    _packetsLossAndUnordered.Add(0);
                }

                if (_packetsLossAndUnordered.Count > _statsSamplesCount)
                {
                    _packetsLossAndUnordered.RemoveAt(0);
                }

                _newestPacketReceivedId = Utils.GetNewestPacketId(dto.PacketId, _newestPacketReceivedId ?? dto.PacketId);

                // Until a ping exists, the latest packet is taken as newest regardless of
                // ordering.
                if (_ping == 0)
                    _newestPacketReceivedId = dto.PacketId;
                // Older packets still feed the samplers but are counted as stale instead of
                // updating timing.
                if (dto.PacketId == (_newestPacketReceivedId ?? 0))
                {
                    UpdateSyncronization(dto);
                }
                else
                {
                    StalePacketsReceived++;
                }

                // Exponential average, weight 0.1, of how many match snapshots each accepted
                // packet carried.
                AvgStatesReceived = 0.9f * AvgStatesReceived + c * 0.1f;
            }
        }

        #endregion

        #region Utils

        /// <summary>
        /// Averages the rolling windows; ping is divided by 1e7, and empty lists yield ping 0 but
        /// packets and loss of 1.
        /// </summary>
        public void GetNetworkStats(out float avgPing, out float avgPacketsPerTick, out float avgLossAndUnordered,
            out float maxPing)
        {
            long avgPingLocal = 0;
            maxPing = 0;
            foreach (var pingSample in _pingSamples)
            {
                if (pingSample > maxPing)
                {
                    maxPing = pingSample;
                }


                avgPingLocal += pingSample;
            }

            // Integer division truncates the summed ping before conversion to float.
            avgPingLocal /= _pingSamples.Count > 0 ? _pingSamples.Count : 1;
            avgPing = (avgPingLocal) / (10f * 1000 * 1000);
            maxPing = maxPing / (10f * 1000 * 1000);

            float avPacketsPerTick = 0;
            _packetsPerTickSamples.ForEach(pack => { avPacketsPerTick += pack; });
            avgPacketsPerTick = _packetsPerTickSamples.Count > 0
                ? avPacketsPerTick / _packetsPerTickSamples.Count
                : 1;

            float avLossAndUnordered = 0;
            _packetsLossAndUnordered.ForEach(pack => { avLossAndUnordered += pack; });
            avgLossAndUnordered = _packetsLossAndUnordered.Count > 0
                ? avLossAndUnordered / _packetsLossAndUnordered.Count
                : 1;
        }

        #endregion
    }
}
