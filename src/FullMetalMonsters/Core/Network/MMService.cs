/*
 * Runs the client side of matchmaking. It picks a region (a stored forced region, cached pings or
 * fresh pings), opens a gRPC channel to that region's matchmaking server and streams a FindMatch
 * request. The outcome is either a local battle built on the client or a Photon room to join
 * before the match scenes load. Progress lives in _state: DoUpdate advances it each frame while
 * StartMM keeps the service in the update queue, and the gRPC stream loop and NetworkService
 * callbacks also move it. Begin must run first, and StartMM then sets Initial so the next DoUpdate
 * sends the request or rejoins. Match info is stored in PlayerPrefs so a restarted client can
 * rejoin until the match finish time passes, and End tears down the stream, channel, coroutines
 * and subscriptions.
 */
using Grpc.Core;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using System.Linq;
using System.Reflection;
using System.Threading;
using FullMetalMonsters.Configs;
using static FullMetalMonsters.Configs.ConfigSource;
using FullMetalMonsters.GameServer;
using FullMetalMonsters.Matchmaking.Protocol;
using FullMetalMonsters.Meta;
using FullMetalMonsters.Meta.Network;
using FullMetalMonsters.Meta.Protocol;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Popups;
using FullMetalMonsters.UI;
using RSG;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using static FullMetalMonsters.Core.Utils;
using ClientState = ExitGames.Client.Photon.LoadBalancing.ClientState;
using MapsConfigsProvider = FullMetalMonsters.Meta.Services.MapsConfigsProvider;
using Time = UnityEngine.Time;

namespace FullMetalMonsters.Core.Network
{
    public class MMService : Service, IUpdatable
    {
        /// <summary>
        /// Declaration order matters: OnDisconnectError treats every state declared before
        /// RedirectedToGameRoom (Initial through JoinMaster) as "not yet in a game room".
        /// </summary>
        public enum State
        {
            Initial,
            SelectRegion,
            WaitMM,
            Matched,
            JoinMaster,
            RedirectedToGameRoom,
            Started,
            Loaded,
            Reconnecting,
            LocalMatch,
            MatchParamsReceived
        }

        private readonly ConfigService _configService;
        private readonly IUpdateService _updateService;
        private readonly NetworkService _network;
        private readonly IProtocolMetaProvider _metaProvider;
        private readonly IProfileProvider _profileProvider;
        private readonly CoroutineRunner _coroutineRunner;
        private readonly AnalyticsDataProvider _analytics;
        /// <summary>
        /// Started by StartMM; its elapsed whole seconds go with every analytics status report.
        /// </summary>
        private readonly Stopwatch _mmTimer = new Stopwatch();

        /// <summary>
        /// Overwritten by each intermediate stream result's WaitTimeMs; messages of other result
        /// types leave the previous value, starting at 10000.
        /// </summary>
        public int WaitTimeMilliseconds { get; set; } = 10000;
        private State _state;
        /// <summary>
        /// Reset whenever network data, an operation response or a successful rejoin arrives, and
        /// grown by DoUpdate's delta on other frames.
        /// </summary>
        private float _waitedTime;

        private Coroutine _coroutine;
        private Channel _channel;
        /// <summary>
        /// The match being joined or played. It is serialized as reconnect data and reloaded from
        /// storage by GetReconnectData.
        /// </summary>
        private MatchServerInfo _lastMatchInfo;

        public RegionConfig Region => _selectedRegion;
        public MatchObjective? PreferredObjective { get; set; }
        public string PreferredLocation { get; set; }
        public int RequiredPlayersCount { get; set; }
        public string MMTag { get; set; }

        public event Action OnMMFailed;

        private string _locationId;
        private MatchObjective? _objective;

        private readonly SslCredentials _credentials;
        private AsyncServerStreamingCall<FindMatchResponseDto> _responseStream;
        private Promise<bool> _currentConnectPromise;
        private ClientMatchmakingService.ClientMatchmakingServiceClient _clientMMService;
        private ClientMatchmakingCheatsService.ClientMatchmakingCheatsServiceClient _clientCheatsMMService;
        private int _joinAttempts;
        private GameEnvConfig _networkConfig;
        private readonly IGeneralPopupService _popupService;

        /// <summary>
        /// PingsCahceId, LastRegionsPingId and ForceRegionKey are PlayerPrefs keys. PingTimeout,
        /// RenewPeriodId, JoinRoomTimeout, JoinRoomAttemptDuration, ForceIpUse and MMTimeout are
        /// design-config keys. MmLog is the NamedLogger channel.
        /// </summary>
        const string PingsCahceId = "PingCache";
        const string PingTimeout = "PingRegionTimeout";
        const string JoinRoomTimeout = "JoinRoomTimeout";
        const string JoinRoomAttemptDuration = "JoinRoomAttemptDuration";
        const string LastRegionsPingId = "PingLastRequestTime";
        const string RenewPeriodId = "RenewMMPingPeriod";
        const string ForceRegionKey = "MmForceRegion";
        const string MmLog = "MM_FindRegion";
        const string ForceIpUse = "MM_ForceIp";
        const string MMTimeout = "MMTimeout";
        /// <summary>
        /// Cancels the FindMatch stream. DoUpdate cancels it and creates a new one before each
        /// request, so a stream loop still reading with the old token stops.
        /// </summary>
        private CancellationTokenSource _waitMMTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Restarted when the request is sent and on every stream message. DoUpdate abandons
        /// matchmaking when it exceeds _mmTimeout seconds in WaitMM.
        /// </summary>
        private Stopwatch _mmTimeoutTimer = new Stopwatch();
        private Promise<RegionConfig> _findServerPromise;
        private RegionConfig _selectedRegion;
        private bool _reconnect;
        /// <summary>
        /// Seconds of stream silence tolerated in WaitMM. Begin reads it from design config with a
        /// default of 7, on the path without reconnect data.
        /// </summary>
        public float _mmTimeout;
        /// <summary>
        /// Counts consecutive matchmaking timeouts and is reset by any stream message. The third
        /// consecutive timeout shows an error popup instead of restarting.
        /// </summary>
        private int _errorCounter;
        private Coroutine _restartCoroutine;

