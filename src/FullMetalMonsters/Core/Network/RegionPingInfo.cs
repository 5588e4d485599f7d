using System;

namespace FullMetalMonsters.Core.Network
{
    /// <summary>
    /// A cached ping of one region in milliseconds; 0 means the region did not answer.
    /// </summary>
    [Serializable]
    public class RegionPingInfo
    {
        public string Id;
        public long Ping;
    }
}
