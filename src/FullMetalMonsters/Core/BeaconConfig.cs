/*
 * Static beacon data: position, radius and an initially empty list of linked spawn points.
 */
using System.Collections.Generic;
using FullMetalMonsters.Core;

namespace FullMetalMonsters.Core
{
    public class BeaconConfig
    {
        public Vector3Shared Position;
        public float Radius;
        public List<SpawnPointConfig> SpawnPoints = new List<SpawnPointConfig>();
    }
}