        /// <summary>
        /// A null config removes the forced region. Otherwise its Id is stored, and FindRegion then
        /// returns that region without pinging as long as it exists for the environment.
        /// </summary>
        public static void ForceRegion(RegionConfig config)
        {
            if (config == null)
            {
                PlayerPrefsUtils.Storage.Delete(ForceRegionKey);
                return;
            }
            PlayerPrefsUtils.Storage.Set(ForceRegionKey, config.Id);
        }
        
        /// <summary>
        /// Static, so every caller of FindRegion shares one pending ping round instead of starting
        /// another while it is in flight.
        /// </summary>
        private static Promise<RegionConfig> _pingPromise;

        /// <summary>
        /// Resolves to the region to use, checked in this order: the forced region, a fresh ping
        /// when the cache is stale or empty, otherwise the cached pings. The result is null when
        /// the environment has no regions.
        /// </summary>
        public static Promise<RegionConfig> FindRegion(ConfigService cfgService,string envName)
        {
            if (_pingPromise != null && _pingPromise.CurState == PromiseState.Pending)
            {
                return _pingPromise;
            }
            var promise = new Promise<RegionConfig>();
            var regions = cfgService.GetAll<RegionConfig>().FindAll(reg => reg.Env == envName);
            // A stored forced id that is empty or matches no region of this environment is
            // deleted, and selection falls through to pinging or the cache.
            if (PlayerPrefsUtils.Storage.Has(ForceRegionKey))
            {
                var forceRegionId = PlayerPrefsUtils.Storage.Get(ForceRegionKey, string.Empty);
                if (!string.IsNullOrEmpty(forceRegionId))
                {
                    NamedLogger.Log(MmLog, "Found force region: " + forceRegionId);
                    var result = regions.Find(u => u.Id == forceRegionId);
                    if (result != null)
                    {
                        NamedLogger.Log(MmLog, "Result region: " + forceRegionId);
                        promise.Resolve(result);
                        return promise;
                    }
                    NamedLogger.Log(MmLog, $"Have not config data for region {forceRegionId}, clear force region");
                }
                PlayerPrefsUtils.Storage.Delete(ForceRegionKey);
            }
            // Both values are seconds. Example: with renewPeriod 1 and a non-empty cache written
            // 0.5 s ago the cache is used; at 1.2 s the regions are pinged again.
            float timeout = cfgService.GetDesignFloat(PingTimeout, 1.5f);
            float renewPeriod  = cfgService.GetDesignFloat(RenewPeriodId, 1f);
            // With no stored timestamp the default 0 converts to an early time, so timeFromLast is
            // large and a fresh ping always runs.
            var lastTime = PlayerProfileUtils.ToDateTime(PlayerPrefsUtils.Storage.Get(LastRegionsPingId, 0L));
            var pingCache = PlayerPrefsUtils.Storage.Get<List<RegionPingInfo>>(PingsCahceId);
            var timeFromLast = DateTime.UtcNow - lastTime;
            if (timeFromLast.TotalSeconds >= renewPeriod || pingCache.Count==0)
            {
                NamedLogger.Log(MmLog, $"Ping servers, TimeFromLast={timeFromLast.TotalSeconds:F1}sec, cachedInfo=({string.Join(",",pingCache.Select(u=>$"{u.Id} ping={u.Ping}"))})");
                // The callback pairs ps[i] with regions[i], so it relies on the ping list being in
                // the same order as the region list passed in. The cache is rebuilt from scratch
                // and stored with the current time.
                FindBestRegion(regions, true, ps =>
                {
                    pingCache.Clear();
                    for (int i = 0; i < ps.Count; i++)
                    {
                        pingCache.Add(new RegionPingInfo() {Id = regions[i].Id, Ping = ps[i]});
                    }
                    PlayerPrefsUtils.Storage.Set(PingsCahceId, pingCache);
                    PlayerPrefsUtils.Storage.Set(LastRegionsPingId, PlayerProfileUtils.ToLongTime(DateTime.UtcNow));
                    NamedLogger.Log(MmLog, $"Build new cache: ({string.Join(",", pingCache.Select(u => $"{u.Id} ping={u.Ping}"))})");
                    // The promise may already be rejected, because End rejects a pending region
                    // promise. A late ping result then only refreshes the cache.
                    if (promise.CurState == PromiseState.Pending)
                    {
                        promise.Resolve(GetBest(pingCache, regions));
                        _pingPromise = null;
                    }
                }, timeout);
                // Stored only for the ping path so later callers join this round. A promise
                // resolved from cache or a forced region resolves at once and is not shared.
                _pingPromise = promise;
                return promise;
            }
            NamedLogger.Log(MmLog, $"View in cache, TimeFromLast={timeFromLast.TotalSeconds:F1}sec, cachedInfo=({string.Join(",", pingCache.Select(u => $"{u.Id} ping={u.Ping}"))})");
            promise.Resolve(GetBest(pingCache,regions));
            return promise;
        }
        
        /// <summary>
        /// Orders regions by cached ping, lowest first. A region with no cache entry, or with a
        /// ping of 0, sorts as long.MaxValue. Example: A=0, B=80, C=40 picks C. OrderBy is stable,
        /// so when no region has a usable ping the first configured region wins. The result is null
        /// only for an empty list.
        /// </summary>
        static RegionConfig GetBest(List<RegionPingInfo> pingCache, List<RegionConfig> regions)
        {
            var best = regions.OrderBy(u =>
            {
                var info = pingCache.Find(p => p.Id == u.Id);
                var ts = info?.Ping ?? long.MaxValue;
                if (ts == 0)
                {
                    ts = long.MaxValue;
                }
                return ts;
            }).FirstOrDefault();
            NamedLogger.Log(MmLog,$"Founded best region: {best?.Id ?? "None"}");
            return best;
        }

        [Inject]
        public MMService(SslCredentials credentials, NetworkService networkService, GeneralUpdateService updateService,
            ConfigService configs,
            IProtocolMetaProvider metaProvider, IProfileProvider profileProvider, CoroutineRunner coroutineRunner,
            AnalyticsDataProvider analytics,GameEnvConfig envConfig, IGeneralPopupService popupService)
        {
            // Region labels start as DEFAULT so analytics has values before a region is chosen.
            SetRegionInfo(null);
            _networkConfig = envConfig;
            _popupService = popupService;
            _network = networkService;
            _updateService = updateService;
            _configService = configs;
            _metaProvider = metaProvider;
            _profileProvider = profileProvider;
            _coroutineRunner = coroutineRunner;
            _analytics = analytics;
            _credentials = credentials;
        }

