/*
 * Mutable per-beacon match state. Config and SpawnPointsUsed are marked NonSerialized, so runtime
 * serialization carries only the id, team, capture and score fields.
 */
using System;

namespace FullMetalMonsters.Core
{
    [Serializable]
    public class BeaconState
    {
        public byte CapturingTeamId;

        [NonSerialized]
        public BeaconConfig Config;

        public byte Id;

        [NonSerialized] public byte SpawnPointsUsed;
        public byte TeamId;
        public ushort TicksToCapture;
        public byte TicksToScore;
    }
}
