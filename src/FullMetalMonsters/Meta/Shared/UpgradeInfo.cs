using System;

namespace FullMetalMonsters.Meta.Shared
{
    /// <summary>
    /// A running timed upgrade: the item finishes its upgrade at untilStamp (Unix seconds, UTC).
    /// </summary>
    [Serializable]
    public class UpgradeInfo
    {
        public string ItemUid;
        public long untilStamp;
        public PlayerCountable SkipPrice;
    }
}