        /// <summary>
        /// When unexpired reconnect data exists, region selection and the timeout read are skipped
        /// and StartMM runs straight away, so the next DoUpdate takes the rejoin path. Otherwise an
        /// environment with no region configs uses the environment's default matchmaking address,
        /// and any other environment goes through region selection first.
        /// </summary>
        public override void Begin()
        {
            Debug.Log("MMBegin");
            base.Begin();
            if (HasReconnectData())
            {
                Debug.LogWarning("Has Reconnect data");
                StartMM();
                return;
            }
            _mmTimeout = _configService.GetDesignFloat(MMTimeout, 7);
            SetRegionInfo(null);
            _state = State.SelectRegion;
            if (_configService.GetAll<RegionConfig>().Count(reg => reg.Env == _networkConfig.name) == 0)
            {
                Debug.LogWarning("Selected default region");
                // An existing channel is kept; a new one is built only when none is open.
                if (_channel == null)
                {
                    _channel = new Channel(_networkConfig.MMServerAddress, _networkConfig.MMPort, _credentials);
                }
                StartMM();
                return;
            }
            Debug.LogWarning("Started region selection");
            ConnectMasterFlow(_configService,_networkConfig.name);
        }

        /// <summary>
        /// The ForceIp design flag chooses between the raw IP addresses and the named addresses.
        /// The matchmaking address must be "host:port": the part after the first ':' is parsed as
        /// the port, and a missing port throws.
        /// </summary>
        private void CreateChannel(RegionConfig config)
        {
            var forceIp = _configService.GetDesignBool(ForceIpUse);
            Debug.LogWarning("Region selected:" + config.Id);
            if (forceIp)
            {
                _network.SetMasterServer(config.MasterIpAddress);
                var mmServerAddress = config.MMIpAddress.Split(':');
                _channel = new Channel( mmServerAddress[0], int.Parse(mmServerAddress[1]), _credentials);
                _selectedRegion = config;
            }
            else
            {
                _network.SetMasterServer(config.MasterAddress);
                var mmServerAddress = config.MMAddress.Split(':');
                _channel = new Channel( mmServerAddress[0], int.Parse(mmServerAddress[1]), _credentials);
                _selectedRegion = config;
            }

        }

        private string _regionId, _regionName;

        /// <summary>
        /// These labels only feed analytics reports; a null config resets both to DEFAULT.
        /// </summary>
        void SetRegionInfo(RegionConfig regionCfg)
        {
            if (regionCfg == null)
            {
                _regionId = _regionName = "DEFAULT";
                return;
            }

            _regionId = regionCfg.Id;
            _regionName = regionCfg.RegionName;
        }
        
        /// <summary>
        /// A null region falls back to the environment's default matchmaking address. When End
        /// rejects the pending promise, the Catch branch runs instead and StartMM is never called.
        /// </summary>
        private void ConnectMasterFlow(ConfigService cfg,string envName)
        {
            _findServerPromise = FindRegion(cfg,envName);
            _findServerPromise.Then(region =>
            {
                SetRegionInfo(region);
                if (region != null)
                {
                    Debug.LogWarning("Region selected:" + region.Id);
                    _network.SetMasterServer(region.MasterAddress);
                    var mmServerAddress = region.MMAddress.Split(':');
                    _channel = new Channel( mmServerAddress[0], int.Parse(mmServerAddress[1]), _credentials);
                    _selectedRegion = region;
                }
                else
                {
                    Debug.LogWarning("Region fallback");
                    _channel = new Channel(_networkConfig.MMServerAddress, _networkConfig.MMPort, _credentials);
                }
                StartMM();
            }).Catch((ex) =>
            {
                Debug.LogWarning("Find region stopped:");
            });
        }

        /// <summary>
        /// Every call adds the network handlers and the update-queue entry again, and End removes
        /// them, so StartMM and End need to alternate. Matchmaking clients are built only without
        /// reconnect data, because the rejoin path talks to Photon rather than the matchmaking
        /// server.
        /// </summary>
        private void StartMM()
        {
            _state = State.Initial;
            if (!HasReconnectData())
            {
                _clientMMService = new ClientMatchmakingService.ClientMatchmakingServiceClient(_channel);
                _clientCheatsMMService = new ClientMatchmakingCheatsService.ClientMatchmakingCheatsServiceClient(_channel);
                // Registers which channel each client uses in MetaExtensions.ChannelsMap.
                MetaExtensions.ChannelsMap[_clientMMService] = _channel;
                MetaExtensions.ChannelsMap[_clientCheatsMMService] = _channel;
            }
            _network.OnDataReceived += OnNetworkDataReceived;
            _network.OnGameNotExist += OnGameNotExist;
            _network.OnSwitchToRejoin += OnSwitchToRejoin;
            _network.OnDisconnectError += OnDisconnectError;
            _network.OnOpRespose += OnOpResponse;
            _updateService.AddToUpdateQueue(this);
            _waitedTime = 0;
            _joinAttempts = 2; // retry for cant join to photon
            _mmTimer.Restart();
            _analytics.OnMMStatus(0, "", _regionId, _regionName,AnalyticsDataProvider.MMStatus.region_selected);
        }

        private void OnSwitchToRejoin()
        {
            _reconnect = true;
        }

        private void OnOpResponse(ExitGames.Client.Photon.OperationResponse obj)
        {
            _waitedTime = 0;
        }

        /// <summary>
        /// The error popup appears only when no in-game reconnect is running and the match is not
        /// loaded, started or reconnecting. Separately, a disconnect before reaching a game room
        /// restarts the Photon client on the next frame.
        /// </summary>
        private void OnDisconnectError()
        {
            if (_reconnectCoroutine == null && _state!=State.Loaded && _state!=State.Started && _state!=State.Reconnecting)
            {
                _popupService.ShowConnectionErrorPopup()
                    .Then((button) =>
                    {
                        Leave();
                    }, (exception) =>
                    {
                        
                    }).Done();
            }
            if (_state < State.RedirectedToGameRoom)
            {
                _network.End();
                _coroutineRunner.ExecuteAtNextFrame(_network.Begin);
            }
        }

