// Stand-in for Photon's LoadBalancingClient (ExitGames.Client.Photon.LoadBalancing): a client that never reaches a server; connecting fails at once with ExceptionOnConnect.
using System;

namespace ExitGames.Client.Photon.LoadBalancing
{
    public class LoadBalancingClient
    {
        public LoadBalancingClient(string masterAddress, string appId, string gameVersion)
        {
            MasterServerAddress = masterAddress;
        }

        public event Action<EventData> OnEventAction;

        public event Action<OperationResponse> OnOpResponseAction;

        public string MasterServerAddress { get; set; }

        public ClientState State { get; private set; } = ClientState.Uninitialized;

        public DisconnectCause DisconnectedCause { get; private set; } = DisconnectCause.None;

        public Room CurrentRoom
        {
            get { return null; }
        }

        public Player LocalPlayer { get; } = new Player();

        public LoadBalancingPeer loadBalancingPeer { get; } = new LoadBalancingPeer();

        public bool Connect(string userId = null)
        {
            FailToConnect();
            return false;
        }

        public void Disconnect()
        {
            State = ClientState.Disconnected;
        }

        public void Service()
        {
        }

        public void PingMaster()
        {
        }

        public void JoinRoomOnServer(string serverAddress, string roomId, string secret, bool isReconnect)
        {
            FailToConnect();
        }

        public bool OpLeaveRoom()
        {
            return false;
        }

        public bool OpRaiseEvent(byte eventCode, object customEventContent, bool sendReliable, RaiseEventOptions raiseEventOptions = null)
        {
            return false;
        }

        private void FailToConnect()
        {
            State = ClientState.Disconnected;
            DisconnectedCause = DisconnectCause.ExceptionOnConnect;
        }
    }
}
