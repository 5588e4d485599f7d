/*
 * Sends a spawn request for a player id as a bool promise and exposes an Update method.
 */
using RSG;

namespace FullMetalMonsters.Core
{
    public interface INetworkService
    {
        IPromise<bool> SendSpawnRequest(int playerId);

        void Update();
    }
}