        /// <summary>
        /// Builds match parameters on the client from the server's LocalBattle command. An empty
        /// Mode means DOM, and a name that is not a MatchObjective makes Enum.Parse throw. The
        /// profile becomes the only player, with id 1 on team 1. The state becomes Loaded after the
        /// scenes load and Started three seconds later.
        /// </summary>
        private IEnumerator StartOfflineMatch(FindMatchResponseDto.Types.LocalBattleCommandDto dto)
        {
            MatchObjective objective = string.IsNullOrEmpty(dto.Mode)?MatchObjective.DOM:(MatchObjective) Enum.Parse(typeof(MatchObjective),dto.Mode);
            var maps = Core.Utils.TryToResolve<MapsConfigsProvider>().RawConfigs();
            var configs = Core.Utils.TryToResolve<ConfigService>().RawConfigs();
            var profile = Core.Utils.TryToResolve<IProfileProvider>().Profile;
            var profiles = new Dictionary<byte, PlayerProfile> {{1, profile}, };
            IMatchLogger logger = new UnityLogger();
            var info = new List<CandidateInfoDto>()
            {
                new CandidateInfoDto()
                    {PlayerId = profile.PlayerId, Rating = dto.HangarPower,Secret = "123",SquadId = "",Team = 1,HangarPower = dto.HangarPower}
            };
            var ms = MatchParametersCreator.Create(dto.BattleId, dto.Map, dto.MaxPlayers, objective, maps, configs, 
                profiles, logger,info, dto.IntroBattle,_configService.Hash);
            // This match info is never passed to SaveReconnectData, so a local match is not a
            // rejoin target.
            _lastMatchInfo = new MatchServerInfo() {MyId = 1, MatchFinishTime = DateTime.Now, MatchId = "", MatchParameters = ms};
            ms.MatchType = MatchType.Local;
            // Must be set before LoadScenes, because the match setup reads ExternalMatchParams
            // when the scenes come up.
            MatchInstaller.ExternalMatchParams = ms; 
            string location = dto.Map;
            yield return GameObject.FindObjectOfType<GameplayLoader>().LoadScenes(location, ms.MatchConfig.Objective, false);
            _state = State.Loaded;
            _coroutineRunner.ExecuteAfterSeconds(() =>
            {
                _state = State.Started;
            },3);
            _analytics.OnMMStatus((int) _mmTimer.Elapsed.TotalSeconds, ms.MatchConfig.Objective.ToString(), _regionId, _regionName, AnalyticsDataProvider.MMStatus.matched);
        }

        /// <summary>
        /// Started without await from DoUpdate, so it runs until its first await and the rest
        /// continues on later stream messages. It reads the stream until the state leaves WaitMM,
        /// the stream ends, or the token is cancelled. After a LocalBattle or BattleAddress result,
        /// the end of the stream, or an RpcException, the cleanup at the end runs.
        /// </summary>
        private async void FindReqHandler()
        {
            // Captures the current source, so replacing _waitMMTokenSource for a newer request
            // does not change the token this loop watches.
            CancellationTokenSource token = _waitMMTokenSource;
            try
            {
                while (_state == State.WaitMM && _responseStream != null &&
                       await _responseStream.ResponseStream.MoveNext(token.Token))
                {
                    // Checked again after each await, because End, a timeout or a newer request
                    // can change these fields while the read is pending.
                    if (!IsRunning || _state != State.WaitMM || _responseStream == null || _channel == null ||
                        token.IsCancellationRequested)
                    {
                        break;
                    }
                    FindMatchResponseDto serverMessage = _responseStream
                        .ResponseStream.Current;
                    WaitTimeMilliseconds = serverMessage?.IntermediateResult?.WaitTimeMs ??
                                           WaitTimeMilliseconds;
                    _errorCounter = 0;
                    _mmTimeoutTimer.Restart();
                    // LocalBattle: the match is played without a server, so the stream and channel
                    // are closed. The state becomes LocalMatch, which DoUpdate does not act on.
                    if (serverMessage.ResultCase == FindMatchResponseDto.ResultOneofCase.LocalBattle)
                    {
                        // match start, offline match
                        token.Cancel();
                        _waitedTime = 0;
                        Debug.Log("LocalMatch");
                        _coroutineRunner.Start(StartOfflineMatch(serverMessage.LocalBattle));
                        await _channel.ShutdownAsync();
                        _channel = null;
                        _responseStream.Dispose();
                        _state = State.LocalMatch;
                        _analytics.OnHangarPowerReceived(serverMessage.LocalBattle.HangarPower);
                        _analytics.OnMMStatus((int) _mmTimer.Elapsed.TotalSeconds, "", _regionId, _regionName, AnalyticsDataProvider.MMStatus.local_game);
                        break;
                    }
                    else if (serverMessage.ResultCase == FindMatchResponseDto.ResultOneofCase.BattleAddress)
                    {
                        UnityEngine.Debug.LogWarningFormat($"Addresses {serverMessage.BattleAddress.ServerRawAddress} {serverMessage.BattleAddress.ServerAddress} {serverMessage.BattleAddress.MasterRawAddress} {serverMessage.BattleAddress.MasterAddress}");
                        token.Cancel();
                        var forceIp = _configService.GetDesignBool(ForceIpUse);
                        _lastMatchInfo = new MatchServerInfo()
                        {
                            GameServerAddress = forceIp
                                ? serverMessage.BattleAddress.ServerRawAddress
                                : serverMessage.BattleAddress.ServerAddress,
                            MasterServerAddress = forceIp
                                ? serverMessage.BattleAddress.MasterRawAddress
                                : serverMessage.BattleAddress.MasterAddress,
                            MatchId = serverMessage.BattleAddress.BattleId,
                        };
                        Debug.LogWarning(serverMessage.BattleAddress.BattleId + "|" +
                                         serverMessage.BattleAddress.ServerAddress + "|" +
                                         serverMessage.BattleAddress.MasterAddress);
                        _waitedTime = 0;
                        _state = State.Matched;
                        _analytics.OnHangarPowerReceived(serverMessage.BattleAddress.HangarPower);
                        _analytics.OnMMStatus((int) _mmTimer.Elapsed.TotalSeconds, "", _regionId, _regionName,
                            AnalyticsDataProvider.MMStatus.received_mm_response);
                        break;
                    }
                    else if (serverMessage.ResultCase == FindMatchResponseDto.ResultOneofCase.IntermediateResult)
                    {
                        Debug.Log("ReceivedResponse");
                        UiMessage = $"Players:{serverMessage.IntermediateResult.NumPlayers}" +
                                    $"/{serverMessage.IntermediateResult.MaxNumPlayers} AvgTime:{serverMessage.IntermediateResult.WaitTimeMs}";
                    }
                }
                token.Cancel();
            }
            catch (RpcException e)
            {
                _analytics.CheckGrpcError(e, _channel);
                UnityEngine.Debug.LogError(e);
                token.Cancel();
                _analytics.OnMMStatus((int) _mmTimer.Elapsed.TotalSeconds, null, _regionId, _regionName, AnalyticsDataProvider.MMStatus.disconnected);
                switch (e.StatusCode)
                {
                    case StatusCode.OK:
                    {
                        // There was no error raised by the server gRpc call
                        Debug.Log("I'm OK");
                        break;
                    }
                    case StatusCode.Cancelled:
                        End();
                        break;
                    
                    case StatusCode.Unavailable:
                        _popupService.ShowConnectionErrorPopup()
                            .Then((button) =>
                            {
                                // Removing the ping timestamp makes the next FindRegion treat the
                                // cache as stale and ping all regions again.
                                PlayerPrefsUtils.Storage.Delete(LastRegionsPingId);
                                Leave();
                                Core.Utils.SafeInvoke(OnMMFailed);
                            }, (exception) =>
                            {
                                
                            }).Done();
                        break;
                    default:
                    {
                        // handle other errors
                        UnityEngine.Debug.LogException(e);
                        _popupService.ShowUnknownErrorPopup()
                            .Then((button) =>
                            {
                                PlayerPrefsUtils.Storage.Delete(LastRegionsPingId);
                                Leave();
                                Core.Utils.SafeInvoke(OnMMFailed);
                            }, (exception) =>
                            {
                                
                            }).Done();
                        break;
                    }
                }
            }

            // Runs after a break, the end of the stream or a handled RpcException. On the
            // LocalBattle path the channel is already null here.
            if (_responseStream != null)
            {
                _responseStream.Dispose();
                _responseStream = null;
            }

            if (_channel != null)
            {
                _channel.ShutdownAsync();
            }

            _channel = null;
            _mmTimeoutTimer.Stop();
            UnityEngine.Debug.Log("Channel Disposed");
        }

