/*
 * Wrapper over the Photon LoadBalancing client. It sends byte payloads tagged with a NetworkEvent
 * code, reliably or not, returns received payloads through GetReceivedData, and exposes client
 * state, room, player id, local ticks, average packet sizes and the count of consecutive lost
 * packets. Events report received data, raw Photon events, operation responses, reconnect data, a
 * missing game, disconnect errors and lost connection. It is IDisposable, so its owner disposes
 * it.
 */
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;
using UnityEngine;

namespace FullMetalMonsters.Core.Network
{
    public interface  INetworkProvider:IDisposable
    {
        List<byte[]> GetReceivedData();
        void SendData(byte[] data, NetworkEvent code, bool reliable);
        event Action<NetworkEvent, object> OnDataReceived;
        long LocalTicks { get; }
        event Action OnDisconnectError;
        ClientState PeerState { get; }
        Room Room { get; }
        byte PlayerId { get; }
 
        long AvgReceivePacketSize { get; }
        long AvgSendPacketSize { get; }
        event Action<EventData> OnEventReceived;
        event Action<byte[]> OnReconnectDataReceived;
        event Action OnGameNotExist;
        event Action<OperationResponse> OnOpRespose;
        int SubsequentPacketsLost { get; }
        event Action OnConnectionLost;
        void SetMasterServer(string serverAddress);
    }
}
