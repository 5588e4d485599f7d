/*
 * Provides map server configs and raw entities by string key, loaded from bytes with a hash. The
 * argument-free Load is marked obsolete as an error, so it cannot be called.
 */
using System.Collections.Generic;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using RSG;

namespace FullMetalMonsters.Meta.Services
{
    public interface IMapsConfigsProvider
    {
        List<MapServerConfig> GetMaps();
        Dictionary<string, EntityWithId> RawConfigs();
        string Hash { get; }
        void Load(byte[] bytes, string hash);
        [System.Obsolete("Use MetaLoader.LoadCachedFile", true)]
        IPromise Load();
    }
}
