using System;
using System.Collections.Generic;
using FullMetalMonsters.Core;

namespace FullMetalMonsters.Configs
{
    /// <summary>
    /// A location as the match server sees it (Configs/MapsConfig); Id is the location name.
    /// </summary>
    [Serializable]
    [ConfigCategory("CommonConfigCategory")]
    public class MapServerConfig : EntityWithId
    {
        public List<MatchObjectiveConfig> ObjectivesConfig = new List<MatchObjectiveConfig>();
    }
}
