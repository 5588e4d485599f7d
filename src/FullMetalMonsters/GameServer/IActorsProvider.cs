/*
 * Server-side actor roster: lists active and inactive actor numbers, searches for a number of
 * extra players under a cancellation token, disconnects actors, and reports cheaters with a
 * reason.
 */
using System.Collections.Generic;
using System.Threading;

namespace FullMetalMonsters.GameServer
{
    public interface IActorsProvider
    {
        void FindAdditionalPlayers(CancellationToken token, int count);

        List<byte> ActiveActorsNr { get; }

        List<byte> InactiveActorsNr { get; }

        void Disconnect(byte actorNr);

        void OnCheaterDetected(byte actorNr, string reason);
    }
}
