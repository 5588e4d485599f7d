/*
 * Plain data holder grouping one match's server endpoints, identifiers, finish time and match
 * parameters.
 */
using System;

namespace FullMetalMonsters.Core.Network
{
    public class MatchServerInfo
    {
        public string MasterServerAddress;
        public string GameServerAddress;
        public string MatchId;
        public byte MyId;
        public DateTime MatchFinishTime;
        public MatchParameters MatchParameters;
    }
}
