/*
 * Holds every config entity in one map keyed by id and serves lookups by id and by type. Load
 * replaces the whole map from raw config bytes, writes the per-category cache, then runs PostParse
 * on each entity so references resolve against the complete map. Patch swaps in one category's
 * entities and, when it brings any, reruns PostParse over all of them. Get and GetAll check the
 * running state, and Load starts the service if needed.
 */
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.Network;
using RSG;
using System.Collections.Generic;
using System.IO;
using Zenject;

namespace FullMetalMonsters.Configs
{
    public class ConfigService : Service
    {
        public string Hash { get; private set; } = string.Empty;
		public const string ConfigXmlPath = "Configs/Config";

        private readonly IResourceFactory _factory;
        /// <summary>
        /// Id to entity for all loaded data. Ids must be unique across categories, because Add
        /// throws on a duplicate.
        /// </summary>
        private readonly Dictionary<string, EntityWithId> _configs = new Dictionary<string, EntityWithId>();
        /// <summary>
        /// Category to the entities last patched in for it, so the next Patch of that category can
        /// first remove exactly those ids.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, EntityWithId>> _cached = new Dictionary<string, Dictionary<string, EntityWithId>>();

        [Inject]
        public ConfigService(IResourceFactory factory)
        {
            _factory = factory;
        }

        public ConfigService() : this(new ImmediateFactory())
        {}

        /// <summary>
        /// Clears the entities but keeps _cached and Hash. A later Patch of a known category then
        /// removes ids that are already gone, which Remove ignores.
        /// </summary>
        public override void End()
        {
            _configs.Clear();
            base.End();
        }

        /// <summary>
        /// Replaces all entities with those read from bytes. A duplicate id in the data makes Add
        /// throw part-way through.
        /// </summary>
        public void Load(byte[] bytes, string hash)
        {
            if (!IsRunning) Begin();
            ThrowIfNotRunning();

            Hash = hash;

            NamedLogger.Log(nameof(ConfigService), "New config hash " + hash);
            NamedLogger.Log(nameof(ConfigService), "Clearing old config data");
            _configs.Clear();
						
			NamedLogger.Log(nameof(ConfigService), "Reading new config data");
            using (var reader = new StreamReader(new MemoryStream(bytes)))
            {
                ConfigSource.Load(reader).Data().ForEach(el => _configs.Add(el.Id, el));
            }
            // The cache is written from the freshly read entities before PostParse fills their
            // [NonSerialized] resolved fields.
            ConfigExtension.CacheConfig(_configs.Values, hash);
			
			NamedLogger.Log(nameof(ConfigService), "Parse new config data");
			// PostParse starts only after every entity is in the map, so any entity can look up
			// any other id; BotMatchPreset, for example, resolves its dino ids here.
			foreach(var entity in _configs.Values)
			{
				entity.PostParse(_configs);
			}

			NamedLogger.Log(nameof(ConfigService), "Data loaded");
		}

        /// <summary>
        /// Unlike Get, this does not check the running state.
        /// </summary>
        public bool Has<T>(string id)
        {
            return _configs.ContainsKey(id) && _configs[id] is T;
        }

        /// <summary>
        /// Returns null for an unknown id instead of throwing.
        /// </summary>
        public EntityWithId Get(string id)
        {
            ThrowIfNotRunning();
            _configs.TryGetValue(id, out EntityWithId result);
            return result;
        }

		/// <summary>
		/// Return null if id was not found or dynamic cast fails
		/// </summary>
        public T Get<T>(string id) where T : EntityWithId
        {
            return Get(id) as T;
        }

	    /// <summary>
	    /// Same lookup as Get&lt;T&gt;, without the running-state check.
	    /// </summary>
	    public T GetUnsafe<T>(string id) where T : EntityWithId
	    {
		    _configs.TryGetValue(id, out var entity);
		    return entity as T;
	    }
	    
	    /// <summary>
	    /// Scans every entity and builds a new list on each call. Results come in the map's
	    /// enumeration order, which is not sorted.
	    /// </summary>
	    public List<T> GetAll<T>() where T : class
        {
            ThrowIfNotRunning();
            var result = new List<T>();
            foreach (var element in _configs.Values)
            {
                if (element is T t) result.Add(t);
            }
            return result;
        }

        /// <summary>
        /// Returns the live map, not a copy, so changes made through it alter the service's data.
        /// </summary>
        public Dictionary<string, EntityWithId> RawConfigs()
	    {
		    return _configs;
	    }

	    /// <summary>
	    /// Ids recorded for this category are removed first, then the new entities go into both
	    /// maps. A new id that already exists from Load or from another category makes Add throw.
	    /// An empty list only removes the old entities and skips PostParse.
	    /// </summary>
	    public void Patch(string category, List<EntityWithId> entityWithIds, string hash)
        {
            NamedLogger.Log(nameof(ConfigService), "Start patch " + category);
		    Hash = hash;
		    if (_cached.TryGetValue(category, out var cache))
		    {
			    foreach (var entityWithId in cache)
			    {
				    _configs.Remove(entityWithId.Key);
			    }
			    cache.Clear();
		    }
		    else
		    {
			    _cached.Add(category, cache = new Dictionary<string, EntityWithId>());
		    }
            foreach (var entityWithId in entityWithIds)
            {
                cache.Add(entityWithId.Id, entityWithId);
                _configs.Add(entityWithId.Id, entityWithId);
            }
            // PostParse reruns over every entity, not just the new ones, so older entities that
            // reference patched ids pick up the new objects.
            if (entityWithIds.Count > 0)
            {
                foreach (var pair in _configs)
                {
                    pair.Value.PostParse(_configs);
                }
            }
			NamedLogger.Log(nameof(ConfigService), $"Patched {category} with {entityWithIds.Count} entities");
		}
    }
}
