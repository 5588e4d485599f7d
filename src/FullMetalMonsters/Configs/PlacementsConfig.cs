/*
 * Config entry that pairs a placement id string with an in-game Placements value.
 */
using System;

namespace FullMetalMonsters.Configs
{
    [Serializable, ConfigCategory("CommonConfigCategory")]
    public class PlacementsConfig : EntityWithId
    {
        public string PlacementId;
        public Placements PlacementInGame;
    }
}
