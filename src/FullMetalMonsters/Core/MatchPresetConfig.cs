/*
 * Preset hierarchy for match setup. Every preset has initial spawn points; the team and
 * free-for-all subclasses add nothing, and the conquest preset adds beacon configs.
 */
using System.Collections.Generic;

namespace FullMetalMonsters.Core
{
    public class MatchPresetConfig
    {
        public List<SpawnPointConfig> InitialSpawnPoints = new List<SpawnPointConfig>();
    }

    public class TeamDeathMatch : MatchPresetConfig
    {
    }

    public class FreeForAllMatch : MatchPresetConfig
    {
    }

    public class ConquestPresetConfig : MatchPresetConfig
    {
        public List<BeaconConfig> BeaconConfigs = new List<BeaconConfig>();
    }
}
