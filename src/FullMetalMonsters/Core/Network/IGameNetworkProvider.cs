/*
 * Match-level networking: sends data for a list of instance ids along with the sender's id,
 * receives data, and queues spawn requests and self-destruction. It reports ping, sim shift,
 * server sync ticks and averaged network stats, appends to a match result, and raises events for
 * match start, match finish and reconnect data.
 */
using System;
using System.Collections.Generic;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Meta.Ui.PostGameScreen;
using UnityEngine;

namespace FullMetalMonsters.Core.Network
{
    public interface IGameNetworkProvider
    {
        event Action OnMatchStarted;
        event Action<MatchState> OnMatchFinished;
        event Action<PlayerState, uint> OnReconnectDataReceived;

        long Ping { get; }
        long SimShift { get; }

        void SendData(List<byte> idsToSend, byte myId);
        void ReceiveData();
        void AddSpawnRequest(byte playerId, byte hangarId, byte beaconId);
        void DestroySelf(byte instanceId);
        long ServerSyncTicks { get; }
        void GetNetworkStats(out float avgPing, out float avgPacketsPerTick, out float avgLossAndUnordered,out float maxPing);

        void AppendToMatchResult(MatchResultSave result);
    }
}