        /// <summary>
        /// Acts only once match parameters were received. Without an in-game reconnect running,
        /// matchmaking restarts from Begin on the next frame. With one running, it is stopped and
        /// the error popup sends the player to bootstrap.
        /// </summary>
        private void OnGameNotExist()
        {
            if (_lastMatchInfo.MatchParameters != null)
            {
                Debug.LogWarning("NotExist with match parameters");
                ClearReconnectData();
                End();
                if (_reconnectCoroutine != null)
                {
                    _coroutineRunner.Stop(_reconnectCoroutine);
                    _reconnectCoroutine = null;
                    _popupService.ShowConnectionErrorPopup()
                        .Then((button) =>
                        {
                            return LeaveToBootstrap.Execute();
                        }, (exception) =>
                        {
                            LeaveToBootstrap.Execute().Done();
                        }).Done();
                }
                else
                {
                    _coroutineRunner.ExecuteAtNextFrame(Begin);
                }

                return;
            }
        }

        /// <summary>
        /// Leaves _state as it is, so callers set the next state themselves. Rejecting the pending
        /// region promise stops ConnectMasterFlow from calling StartMM. A pending join promise is
        /// rejected too, and JoinRoomAndLoadMatch's empty Catch absorbs that. The in-game reconnect
        /// coroutine is not stopped here.
        /// </summary>
        public override void End()
        {
            base.End();
            Debug.Log("MMEnd");
            if (_responseStream != null)
            {
                _responseStream.Dispose();
            }

            if (_findServerPromise?.CurState == PromiseState.Pending)
            {
                _findServerPromise.Reject(new Exception("Canceled"));
            }
            _findServerPromise = null;
            _waitMMTokenSource.Cancel();
            if (_coroutine != null)
            {
                _coroutineRunner.Stop(_coroutine);
                _coroutine = null;
            }
            if (_joinRoomCoroutine != null)
            {
                _coroutineRunner.Stop(_joinRoomCoroutine);
                _joinRoomCoroutine = null;
                // _currentConnectPromise is always created before _joinRoomCoroutine is started,
                // so it is set whenever that coroutine is.
                if (_currentConnectPromise.CurState == PromiseState.Pending)
                {
                    _currentConnectPromise.Reject(new Exception("Canceled"));    
                }

                _currentConnectPromise = null;
            }
            _network.OnDisconnectError -= OnDisconnectError;
            _network.OnDataReceived -= OnNetworkDataReceived;
            _network.OnOpRespose -= OnOpResponse;
            _network.OnGameNotExist -= OnGameNotExist;
            _network.OnSwitchToRejoin -= OnSwitchToRejoin;
            _updateService.RemoveFromUpdateQueue(this);
            if (_network.IsRunning)
            {
                _network.LeaveRoom();
                _network.End();
            }
            if (_responseStream != null)
            {
                _responseStream.Dispose();
                _responseStream = null;
            }

            if (_channel != null)
            {
                _channel.ShutdownAsync();
                _channel = null;
            }

            _clientMMService = null;
            _clientCheatsMMService = null;
        }

        public bool ReadyToMatch()
        {
            return _state == State.WaitMM;
        }

        public bool MatchStarted()
        {
            return _state == State.Started;
        }

        /// <summary>
        /// Sends a synchronous HardMatch cheat request, so StartMM must have created the cheat
        /// client. Building the attributes also clears the one-shot preferences. gRPC errors go to
        /// analytics and are rethrown.
        /// </summary>
        public void ForceMatch()
        {
            try
            {
                _clientCheatsMMService.HardMatch(new HardMatchRequestDto() {Tag = string.IsNullOrEmpty(MMTag)?"":MMTag, Attributes = {  SetupAttributes()}});
            }
            catch (RpcException e)
            {
                _analytics.CheckGrpcError(e, _channel);
                throw;
            }
        }

