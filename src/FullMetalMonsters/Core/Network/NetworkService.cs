/*
 * Wraps a Photon LoadBalancingClient as the online network provider: it connects to a master
 * server, sends LZ4-wrapped events and turns incoming events into queued match data and typed
 * callbacks. The update service calls DoUpdate each tick, which pumps the client, tracks
 * disconnects and counts ticks since anything last arrived; every received event or operation
 * response resets that count. Match data collects in a list that callers drain with
 * GetReceivedData, and a stopwatch started by the match start event backs LocalTicks. PingMaster
 * reuses the same client, so it ends any current session before measuring a round trip to another
 * address.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Popups;
using LZ4;
using RSG;
using UnityEngine;
using UnityEngine.Assertions;
using Zenject;
using Debug = UnityEngine.Debug;

namespace FullMetalMonsters.Core.Network
{
	public class NetworkService : Service, INetworkProvider, IUpdatable
	{
		public event Action<NetworkEvent, object> OnDataReceived;

        public event Action OnDisconnectError;

		/// <summary>
		/// Stays zero from Begin or a match finish until the next match start event restarts the
		/// stopwatch.
		/// </summary>
		public long LocalTicks => _localTimer.Elapsed.Ticks;

		public ClientState PeerState
		{
			get { return _networkClient.State; }
		}

		public Room Room
		{
			get { return _networkClient.CurrentRoom; }
		}

		public byte PlayerId
		{
			get { return (byte)_networkClient.LocalPlayer.ID; }
		}

		/// <summary>
		/// Exponential moving averages in bytes, each new packet weighted 0.1: an average of 100
		/// and a 200-byte packet give 110.
		/// </summary>
		public long AvgReceivePacketSize { get; private set; }
		public long AvgSendPacketSize { get; private set; }

        public event Action<EventData> OnEventReceived;
        public event Action<byte[]> OnReconnectDataReceived;
        public event Action OnGameNotExist;
        public event Action OnSwitchToRejoin;
        public event Action<OperationResponse> OnOpRespose;

		private bool IsConnectionLost { get; set; }
		/// <summary>
		/// Counts DoUpdate ticks since the last event or operation response arrived, not packets
		/// actually lost.
		/// </summary>
		public int SubsequentPacketsLost { get; private set; }

        public event Action OnConnectionLost;

		public void SetMasterServer(string serverAddress)
		{
			_selectedMasterServer = serverAddress;
		}

        private ISerializer _serializer = new DefaultSerializer();
        private Stopwatch _localTimer = new Stopwatch();
	    private List<byte[]> _fromServerDtos = new List<byte[]>();

	    [Inject] private IGeneralPopupService _popupService;
		[Inject] private CoroutineRunner _coroutineRunner;
	    [Inject] private ConfigService _configService;

	    /// <summary>
	    /// Thresholds in update ticks: reaching the first marks the connection lost, reaching the
	    /// second shows the bad-connection popup; Begin reloads the second from design config.
	    /// </summary>
	    private int _maxSubsequentPacketsLost = 180;
        private int _badConnectionPacketsCount = 180;

		private LoadBalancingClient _networkClient;
		private IUpdateService _updateService;

		private IPromise<MatchParameters> _matchParamsRequest;

        [Inject]
		public NetworkService(GameEnvConfig config, FastUpdateService updateService)
		{
			_selectedMasterServer = config.PhotonServerAddress;
			_networkClient = new LoadBalancingClient(_selectedMasterServer, config.PhotonAppId, config.PhotonGameVersion);
            _networkClient.OnEventAction += OnEventResponse;
            _networkClient.OnOpResponseAction += OnOperationRespose;
			_updateService = updateService;
			_updateService.AddToUpdateQueue(this);
		}

        [Inject] private IProfileProvider _profileProvider;

		public override void Begin()
		{
			base.Begin();
			
			// A stored MasterServerIP preference overrides the configured or SetMasterServer
			// address.
			string masterServerIp = PlayerPrefsUtils.Storage.Get("MasterServerIP", _selectedMasterServer);
			
			_networkClient.MasterServerAddress = masterServerIp;
			_networkClient.Connect(_profileProvider.Profile.PlayerId);
			_localTimer.Stop();
			_localTimer.Reset();

			SubsequentPacketsLost = 0;
			_maxSubsequentPacketsLost = 180;
		    // The design value is truncated to whole ticks, so 30.7 becomes 30.
		    _badConnectionPacketsCount = (int)_configService.GetDesignFloat("TimeToBadConnectionIcon", 30f);
        }

        public override void End()
        {
            base.End();
            // Hides the bad-connection popup so it does not stay up after the session ends.
            _networkClient.Disconnect();
            _popupService.BadConnection(false);
        }

		public override void Dispose()
		{
			base.Dispose();
			_updateService.RemoveFromUpdateQueue(this);
		}

		private int _mmPlayersCount;
		private string _selectedMasterServer;
		/// <summary>
		/// Static, so one delay in milliseconds applies to every instance; while it is positive,
		/// both sending and queueing of received match data are deferred.
		/// </summary>
		private static int _additionalDelay;

		public static void SetAdditionalDelay(int ms)
		{
			_additionalDelay = ms;
		}

		private Coroutine _pingCoroutine;
		private Promise<long> _promise;

		/// <summary>
		/// Only one ping runs at a time: a new call stops the previous coroutine and resolves its
		/// still-pending promise with 0. The promise resolves with elapsed DateTime ticks, or 0
		/// when no reply arrives within timeout seconds.
		/// </summary>
		public Promise<long> PingMaster(string address, float timeout = 1)
		{
			if (_pingCoroutine != null)
			{
				_coroutineRunner.Stop(_pingCoroutine);
				if (_promise.CurState == PromiseState.Pending)
				{
					_promise.Resolve(0);
				}
			}
			
			Debug.LogWarning("Pinging " + address);
			_promise = new Promise<long>();
			_pingCoroutine = _coroutineRunner.Start(PingCoroutine(_promise, address, timeout));
			return _promise;
		}

		private IEnumerator PingCoroutine(Promise<long> pingPromise, string address, float timeout)
		{
			// Any live session is ended first, and the coroutine waits frame by frame until the
			// client reports Disconnected, which works because DoUpdate keeps pumping the client.
			if (_networkClient.State != ClientState.Disconnected && _networkClient.State != ClientState.Uninitialized)
			{
				End();

				while (_networkClient.State != ClientState.Disconnected && _networkClient.State != ClientState.Uninitialized)
				{
					yield return new WaitForEndOfFrame();
				}
			}
			
			Debug.LogWarning("Connecting to " + address);
			
			_networkClient.MasterServerAddress = address;
			_networkClient.Connect();
			var TimeAtStart = DateTime.Now;
			// Both waits measure from TimeAtStart, so timeout bounds connecting and the reply
			// together, not each separately.
			while (((TimeSpan)(DateTime.Now - TimeAtStart)).TotalSeconds < timeout &&
			       _networkClient.State != ClientState.JoinedLobby)
			{
				yield return new WaitForEndOfFrame();
			}
			var TimeAtPingSend = DateTime.Now;
			// If the lobby was not reached in time, no ping is sent, pingReceived stays false and
			// the result stays 0.
			if (_networkClient.State == ClientState.JoinedLobby)
				_networkClient.PingMaster();

			bool pingReceived = false;
			long result = 0;
			Action<OperationResponse> pingReceiver = resp =>
			{
				// An operation response with code 200 counts as the reply; the time is recorded
				// only while the promise is still pending.
				if (resp.OperationCode == 200)
				{
					pingReceived = true;
					if (pingPromise.CurState == PromiseState.Pending)
						result = DateTime.Now.Ticks - TimeAtPingSend.Ticks;
				}
			};

			OnOpRespose += pingReceiver;

			while (((TimeSpan)(DateTime.Now - TimeAtStart)).TotalSeconds < timeout && !pingReceived)
			{
				yield return new WaitForEndOfFrame();
			}

			OnOpRespose -= pingReceiver;

			// The ping connection is torn down and one more frame passes before the promise is
			// resolved.
			End();

			yield return new WaitForEndOfFrame();

			if (pingPromise.CurState == PromiseState.Pending)
			{
				pingPromise.Resolve(result);
			}
		}

		private void OnEventResponse(EventData obj)
		{
			// Any incoming event shows the link is alive, so the silence counter restarts.
			SubsequentPacketsLost = 0;
			OnEventReceived?.Invoke(obj);
			byte key = obj.Code;
			// Every event reaches OnEventReceived, but only codes defined in NetworkEvent are
			// unpacked and routed.
			if (Enum.IsDefined(typeof(NetworkEvent), (int) key))
			{
				NetworkEvent eventCode = (NetworkEvent) obj.Code;
				byte[] data = null;
				// Payloads sit under parameter key 245, LZ4-wrapped as SendData produces them; an
				// event without that key leaves data null.
				if (obj[(byte) 245] != null)
				{
					var arr = (byte[]) obj[(byte) 245];
					data = LZ4Codec.Unwrap(arr, 0);
				}
				if (eventCode == NetworkEvent.MatchData)
				{
					AvgReceivePacketSize = Mathf.RoundToInt(AvgReceivePacketSize * 0.9f + 0.1f * (data?.Length ?? 0));
					if (_additionalDelay > 0)
					{
						// With a delay set, the payload is queued after the delay converted to
						// seconds: 150 ms gives 0.15 s.
						_coroutineRunner.ExecuteAfterSeconds(() => { _fromServerDtos.Add(data); }, _additionalDelay * 0.001f);
					}
					else
					{
						var q = data.Length;
						_fromServerDtos.Add(data);
					}
				}

				if (eventCode == NetworkEvent.ReconnectData)
				{
					// Queued match data is dropped before the reconnect snapshot is handed on.
					_fromServerDtos.Clear();
					Debug.Log("Network Service: Reconnect data received");
					OnReconnectDataReceived?.Invoke(data);
				}

				// A repeated start event does not restart a timer that is already running.
				if (eventCode == NetworkEvent.MatchStarted && !_localTimer.IsRunning)
				{
					_localTimer.Restart();
				}

				if (eventCode == NetworkEvent.MatchFinished)
				{
					_localTimer.Stop();
					_localTimer.Reset();
				}

				// These three event types are decoded as UTF-8 text and passed as strings; all
				// others pass raw bytes.
				switch (eventCode)
				{
					case NetworkEvent.MatchParameters:
					case NetworkEvent.MatchFinished:
					case NetworkEvent.MatchPlayersChanged:
						
						var str = System.Text.Encoding.UTF8.GetString(data);
						Core.Utils.SafeInvoke(OnDataReceived, eventCode, str);
						break;
					default:
						Core.Utils.SafeInvoke(OnDataReceived, eventCode, data);
						break;
				}
			}
		}

		private void OnOperationRespose(OperationResponse obj)
		{
			SubsequentPacketsLost = 0;
			// An operation 226 response with return code 32758 raises OnGameNotExist and one with
			// 32749 raises OnSwitchToRejoin; OnOpRespose fires afterwards for every response.
			if (obj.OperationCode == 226)
			{
				if (obj.ReturnCode == 32758)
				{
                    OnGameNotExist?.Invoke();
                }

                if (obj.ReturnCode == 32749)
                {
                    OnSwitchToRejoin?.Invoke();
                }
			}

            OnOpRespose?.Invoke(obj);
		}

		public void SendData(byte[] data, NetworkEvent code, bool reliable)
		{
            {
				// Outside a joined room the data is dropped without notice.
				if (_networkClient.State != ClientState.Joined)
				{
					return;
				}
                
				byte[] packed = LZ4Codec.Wrap(data, 0, int.MaxValue);
				// The send average uses the compressed size.
				AvgSendPacketSize = Mathf.RoundToInt(AvgSendPacketSize * 0.9f + 0.1f * packed.Length);
				if (_additionalDelay > 0)
				{
					_coroutineRunner.ExecuteAfterSeconds(() => { _networkClient.OpRaiseEvent((byte) code, packed, reliable); },
						_additionalDelay * 0.001f);
				}
				else
				{
					_networkClient.OpRaiseEvent((byte) code, packed, reliable);
				}
			}
		}

		public void JoinRoomOnServer(string roomId, string serverAddress, string secret, bool isReconnect)
		{
            // The client method takes the server address before the room id.
            _networkClient.JoinRoomOnServer(serverAddress, roomId, secret, isReconnect);

			SubsequentPacketsLost = 0;
		}

		/// <summary>
		/// Hands over the whole list and starts a new one, so the caller owns the returned data and
		/// later arrivals go into the fresh list.
		/// </summary>
		public List<byte[]> GetReceivedData()
		{
			var retVal = _fromServerDtos;
			_fromServerDtos = new List<byte[]>();
			return retVal;
		}

		public void DoUpdate(float delta)
		{
			// The client is pumped before the IsRunning check, so it keeps processing while the
			// service is stopped; the state waits in PingCoroutine rely on this.
			_networkClient.Service();
			if (!IsRunning)
				return;
			// While running and disconnected, the cause and the peer's command log are logged on
			// each tick; server-logic disconnects log as errors, others as exceptions.
			if (_networkClient.State == ClientState.Disconnected)
			{
				var str =
					$"Cause: {_networkClient.DisconnectedCause}|{_networkClient.loadBalancingPeer.CommandLogToString()}";
				if (_networkClient.DisconnectedCause == DisconnectCause.DisconnectByServerLogic)
					Debug.LogError(str);
				else
					Debug.LogException(new Exception(str));
				// Only these causes raise OnDisconnectError; other causes are only logged.
				switch (_networkClient.DisconnectedCause)
				{
					case DisconnectCause.ExceptionOnConnect:
					case DisconnectCause.TimeoutDisconnect:
					case DisconnectCause.Exception:
					case DisconnectCause.MaxCcuReached:
						OnDisconnectError?.Invoke();
						break;
				}
			}

			// A disconnect counts as bad at once; inside a room it takes
			// _badConnectionPacketsCount silent ticks, 30 with the default design value.
			var isBadConnection = _networkClient.State == ClientState.Disconnected || (_networkClient.State == ClientState.Joined &&
		        SubsequentPacketsLost >= _badConnectionPacketsCount);
			
			_popupService.BadConnection(isBadConnection);
			
			var prevState = IsConnectionLost;
			IsConnectionLost = (_networkClient.State == ClientState.Disconnected || (_networkClient.State == ClientState.Joined &&
			                                                  SubsequentPacketsLost >= _maxSubsequentPacketsLost));
			
			// OnConnectionLost fires once, on the change from connected to lost, and queued match
			// data is discarded at that moment.
			if (IsConnectionLost && !prevState)
			{
				_fromServerDtos.Clear();
				Core.Utils.SafeInvoke(OnConnectionLost);
			}
			
			// Incremented last, so a tick whose Service call delivered data still sees zero in the
			// checks above.
			SubsequentPacketsLost++;
		}
		public int UpdateQueue { get; private set; }
		public LinkedListNode<IUpdatable> UpdateQueueNode { get; set; }

		public void LeaveRoom()
		{
			_networkClient.OpLeaveRoom();
		}

		public void LocationLoaded()
		{
			// Raises event code 3 reliably with no payload and restarts the tick count, so loading
			// time is not counted as silence.
			_networkClient.OpRaiseEvent(3, null, true, null);
			SubsequentPacketsLost = 0;
		}
	}
}
