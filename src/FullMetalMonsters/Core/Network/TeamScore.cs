/*
 * Holds one team's score, which MatchState sends in 16 bits (0 to 65535).
 */
using System;

namespace FullMetalMonsters.Core.Network
{
    [Serializable]
    public class TeamScore
    {
        public ushort Score;
    }
}
