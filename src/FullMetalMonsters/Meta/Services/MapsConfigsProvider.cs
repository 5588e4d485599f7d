/*
 * Holds the map server configs parsed from a config text blob. The blob is either pushed in
 * through Load(bytes, hash) or read from a cached local file by Load(). Both paths end in the
 * byte-parsing Load, which records the hash, clears the shared list and refills it. Once the hash
 * is non-empty, later calls to Load() return an already resolved promise. GetMaps hands out the
 * live list itself, and RawConfigs copies it into a dictionary keyed by Id.
 */
using System.Collections.Generic;
using System.IO;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.Network;
using RSG;
using UnityEngine;

namespace FullMetalMonsters.Meta.Services
{
    internal class MapsConfigsProvider : IMapsConfigsProvider
    {
        internal const string ConfigPath = "Configs/MapsConfig";
        private readonly IResourceFactory _factory;
        private readonly List<MapServerConfig> _configs = new List<MapServerConfig>();
        /// <summary>
        /// Empty until a load sets it; Load() checks whether it is empty to decide whether loading
        /// is still needed.
        /// </summary>
        public string Hash { get; private set; } = string.Empty;

        public MapsConfigsProvider(IResourceFactory factory)
        {
            _factory = factory;
        }

        public List<MapServerConfig> GetMaps()
        {
            return _configs;
        }
        
        public void Load(byte[] bytes, string hash)
        {
            Hash = hash;
            NamedLogger.Log(nameof(MapsConfigsProvider), $"New config hash {hash}");
            NamedLogger.Log(nameof(MapsConfigsProvider), $"Clearing old config data");
            _configs.Clear();
            NamedLogger.Log(nameof(MapsConfigsProvider), $"Reading new config data");
            using (var reader = new StreamReader(new MemoryStream(bytes)))
            {
                // Each parsed entry is cast to MapServerConfig, so an entry of another type throws
                // InvalidCastException after the old data was already cleared.
                ConfigSource.Load(reader).Data().ForEach(el => _configs.Add((MapServerConfig) el));
            }
            NamedLogger.Log(nameof(MapsConfigsProvider), $"Data loaded");
        }

        public IPromise Load()
        {
            NamedLogger.Log(nameof(MapsConfigsProvider), $"Start loading config");
            if (!string.IsNullOrEmpty(Hash))
            {
                NamedLogger.Log(nameof(MapsConfigsProvider), $"Skip loading: config loaded, hash {Hash}");
                return Promise.Resolved();
            }
            NamedLogger.Log(nameof(MapsConfigsProvider), $"Loading config from {ConfigPath}");
            return CachedFileStorage.LoadCachedTextFile(_factory, ConfigPath)
                .Then(tuple =>
                {
                    Load(tuple.Item1, tuple.Item2);
                    NamedLogger.Log(nameof(MapsConfigsProvider), $"Local config loaded");
                }).Catch(Debug.LogException);
        }

        public Dictionary<string, EntityWithId> RawConfigs()
        {
            var dic = new Dictionary<string, EntityWithId>();
            foreach (var sectorServerConfig in _configs)
            {
                // Dictionary.Add throws if two configs share an Id.
                dic.Add(sectorServerConfig.Id, sectorServerConfig);
            }
            return dic;
        }
    }
}
