// Stand-in for Photon's LoadBalancingClient (ExitGames.Client.Photon.LoadBalancing): connects to the room host listening at the master address in this process (RoomHost), joins a room at the game server's address and passes events both ways inside Service(), which sends the raised events and raises the answers and events received; with no host at the address, connecting fails at once with ExceptionOnConnect.
using System;
using System.Collections.Generic;

namespace ExitGames.Client.Photon.LoadBalancing
{
    public class LoadBalancingClient
    {
        /// <summary>Operation responses and events from the server, in the order Service raises them.</summary>
        private readonly List<object> _received = new List<object>();
        /// <summary>Events raised (on any thread) that Service sends to the room.</summary>
        private readonly List<KeyValuePair<byte, object>> _toSend = new List<KeyValuePair<byte, object>>();
        private RoomHost _host;
        private string _roomId;

        public LoadBalancingClient(string masterAddress, string appId, string gameVersion)
        {
            MasterServerAddress = masterAddress;
        }

        public event Action<EventData> OnEventAction;

        public event Action<OperationResponse> OnOpResponseAction;

        public string MasterServerAddress { get; set; }

        public string UserId { get; set; }

        public ClientState State { get; private set; } = ClientState.Uninitialized;

        public DisconnectCause DisconnectedCause { get; private set; } = DisconnectCause.None;

        public Room CurrentRoom { get; private set; }

        public Player LocalPlayer { get; } = new Player();

        public LoadBalancingPeer loadBalancingPeer { get; } = new LoadBalancingPeer();

        public bool Connect(string userId = null)
        {
            UserId = userId ?? UserId;
            if (RoomHost.At(MasterServerAddress) == null)
            {
                FailToConnect();
                return false;
            }
            State = ClientState.JoinedLobby;
            DisconnectedCause = DisconnectCause.None;
            return true;
        }

        public void Disconnect()
        {
            OpLeaveRoom();
            Dropped(DisconnectedCause);
        }

        public void Service()
        {
            KeyValuePair<byte, object>[] sending;
            lock (_toSend)
            {
                sending = _toSend.ToArray();
                _toSend.Clear();
            }
            foreach (var raised in sending)
            {
                _host?.Raise(_roomId, LocalPlayer.ID, raised.Key, raised.Value);
            }
            while (_received.Count > 0)
            {
                var item = _received[0];
                _received.RemoveAt(0);
                if (item is OperationResponse response)
                {
                    OnOpResponseAction?.Invoke(response);
                }
                else
                {
                    OnEventAction?.Invoke((EventData)item);
                }
            }
        }

        public void PingMaster()
        {
            _received.Add(new OperationResponse { OperationCode = 200 });
        }

        /// <summary>The join's answer (operation 226) comes before the events that the room sends on joining.</summary>
        public void JoinRoomOnServer(string serverAddress, string roomId, string secret, bool isReconnect)
        {
            var host = RoomHost.At(serverAddress);
            if (host == null)
            {
                FailToConnect();
                return;
            }
            var at = _received.Count;
            var code = host.Join(this, roomId, secret, out var actorNumber);
            _received.Insert(at, new OperationResponse { OperationCode = 226, ReturnCode = code });
            if (code == 0)
            {
                _host = host;
                _roomId = roomId;
                LocalPlayer.ID = actorNumber;
                CurrentRoom = new Room();
                State = ClientState.Joined;
            }
        }

        public bool OpLeaveRoom()
        {
            if (_host == null)
            {
                return false;
            }
            _host.Left(_roomId, LocalPlayer.ID);
            _host = null;
            CurrentRoom = null;
            State = ClientState.JoinedLobby;
            return true;
        }

        public bool OpRaiseEvent(byte eventCode, object customEventContent, bool sendReliable, RaiseEventOptions raiseEventOptions = null)
        {
            if (_host == null)
            {
                return false;
            }
            lock (_toSend)
            {
                _toSend.Add(new KeyValuePair<byte, object>(eventCode, customEventContent));
            }
            return true;
        }

        internal void Receive(EventData data)
        {
            _received.Add(data);
        }

        /// <summary>The connection is gone: nothing more is received from it.</summary>
        internal void Dropped(DisconnectCause cause)
        {
            _host = null;
            CurrentRoom = null;
            _received.Clear();
            lock (_toSend)
            {
                _toSend.Clear();
            }
            State = ClientState.Disconnected;
            DisconnectedCause = cause;
        }

        private void FailToConnect()
        {
            State = ClientState.Disconnected;
            DisconnectedCause = DisconnectCause.ExceptionOnConnect;
        }
    }
}
