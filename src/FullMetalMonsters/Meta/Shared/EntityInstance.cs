using System;
using FullMetalMonsters.Configs;

namespace FullMetalMonsters.Meta.Shared
{
    /// <summary>
    /// An owned monster or weapon. Only Uid, DataId and PurchaseType are saved; Data is the config
    /// entry bound to DataId after loading (PlayerProfileUtils.SetConfigs).
    /// </summary>
    [Serializable]
    public abstract class EntityInstance
    {
        public string Uid;
        public string DataId;
        /// <summary>
        /// One of Constants.PurchaseSource.
        /// </summary>
        public string PurchaseType;

        [NonSerialized]
        public EntityWithId Data;

        public override string ToString()
        {
            return $"{GetType().Name} {Uid} ({DataId})";
        }
    }
}
