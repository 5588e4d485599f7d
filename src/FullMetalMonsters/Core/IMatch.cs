/*
 * Match lifecycle contract: start, finish, leave or destroy a match, request player spawns as
 * promises, and query the locally controlled player, its id and team, the preset config and
 * elapsed match time. PlayerDied reports a player's death to the match, and beaconId defaults to 0
 * when a spawn request gives none.
 */
using RSG;
using Zenject;

namespace FullMetalMonsters.Core
{
    public interface IMatch
    {
        bool IsCountdownEnded { get; }
        bool IsRunning { get; }

        void StartMatch();
        void Finish();
        void Leave();
        void DestroySelf();

        IPromise RequestPlayerSpawn(byte playerId, byte hangarId, byte beaconId = 0);

        PlayerState GetPlayerControlled();
        byte GetPlayerControlledId();
        byte GetPlayerTeam();
        MatchPresetConfig GetPresetConfig();

        float MatchTimePassed { get; }

        void PlayerDied(PlayerState deadoneKey);
    }
}
