/*
 * Match HUD driven by the caller: panel switches, a speed label, elapsed time and the player list
 * for an ally team, with events for the respawn-other and leave-match buttons.
 */
using System;
using FullMetalMonsters.Core.Network;

namespace FullMetalMonsters.UI
{
    public interface IMatchUIView
    {
        bool SpawnPanelEnabled { set; }
        bool GameplayUIEnabled { set; }
        bool DominationModeUIEnabled { set; }
        string SpeedLabel { set; }
        event Action OnRespawnOtherClicked;
        event Action OnLeaveMatchClicked;
        void SetTimePassed(float value);
        void SetPlayers(GameState gameState, MatchParameters mp, byte allyTeamId);
    }
}