        /// <summary>
        /// Turns the preferences into request attributes, skipping unset ones, then clears
        /// RequiredPlayersCount, PreferredLocation and PreferredObjective so they apply to one
        /// request only. MMTag is kept. Example: RequiredPlayersCount 4 with MMTag "" gives
        /// RequiredPlayers "4" and mm_tag "", while a null MMTag adds no tag.
        /// </summary>
        private List<KeyValueDto> SetupAttributes()
        {
            var attributes = new List<KeyValueDto>();

            if (!string.IsNullOrEmpty(PreferredLocation))
            {
                attributes.Add(new KeyValueDto() {Key = "Location", Value = PreferredLocation});
                Debug.Log("Added location attribute:" + PreferredLocation);
            }

            if (PreferredObjective != null)
            {
                attributes.Add(new KeyValueDto()
                    {Key = "Objective", Value = PreferredObjective.Value.ToString()});
                Debug.Log("Added objective attribute:" + PreferredObjective);
            }
            
            if (MMTag != null)
            {
                attributes.Add(new KeyValueDto()
                    {Key = "mm_tag", Value = string.IsNullOrEmpty(MMTag) ? "" : MMTag});
                Debug.Log("Added tag attribute:" + MMTag);
            }

            if (RequiredPlayersCount > 0)
            {
                attributes.Add(new KeyValueDto()
                    {Key = "RequiredPlayers", Value = RequiredPlayersCount.ToString()});
                Debug.Log("Added Required Players attribute:" + RequiredPlayersCount);
            }

            RequiredPlayersCount = 0;
            PreferredLocation = null;
            PreferredObjective = null;
            return attributes;
        }

        /// <summary>
        /// Restarts the Photon client against the match's master server. It waits until the lobby
        /// is joined, then calls JoinRoomOnServer again every 2 real seconds until the room is
        /// joined, all within one overall timeout measured from the start. Example: timeout 10 and
        /// the lobby reached at 3 s give attempts at about 3, 5, 7 and 9 s. The promise is resolved
        /// true or false and never rejected.
        /// </summary>
        IEnumerator JoinRoomOnServer(float timeout, float attemptDuration, Promise<bool> result)
        {
            Debug.Log("JoinRoom On Server Started");
            var time = Time.realtimeSinceStartup;
            // First throws if the metadata has no "rpc-secret-id" entry.
            var secret = _metaProvider.GetMetadata().First(el => el.Key == "rpc-secret-id").Value;
            _network.SetMasterServer(_lastMatchInfo.MasterServerAddress);
            _network.End();
            // The two end-of-frame waits put at least a frame between stopping and restarting the
            // network client.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            _network.Begin();
            while (Time.realtimeSinceStartup - time <= timeout && _network.PeerState != ClientState.JoinedLobby)
            {
                yield return new WaitForEndOfFrame();
            }
            if (_network.PeerState == ClientState.JoinedLobby)
            {
                _state = State.JoinMaster;
                if (!_reconnect)
                {
                    _analytics.OnMMStatus((int) _mmTimer.Elapsed.TotalSeconds, "", _regionId, _regionName,
                        AnalyticsDataProvider.MMStatus.joined_lobby);
                }
                for (int index = 0; Time.realtimeSinceStartup - time <= timeout &&
                        (_network.PeerState != ClientState.Joined || _network.Room == null); index++)
                {
                    Debug.LogWarning("Join Room Attempt:" + index);
                    _network.JoinRoomOnServer(_lastMatchInfo.MatchId, _lastMatchInfo.GameServerAddress, secret, _reconnect);
                    
                    yield return new WaitForSecondsRealtime(2f);
                }
            }
            if (_network.PeerState == ClientState.Joined && _network.Room != null)
            {
                Debug.Log("Joined Room");
                if (!_reconnect)
                {
                    _analytics.OnMMStatus((int) _mmTimer.Elapsed.TotalSeconds, "", _regionId, _regionName,
                        AnalyticsDataProvider.MMStatus.joined_room);
                }
                _state = State.RedirectedToGameRoom;
                result.Resolve(true);
            }
            else
            {
                result.Resolve(false);
            }
            // Clears both handles, so DoUpdate's guard against running while a join or load is in
            // progress lifts.
            _joinRoomCoroutine = null;
            _coroutine = null;
        }

        private Coroutine _joinRoomCoroutine;
        /// <summary>
        /// On success with known match parameters (a rejoin), the match scenes load straight away.
        /// Without them the state is RedirectedToGameRoom until the MatchParameters event arrives.
        /// On failure, reconnect data is kept only while rejoining, and matchmaking restarts from
        /// Begin on the next frame.
        /// </summary>
        private void JoinRoomAndLoadMatch()
        {
            _currentConnectPromise = new Promise<bool>();
            _currentConnectPromise.Then(result =>
            {
                if (result)
                {
                    if (_lastMatchInfo.MatchParameters != null)
                    {
                        if (_coroutine == null)
                        {
                            _coroutine = _coroutineRunner.Start(LoadMatchLocation(_lastMatchInfo.MatchParameters));
                        }
                    }
                    else
                    {
                        _state = State.RedirectedToGameRoom;
                    }
                }
                else
                {
                    if(!_reconnect)
                        ClearReconnectData();
                    End();
                    _coroutineRunner.ExecuteAtNextFrame(Begin);
                }

            }).Catch((ex) => { });
            float timeout = _configService.GetDesignFloat(JoinRoomTimeout, 10);
            float attemptDuration = _configService.GetDesignFloat(JoinRoomAttemptDuration, 2);
            _joinRoomCoroutine = _coroutineRunner.Start(JoinRoomOnServer(timeout,attemptDuration,_currentConnectPromise));
        }

