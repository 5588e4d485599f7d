/*
 * Links a match objective mode to its presets, whose list starts empty.
 */
using System.Collections.Generic;
using FullMetalMonsters.Core.Network;

namespace FullMetalMonsters.Core
{
    public class MatchObjectiveConfig
    {
        public MatchObjective Mode;
        public List<MatchPresetConfig> Presets = new List<MatchPresetConfig>();
    }
}
