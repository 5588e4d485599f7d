/*
 * Runs the match logic in-process and acts as the network provider for an offline match, in which
 * the local player is always actor 1 and the state is always Joined. The service also fills the
 * match's roles of event sender, actor provider and logger. Player input from SendData and match
 * output from AddToSendQueue wait in two lock-guarded lists. SendEvents, run on a scheduler
 * interval, feeds player data into the match and dispatches match output to ProcessDataFromServer,
 * which mirrors the online event handling into the same queue and callbacks. The match's finish
 * event ends the service.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;
using FullMetalMonsters.Configs;
using FullMetalMonsters.GameServer;
using FullMetalMonsters.Matchmaking.Protocol;
using FullMetalMonsters.Meta;
using FullMetalMonsters.Meta.Services;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Meta.Ui.PostGameScreen;
using Grpc.Core;
using UnityEngine;
using Zenject;
using Debug = UnityEngine.Debug;

namespace FullMetalMonsters.Core.Network
{
	public class OfflineNetworkService : Service, INetworkProvider, IEventsSender, IActorsProvider, IMatchLogger
	{
		public AndroidClientMultithreadedScheduler _scheduler;
		private Game_TDM _matchLogic;
		private MatchParameters _matchParameters;
		private Stopwatch _timer;
		
		public List<byte[]> GetReceivedData()
		{
			var retVal = _fromServerDtos;
			_fromServerDtos = new List<byte[]>();
			return retVal;
		}

		/// <summary>
		/// Player data is queued uncompressed and SendEvents later passes it to the match logic as
		/// actor 1; the reliable flag is ignored.
		/// </summary>
		public void SendData(byte[] data, NetworkEvent code, bool reliable)
		{
			lock (_receiveLock)
			{
				AvgReceivePacketSize = Mathf.RoundToInt(AvgReceivePacketSize * 0.9f + 0.1f * (data?.Length ?? 0));
				_dataFromMatch.Add(new KeyValuePair<byte, object>((byte) code, data));
			}
		}

		public event Action<NetworkEvent, object> OnDataReceived;

		private int _playerIdToAdd = 1;
		
		/// <summary>
		/// The timer starts in the constructor, so LocalTicks counts from service creation until a
		/// match finish resets it.
		/// </summary>
		public long LocalTicks => _timer.Elapsed.Ticks;

		public event Action OnDisconnectError;
		
		public ClientState PeerState
		{
			get { return ClientState.Joined; }
		}

		public Room Room
		{
			get { return null; }
		}

		public byte PlayerId
		{
			get { return 1; }
		}

		public long AvgReceivePacketSize { get; private set; }
		public long AvgSendPacketSize { get; private set; }

		public event Action<EventData> OnEventReceived;
        public event Action<byte[]> OnReconnectDataReceived;
        public event Action OnGameNotExist;
        public event Action<OperationResponse> OnOpRespose;

        /// <summary>
        /// Always zero, because nothing is measured offline.
        /// </summary>
        public int SubsequentPacketsLost => 0;

        public event Action OnConnectionLost;

        private ISerializer _serializer = new DefaultSerializer();

		private List<IDisposable> _disposables = new List<IDisposable>();
		
		private List<byte[]> _fromServerDtos = new List<byte[]>();
		private List<KeyValuePair<byte, object>> _dataToClient = new List<KeyValuePair<byte, object>>();
		private List<KeyValuePair<byte, object>> _dataFromMatch = new List<KeyValuePair<byte, object>>();
		/// <summary>
		/// _sendLock guards match output in _dataToClient and _receiveLock guards player input in
		/// _dataFromMatch; scheduler callbacks and outside callers both touch these lists.
		/// </summary>
		private object _sendLock = new object();
		private object _receiveLock = new object();

		[Inject]
		public OfflineNetworkService(Dispatcher disp,
		    ConfigService config, 
		    IMapsConfigsProvider mapsConfigs, 
		    MatchParameters parameters, 
		    DisposableCoroutineRunner coroutineRunner)
		{
			// This scheduler runs SendEvents and the match's timed work, built on the injected
			// coroutine runner.
			_scheduler = new AndroidClientMultithreadedScheduler(coroutineRunner);
			
			_disp = disp;
			_matchParameters = parameters;
			_timer = new Stopwatch();
			_timer.Start();
			var mapsConverted = new Dictionary<string, EntityWithId>();
			mapsConfigs.GetMaps().ForEach(el => { mapsConverted.Add(el.Id, el); });
			var matchSettings =  new GameSettings{UseDeltaCompression = false};
			// The objective picks the match class, and this service is passed in three times to
			// fill the sender, actor provider and logger roles.
			if (_matchParameters.MatchConfig.Objective == MatchObjective.TDM)
			{
				_matchLogic = new Game_TDM(config.RawConfigs(), mapsConverted, _matchParameters, _scheduler, this, this, this, matchSettings);
			}
			else if (_matchParameters.MatchConfig.Objective == MatchObjective.DOM)
			{
				_matchLogic = new Conquest(config.RawConfigs(), mapsConverted, _matchParameters, _scheduler, this, this, this, matchSettings);
			}
			else if (_matchParameters.MatchConfig.Objective == MatchObjective.FFA)
			{
				_matchLogic = new Game_FFA(config.RawConfigs(), mapsConverted, _matchParameters, _scheduler, this, this, this, matchSettings);
			}
			else if (_matchParameters.MatchConfig.Objective == MatchObjective.Endless)
			{
				_matchLogic = new Game_Endless(config.RawConfigs(), mapsConverted, _matchParameters, _scheduler, this, this, this, matchSettings);
			}

			_matchLogic.InitiateMatch();
			// The result and finish handlers are attached only after InitiateMatch.
			_matchLogic.OnMatchResultReady += OnMatchResultReceived;
			_matchLogic.OnMatchFinished += End;

			// SendEvents pumps both queues on a repeating schedule and the match start runs once,
			// later; End disposes both handles.
			_disposables.Add(_scheduler.ScheduleOnInterval(SendEvents, 100, 10));
			_disposables.Add(_scheduler.Schedule(_matchLogic.MatchStarted, 2000));

			// Dispose is tied to a Disposer component on a new GameObject and runs when that
			// component raises OnDisposed.
			var obj = new GameObject();
			var disposer = obj.AddComponent<Disposer>();
			disposer.OnDisposed += Dispose;
		}

		[Inject] private Dispatcher _disp; 
		[Inject(Optional = true)] private BattleCalculationService.BattleCalculationServiceClient _battleCalculationService;
		private CalculatedBattleResultDto _battleResultDto;
		[Inject] private IProtocolMetaProvider _metaProvider;

		private void OnMatchResultReceived(BattleResultDto result)
		{
			// Battles with an empty id, or without a profile server (offline mode), are not sent
			// for server calculation. The ready message is logged either way.
			if (result.BattleId != "" && _battleCalculationService != null)
			{
				// The calculated result is stored in _battleResultDto when the reply arrives
				// through the dispatcher; failures are only logged.
				_battleCalculationService.BattleFinishedAsync(result, _metaProvider.GetMetadata())
                    .Handle(_disp, _battleCalculationService, (CalculatedBattleResultDto resp, Metadata meta) =>
                    {
                        _battleResultDto = resp;
                    }, (Exception ex, Metadata meta) =>
                    {
                        Debug.LogException(ex);
                    });
			}
			InfoFormat("MatchResultReady");
		}

		public void AppendToMatchResult(MatchResultSave result)
		{
			result.IsLocal = true;
			// A non-empty match id marks the locally simulated match as online.
			result.IsOnline = !string.IsNullOrEmpty(_matchParameters.MatchId);
		}

		public override void End()
		{
			base.End();
			// Also runs when the match raises OnMatchFinished.
			_matchLogic.Dispose();
			_disposables.ForEach(d => d.Dispose());
			_disposables.Clear();
			_scheduler.Dispose();
		}

		private void SendEvents()
		{
			// Each queue is drained and cleared inside the same lock, so items added meanwhile
			// wait for the lock and are not lost between the loop and Clear.
			lock (_sendLock)
			{
				foreach (var data in _dataToClient)
				{
					_disp.Invoke(()=>{ProcessDataFromServer(data);});
				}
				_dataToClient.Clear();
			}

			lock (_receiveLock)
			{
				foreach (var data in _dataFromMatch)
				{
					_matchLogic.ProcessDataFromPlayer(1, data.Value);
				}
				_dataFromMatch.Clear();
			}
		}

		private void ProcessDataFromServer(KeyValuePair<byte, object> dataFromMatch)
		{
			// Match output is wrapped as EventData with the payload under key 245, the shape the
			// online service receives, so OnEventReceived listeners see one format; the payload
			// here is not LZ4-wrapped.
			var eventData = new EventData
			{
				Code = dataFromMatch.Key,
				Parameters = new Dictionary<byte, object>{{245, dataFromMatch.Value}}
			};

			OnEventReceived?.Invoke(eventData);

			byte key = eventData.Code;
			if (Enum.IsDefined(typeof(NetworkEvent), (int) key))
			{
				NetworkEvent netCode = (NetworkEvent) eventData.Code;
				if (netCode == NetworkEvent.MatchData)
				{
					var data = (byte[]) eventData[245];
					AvgReceivePacketSize = Mathf.RoundToInt(AvgReceivePacketSize * 0.9f + 0.1f * (data?.Length ?? 0));
					_fromServerDtos.Add(data);
				}
				
				if (netCode == NetworkEvent.ReconnectData)
				{
					OnReconnectDataReceived?.Invoke((byte[])eventData[245]);
				}
				
				// The timer already runs from construction, so a start event restarts it only
				// after a finish event has reset it.
				if (netCode == NetworkEvent.MatchStarted && !_timer.IsRunning)
				{
					_timer.Restart();
				}

				if (netCode == NetworkEvent.MatchFinished)
				{
					_timer.Stop();
					_timer.Reset();
				}

				switch (netCode)
				{
					case NetworkEvent.MatchParameters:
					case NetworkEvent.MatchFinished:
                    case NetworkEvent.MatchPlayersChanged:
						// The three text events pass the match's object unchanged instead of
						// decoding UTF-8 bytes.
						Core.Utils.SafeInvoke(OnDataReceived, netCode, dataFromMatch.Value);
						break;
					default:
						Core.Utils.SafeInvoke(OnDataReceived, netCode, (byte[])eventData[245]);
						break;
				}
			}
		}

		public void AddToSendQueue(byte eventCode, object data, int? actorId, bool reliable)
		{
			lock (_sendLock)
			{
				// Actor id and reliability are ignored; every message goes to the single local
				// player.
				_dataToClient.Add(new KeyValuePair<byte, object>(eventCode, data));
			}
		}

		public void FindAdditionalPlayers(System.Threading.CancellationToken token, int count)
		{
		
		}

		/// <summary>
		/// Each get builds a new list, with actor 1 as the only active actor.
		/// </summary>
		public List<byte> ActiveActorsNr => new List<byte> {1};
		public List<byte> InactiveActorsNr => new List<byte>();

		public void Disconnect(byte actorNr)
		{
			ErrorFormat("Trying to disconnect self from offline");
		}
		
		public void OnCheaterDetected(byte actorNr, string reason)
		{
			_disp.Invoke(()=>{Debug.LogError("I'm a cheater in offline match!!!" + reason);});
		}

		public void InfoFormat(string format, params object[] args)
		{
			
			_disp.Invoke(()=>{Debug.LogFormat(format, args);});
		}

		public void ErrorFormat(string format, params object[] args)
		{
			_disp.Invoke(()=>{Debug.LogErrorFormat(format, args);});
		}

		public void Exception(Exception ex)
		{
			_disp.Invoke(()=>{Debug.LogException(ex);});
		}

		public void Flush()
		{
			
		}
		
		public void SetMasterServer(string serverAddress)
		{
			
		}

		public void FakeReconnect()
		{
			// Simulates a rejoin by removing actor 1 from the match and adding it again.
			_matchLogic.ActorLeft(1);
			_matchLogic.ActorJoined(1);
		}

		public void FakeAdditionalPlayer()
		{
			// Stops adding players once the id counter passes 10.
			if (_playerIdToAdd > 10)
			{
				return;
			}
			
			_scheduler.Schedule(() =>
			{
                // The new network player copies the first player's config and pilot count and
                // joins the first bot's team, and that bot is disabled in its place.
                var main = _matchParameters.Players[0];
                var bot = _matchParameters.Players.Find(el => el.PlayerType == PlayerType.Bot);
                var newPlayer = new MatchPlayer
                {
                    Id = (byte) _playerIdToAdd,
                    Config = main.Config,
                    PilotsCount = main.PilotsCount,
                    PlayerId = "Additional" + _playerIdToAdd,
                    PlayerType = PlayerType.Network,
                    Team = bot.Team
                };
                _matchParameters.Players.Add(newPlayer);
                bot.IsDisabled = true;
				_matchLogic.MatchParametersChanged(_matchParameters, (byte)_playerIdToAdd, bot.Id);
				// The id is copied because the inner task runs after the increment below;
				// capturing the field instead would make the next id leave.
				var playerId = _playerIdToAdd;
                _scheduler.Schedule(() =>
                {
                    _matchLogic.ActorLeft((byte) playerId);
                }, 100);
				_playerIdToAdd++;
			}, 100);
		}
	}
}