        /// <summary>
        /// Does nothing while a join promise is pending or a load coroutine runs. It also moves the
        /// state from Initial to WaitMM or Reconnecting, from Matched into a room join, and from
        /// Reconnecting to MatchParamsReceived once the room is joined.
        /// </summary>
        public void DoUpdate(float delta)
        {
            if ((_currentConnectPromise != null && _currentConnectPromise.CurState == PromiseState.Pending) || _coroutine != null)
            {
                return;
            }
            if (_state == State.WaitMM)
            {
                // Example: with _mmTimeout 7 and no stream message for 7.1 s, matchmaking ends and
                // Begin runs again a second later. The third consecutive timeout shows the popup
                // instead.
                if (_mmTimeoutTimer.Elapsed.TotalSeconds > _mmTimeout)
                {
                    End();
                    _state = State.SelectRegion;
                    _errorCounter++;
                    if (_errorCounter > 2)
                    {
                        _errorCounter = 0;
                        _popupService.ShowConnectionErrorPopup()
                            .Then((button) =>
                            {
                                return LeaveToBootstrap.Execute();
                            }, (exception) =>
                            {
                                LeaveToBootstrap.Execute().Done(); 
                            }).Done();
                        return;
                    }
                    _restartCoroutine = _coroutineRunner.ExecuteAfterSeconds(Begin, 1);
                    return;
                }
            }

            if (_state == State.Initial)
            {
                if (_network.IsRunning)
                {
                    _network.End();
                }
                // Built before the branch, so SetupAttributes clears the preferences on the rejoin
                // path too.
                var request = new FindMatchRequestDto()
                {
                    PlayerId = _profileProvider.Profile.PlayerId,
                    Attributes = {SetupAttributes()}
                };
                // GetReconnectData also loads _lastMatchInfo, which the rejoin then uses.
                if (GetReconnectData())
                {
                    _state = State.Reconnecting;
                    Debug.Log("ReconnectAttempt");
                    _reconnect = true;
                    JoinRoomAndLoadMatch();
                }
                else
                {
                    _state = State.WaitMM;
                    // Cancelling the old source first ends any stream loop still running for an
                    // earlier request.
                    _waitMMTokenSource.Cancel();
                    _waitMMTokenSource =  new CancellationTokenSource();
                    _mmTimeoutTimer.Restart();
                    Debug.LogWarning($"Sending MM Request");
                    _responseStream = _clientMMService.FindMatch(request, _metaProvider.GetMetadata(), null, _waitMMTokenSource.Token);
                    FindReqHandler();
                    _analytics.OnMMStatus((int) _mmTimer.Elapsed.TotalSeconds, "", _regionId, _regionName, AnalyticsDataProvider.MMStatus.send_mm_request);
                }
            }

            // Runs once per match: JoinRoomAndLoadMatch leaves a pending promise, and the guard at
            // the top skips the following frames until it settles.
            if (_state == State.Matched)
            {
                _reconnect = false;
                JoinRoomAndLoadMatch();
            }

            if (_state == State.Reconnecting && _network.PeerState == ClientState.Joined && _network.Room!=null)
            {
                _state = State.MatchParamsReceived;
            }

            // While an in-game reconnect runs, a joined Photon client ends it and hides the
            // reconnect popup. Without such a coroutine _waitedTime keeps growing.
            if (_network.PeerState == ClientState.Joined && _reconnectCoroutine!=null)
            {
                _coroutineRunner.Stop(_reconnectCoroutine);
                _popupService.GetReconnection().IsVisible = false;
                _reconnectCoroutine = null;
                _waitedTime = 0;
            }
            else
            {
                _waitedTime += delta;
            }
        }


        private void SaveReconnectData()
        {
            PlayerPrefsUtils.Storage.Set("_lastMatchInfo", JsonConvert.SerializeObject(_lastMatchInfo));
        }

        /// <summary>
        /// Loads the stored match into _lastMatchInfo as a side effect, so HasReconnectData
        /// overwrites it too. Data whose MatchFinishTime has passed is deleted and counts as
        /// absent.
        /// </summary>
        private bool GetReconnectData()
        {
            if (PlayerPrefsUtils.Storage.Has("_lastMatchInfo"))
            {
                _lastMatchInfo = JsonConvert.DeserializeObject<MatchServerInfo>(PlayerPrefsUtils.Storage.Get("_lastMatchInfo", string.Empty));
                if (DateTime.UtcNow > _lastMatchInfo.MatchFinishTime)
                {
                    PlayerPrefsUtils.Storage.Delete("_lastMatchInfo");
                    return false;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns 1 while the service is not running; otherwise the id stored when match
        /// parameters arrived.
        /// </summary>
        public byte GetMyId()
        {
            if (IsRunning)
            {
                return _lastMatchInfo.MyId;
            }

            return 1;
        }

        private void OnNetworkDataReceived(NetworkEvent code, object data)
        {
            _waitedTime = 0;
            switch (code)
            {
                case NetworkEvent.MatchParameters:
                    // Deserialized with type names kept (TypeNameHandling.Objects) and resolved
                    // through NoAssemblyBinder.
                    var matchParams = JsonConvert.DeserializeObject<MatchParameters>((string) data,
                        new JsonSerializerSettings()
                            {TypeNameHandling = TypeNameHandling.Objects, Binder = new NoAssemblyBinder()});
                    // A config hash that differs from the server's means the client cannot play
                    // this match: the mismatch is reported, OnMMFailed is raised and the player
                    // goes back to bootstrap.
                    if (matchParams.ConfigHash != _configService.Hash)
                    {
                        Debug.LogWarning($"Local config {_configService.Hash} is not same as server config {matchParams.ConfigHash}");
                        _analytics.ReportEvent("config_mismatch",new Dictionary<string, object>() {{"local",_configService.Hash},{"server",matchParams.ConfigHash}},true);
                        Core.Utils.SafeInvoke(OnMMFailed);
                        End();
                        _state = State.Initial;
                        LeaveToBootstrap.Execute().Done();
                        break;
                    }
                    Debug.Log($"Local config {_configService.Hash} is same as server config {matchParams.ConfigHash}");
                    // Parameters are accepted only while joining or in a room. Parameters that do
                    // not list this client's Photon player id belong to an earlier match and are
                    // ignored.
                    if (_state == State.JoinMaster || _state == State.RedirectedToGameRoom || _state==State.Reconnecting)
                    {
                        if (matchParams.Players.Find(pl => pl.Id == _network.PlayerId) == null)
                        {
                            Debug.LogWarning("MatchParameters outdated received");
                            return;
                        }
                        _state = State.MatchParamsReceived;
                        if (_lastMatchInfo.MatchParameters == null)
                        {
                            _analytics.OnMMStatus((int) _mmTimer.Elapsed.TotalSeconds, matchParams.MatchConfig.Objective.ToString(), _regionId, _regionName,
                                AnalyticsDataProvider.MMStatus.received_match_parameters);
                        }

                        // The reconnect window is match duration plus countdown from now; for
                        // example 300 s and 10 s keep the data valid for 310 s.
                        _lastMatchInfo.MatchFinishTime =
                            DateTime.UtcNow + TimeSpan.FromSeconds(matchParams.MatchConfig.MatchDuration +
                                                                   matchParams.MatchConfig.Countdown);
                        _lastMatchInfo.MatchParameters = matchParams;
                        _lastMatchInfo.MyId = _network.PlayerId;
                        Debug.Log($"PlayerId={_lastMatchInfo.MyId}");
                        SaveReconnectData();
                        Debug.LogWarning("MatchParameters Received");
                        // Skipped while a load coroutine is already running, so repeated
                        // parameters do not start a second scene load.
                        if (_coroutine == null)
                        {
                            _coroutine = _coroutineRunner.Start(LoadMatchLocation(matchParams));
                        }
                        
                    }
                    break;
                // Each changed player replaces the entry with the same id and is appended at the
                // end of the list. Its configs are bound again and the result is saved for
                // rejoining.
                case NetworkEvent.MatchPlayersChanged:
                    if (_lastMatchInfo.MatchParameters != null)
                    {
                        var players = JsonConvert.DeserializeObject<List<MatchPlayer>>((string) data,
                            new JsonSerializerSettings()
                                {TypeNameHandling = TypeNameHandling.Objects, Binder = new NoAssemblyBinder()});
                        foreach (var pl in players)
                        {
                            _lastMatchInfo.MatchParameters.Players.RemoveAll(player => player.Id == pl.Id);
                            _lastMatchInfo.MatchParameters.Players.Add(pl);
                            pl.Config.SetConfigs(_configService);
                        }
                        SaveReconnectData();
                    }
                    break;
                case NetworkEvent.MatchStarted:
                    _state = State.Started;
                    break;
            }
        }
        
        /// <summary>
        /// Marks this client's player as local; Find returns null and throws here if that id is
        /// missing, which the MatchParameters handler checks first. If the match scene is already
        /// open, only LocationLoaded is sent. After a fresh load, the state becomes Loaded unless
        /// it is Reconnecting or MatchStarted has already set Started.
        /// </summary>
        private IEnumerator LoadMatchLocation(MatchParameters matchParams)
        {
            MatchInstaller.ExternalMatchParams = matchParams;
            MatchInstaller.ExternalMatchParams.Players.ForEach(pl => pl.Config.SetConfigs(_configService));
            MatchInstaller.ExternalMatchParams.Players.Find(pl => pl.Id == _network.PlayerId).PlayerType =PlayerType.Local;
            string location = MatchInstaller.ExternalMatchParams.MatchLocation;
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                if (SceneManager.GetSceneAt(i).name == location)
                {
                    _network.LocationLoaded();
                    _state = State.Loaded;
                    yield break;
                }
            }
            yield return GameObject.FindObjectOfType<GameplayLoader>()
                .LoadScenes(location,MatchInstaller.ExternalMatchParams.MatchConfig.Objective, true);

            if (_state != State.Reconnecting)
            {
                if(_state!=State.Started)
                    _state = State.Loaded;
                _analytics.OnMMStatus((int) _mmTimer.Elapsed.TotalSeconds, matchParams.MatchConfig.Objective.ToString(), _regionId, _regionName,
                    AnalyticsDataProvider.MMStatus.matched);
            }

            _coroutine = null;
        }

        public bool HasReconnectData()
        {
            return GetReconnectData();
        }

        /// <summary>
        /// Also resets the matchmaking preferences and tag and hides the reconnect popup, so the
        /// next search starts without earlier choices.
        /// </summary>
        public void ClearReconnectData()
        {
            Debug.Log("Reconnect data cleared");
            PlayerPrefsUtils.Storage.Delete("_lastMatchInfo");
            PreferredLocation = null;
            PreferredObjective = null;
            MMTag = null;
            _popupService.GetReconnection().IsVisible = false;
        }

        public int UpdateQueue { get; private set; }
        public LinkedListNode<IUpdatable> UpdateQueueNode {get; set;}

        /// <summary>
        /// Stops a restart already scheduled after a timeout, so leaving does not start matchmaking
        /// again a second later.
        /// </summary>
        public void Leave()
        {
            if (_restartCoroutine != null)
            {
                _coroutineRunner.Stop(_restartCoroutine);
            }
            _analytics.OnMMStatus((int) _mmTimer.Elapsed.TotalSeconds, null, _regionId, _regionName, AnalyticsDataProvider.MMStatus.left);
            End();
        }

        private Coroutine _reconnectCoroutine;

        /// <summary>
        /// Only one in-game reconnect runs at a time; further calls are ignored until it finishes.
        /// </summary>
        public void ReconnectIngame()
        {
            if (_reconnectCoroutine != null)
            {
                return;
            }

            _reconnectCoroutine = _coroutineRunner.Start(ReconnectIngameCoroutine());
        }

        /// <summary>
        /// Repeats the room join while less than twice the join timeout has passed, judging success
        /// by the Photon state rather than the promise. The check comes before each attempt, so
        /// with timeout 10 an attempt starting at 19 s can run to about 29 s. On failure the
        /// service ends and the error popup sends the player to bootstrap.
        /// </summary>
        public IEnumerator ReconnectIngameCoroutine()
        {
            _popupService.GetReconnection().IsVisible = true;
            _reconnect = true;
            Debug.Log("Reconnect started");
            Stopwatch timer = new Stopwatch();
            timer.Start();
            float timeout = _configService.GetDesignFloat(JoinRoomTimeout, 10);
            float attemptDuration = _configService.GetDesignFloat(JoinRoomAttemptDuration, 2);
            while (timer.Elapsed.TotalSeconds < timeout * 2)
            {
                var promise = new Promise<bool>();
                yield return JoinRoomOnServer(timeout,attemptDuration,promise);
                if (_network.PeerState == ClientState.Joined)
                {
                    Debug.Log("Reconnected to room");
                    _popupService.GetReconnection().IsVisible = false;
                    _reconnectCoroutine = null;
                    yield break;
                }
            }
            End();
            _popupService.GetReconnection().IsVisible = false;
            _reconnectCoroutine = null;
            Debug.LogWarning("ReconnectFailed");
            _popupService.ShowConnectionErrorPopup()
                .Then((button) =>
                {
                    return LeaveToBootstrap.Execute();
                }, (exception) =>
                {
                    LeaveToBootstrap.Execute().Done();
                }).Done();
        }

        public string UiMessage { get; private set; }

        /// <summary>
        /// Both counts come from the current Photon room and are 0 while no room is joined.
        /// </summary>
        public byte ReadyPlayers
        {
            get
            {
                var room = _network.Room;
                if (room == null) return 0;
                return room.PlayerCount;
            }
        }

        public byte TotalPlayers
        {
            get
            {
                var room = _network.Room;
                if (room == null) return 0;
                return room.MaxPlayers;
            }
        }

        public State CurrentState => _state;
    }
}
