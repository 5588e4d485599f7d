/*
 * Extension methods on ConfigService. They read design variables as typed values with fallbacks,
 * interpolate bot settings by strength, map weapon and dino configs or instances to store entries
 * by BaseId, and scan all weapon or dino configs for maximum stats. They also group entities by
 * ConfigCategory and write each group to the file cache as a BinaryFormatter blob tagged with the
 * config hash. LoadCached reads one such blob back and patches it into the service, starting the
 * service first if it is not running.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Meta.Network;
using FullMetalMonsters.Quality;
using RSG;
using Debug = UnityEngine.Debug;

namespace FullMetalMonsters.Configs
{
    public static class ConfigExtension
    {
        /// <summary>
        /// A missing id, a variable of another type, a null Value, or any exception from the lookup
        /// all give an empty string.
        /// </summary>
        public static string GetDesignString(this ConfigService cfg, string cfgVarId)
        {
            try {
                var value = cfg.Get<DesignVariableConfigData>(cfgVarId)?.Value;
                return value ?? string.Empty;
            } catch (Exception) {
                return string.Empty;
            }
        }

        /// <summary>
        /// Falls back to defaultValue when the id is missing, when Value does not parse, or when
        /// the lookup throws. Parsing uses the invariant culture, so "1.5" gives 1.5 on every
        /// device locale.
        /// </summary>
        public static float GetDesignFloat(this ConfigService cfg, string cfgVarId, float defaultValue)
        {
            try {
                return cfg.Get<DesignVariableConfigData>(cfgVarId)?.GetFloat(defaultValue) ?? defaultValue;
            } catch (Exception) {
                return defaultValue;
            }
        }

        /// <summary>
        /// bool.TryParse accepts "true" or "false" in any letter case, with surrounding whitespace.
        /// Values such as "1" or "yes" return defaultValue.
        /// </summary>
        public static bool GetDesignBool(this ConfigService cfg, string cfgVarId, bool defaultValue = false)
        {
            try {
                return cfg.Get<DesignVariableConfigData>(cfgVarId)?.GetBool(defaultValue) ?? defaultValue;
            } catch (Exception) {
                return defaultValue;
            }
        }
        
        /// <summary>
        /// Goes through the float parser and then truncates toward zero: "2.9" gives 2, "-2.9"
        /// gives -2, and "1e3" gives 1000. DesignVariableConfigData.GetInt, by contrast, rejects
        /// decimals.
        /// </summary>
        public static int GetDesignInt(this ConfigService cfg, string cfgVarId, int defaultValue)
        {
            return (int) GetDesignFloat(cfg, cfgVarId, defaultValue);
        }

        /// <summary>
        /// Sorts bot settings by DefinedStrength and blends the first neighbouring pair whose upper
        /// strength reaches the request. With strengths 0 and 10 and a request of 4, t = (4 - 0) /
        /// (10 - 0) = 0.4. A request below the lowest strength gives a negative t: -5 gives -0.5. A
        /// single entry is returned as is. A request above every strength falls through to the
        /// first entry in unsorted order, and an empty set gives null.
        /// </summary>
        public static BotSettingsConfigData GetBotSettings(this ConfigService cfg, float strength)
        {
            var settings = cfg.GetAll<BotSettingsConfigData>()
                .OrderBy(u => u.DefinedStrength)
                .ToList();

            // ReSharper disable once LoopCanBeConvertedToQuery
            if (settings.Count == 1) return settings[0];
            for (var i = 1; i < settings.Count; i++)
            {
                if (settings[i].DefinedStrength >= strength)
                    return QualityApplier.Lerp(settings[i-1], settings[i],
                        (strength - settings[i-1].DefinedStrength) / (settings[i].DefinedStrength - settings[i-1].DefinedStrength));
            }

            return cfg.GetAll<BotSettingsConfigData>().FirstOrDefault();
        }

        public static StoreWeaponConfigData GetStoreWeaponConfigDataByWeaponInstance(
            this ConfigService cfg,
            WeaponInstance instance
        )
        {
            return GetStoreWeaponConfigDataByWeaponConfigData(cfg, instance.GetData());
        }
        
        /// <summary>
        /// Returns the first available store weapon whose item resolves to a weapon with the same
        /// BaseId, so configs sharing a BaseId map to one store entry. Entries with an empty ItemId
        /// are skipped, null means no match, and with several matches the first one enumerated by
        /// GetAll wins.
        /// </summary>
        public static StoreWeaponConfigData GetStoreWeaponConfigDataByWeaponConfigData(
            this ConfigService cfg,
            WeaponConfigData dataC
        )
        {
            var baseId = dataC.BaseId;
            
            foreach (
                var dataS 
                in cfg.GetAll<StoreWeaponConfigData>()
            )
            {
                if (!dataS.IsAvailable) continue;
                var id = dataS.ItemId;
                if (string.IsNullOrEmpty(id)) continue;
                if(cfg.Get<WeaponConfigData>(id).BaseId != baseId) continue;
                
                return dataS;
            }

            return null;
        }

        /// <summary>
        /// Same BaseId search, but over dino store entries first and then weapon store entries,
        /// with no IsAvailable filter. instance.Data must be an UpgradableEntityConfigData, or the
        /// cast throws.
        /// </summary>
        public static StoreItemConfigData GetUpgradableStoreData(
            this ConfigService cfg,
            EntityInstance instance
        ) 
        {
            var entityConfigDataAttachment = (UpgradableEntityConfigData) instance.Data;

            var baseId = entityConfigDataAttachment.BaseId;

            foreach (
                var dataS 
                in cfg.GetAll<StoreDinoConfigData>().OfType<StoreItemConfigData>().Concat(cfg.GetAll<StoreWeaponConfigData>())
            )
            {
                var id = dataS.ItemId;
                if (string.IsNullOrEmpty(id)) continue;
                var cfgData = cfg.Get<UpgradableEntityConfigData>(id);
                if(cfgData.BaseId != baseId) continue;
                
                return dataS;
            }

            return null;
        }
        
        public static StoreDinoConfigData GetStoreDinoConfigDataByDinoInstance(
            this ConfigService cfg,
            DinoInstance instance
        )
        {
            return GetStoreDinoConfigDataByDinoConfigData(cfg, instance.GetData());
        }

        /// <summary>
        /// Dino counterpart of the weapon search: the first available store dino whose item shares
        /// cfgData's BaseId, or null.
        /// </summary>
        public static StoreDinoConfigData GetStoreDinoConfigDataByDinoConfigData(
            this ConfigService cfg,
            DinoConfigData cfgData
        )
        {
            var baseId = cfgData.BaseId;
            
            foreach (
                var dataS 
                in cfg.GetAll<StoreDinoConfigData>()
            )
            {
                if (!dataS.IsAvailable) continue;
                var id = dataS.ItemId;
                if (string.IsNullOrEmpty(id)) continue;
                if(cfg.Get<DinoConfigData>(id).BaseId != baseId) continue;
                
                return dataS;
            }

            return null;
        }
        
        /// <summary>
        /// Starts at -1, so the result is -1 when there are no weapons. The other scans that start
        /// at -1 use it the same way to mean nothing was found.
        /// </summary>
        public static float GetMaxWeaponDPS(this ConfigService config)
        {
            var maxValue = -1f;
            foreach (var weapon in config.GetAll<WeaponConfigData>())
            {
                if (maxValue < weapon.DPS)
                {
                    maxValue = weapon.DPS;
                }
            }
            return maxValue;
        }

        /// <summary>
        /// Clip damage is Damage × AmmoCount × ShotPelletsCount; for example, 10 damage, 6 rounds
        /// and 8 pellets give 480.
        /// </summary>
        public static float GetMaxWeaponDamageClip(this ConfigService config)
        {
            var max = -1f;
            foreach (var weapon in config.GetAll<WeaponConfigData>())
            {
                var clipDamage = weapon.Damage * weapon.AmmoCount * weapon.ShotPelletsCount;
                if (max < clipDamage)
                {
                    max = clipDamage;
                }
            }
            return max;
        }

        /// <summary>
        /// Same as the overload above, but only weapons with the given BaseId count; the result is
        /// -1 when none match.
        /// </summary>
        public static float GetMaxWeaponDamageClip(this ConfigService config, string baseId)
        {
            var max = -1f;
            foreach (var weapon in config.GetAll<WeaponConfigData>())
            {
                if (weapon.BaseId != baseId)
                {
                    continue;
                }
                var clipDamage = weapon.Damage * weapon.AmmoCount * weapon.ShotPelletsCount;
                if (max < clipDamage)
                {
                    max = clipDamage;
                }
            }
            return max;
        }

        /// <summary>
        /// Starts at float.MinValue rather than -1, so negative selector results are kept. With no
        /// dinos it returns float.MinValue.
        /// </summary>
        public static float GetMaxDinoValue(this ConfigService config, Func<DinoConfigData, float> selector)
        {
            var max = float.MinValue;
            foreach (var dino in config.GetAll<DinoConfigData>())
            {
                var value = selector(dino);
                if (value > max)
                {
                    max = value;
                }
            }
            return max;
        }

        public static float GetMaxDinoHealth(this ConfigService config)
        {
            var maxHealth = -1f;
            foreach (var dino in config.GetAll<DinoConfigData>())
            {
                if (dino.Health > maxHealth)
                {
                    maxHealth = dino.Health;
                }
            }
            return maxHealth;
        }

        /// <summary>
        /// Only dinos with the given BaseId count; the result is -1 when none match.
        /// </summary>
        public static float GetMaxDinoHealth(this ConfigService config, string dinoBaseId)
        {
            var maxHealth = -1f;
            foreach (var dino in config.GetAll<DinoConfigData>())
            {
                if (dino.Health > maxHealth && dino.BaseId == dinoBaseId)
                {
                    maxHealth = dino.Health;
                }
            }
            return maxHealth;
        }

        public static float GetMaxDinoArmor(this ConfigService config, string dinoBaseId)
        {
            var maxArmor = -1f;
            foreach (var dino in config.GetAll<DinoConfigData>())
            {
                if (dino.GetMaxArmor() > maxArmor && dino.BaseId == dinoBaseId)
                {
                    maxArmor = dino.GetMaxArmor();
                }
            }
            return maxArmor;
        }

        public static float GetMaxDinoMoveSpeed(this ConfigService config)
        {
            var maxMoveSpeed = -1f;
            foreach (var dino in config.GetAll<DinoConfigData>())
            {
                if (dino.MoveSpeed > maxMoveSpeed)
                {
                    maxMoveSpeed = dino.MoveSpeed;
                }
            }
            return maxMoveSpeed;
        }

        public static float GetMaxDinoDamage(this ConfigService config)
        {
            var maxDamage = -1f;
            foreach (var dino in config.GetAll<DinoConfigData>())
            {
                if (dino.BiteDamage > maxDamage)
                {
                    maxDamage = dino.BiteDamage;
                }
            }
            return maxDamage;
        }

        public static float GetMaxDinoDamageRange(this ConfigService config)
        {
            var maxRange = -1f;
            foreach (var dino in config.GetAll<DinoConfigData>())
            {
                if (dino.BiteRange > maxRange)
                {
                    maxRange = dino.BiteRange;
                }
            }
            return maxRange;
        }

        /// <summary>
        /// Reads ConfigCategory from the exact runtime class with inherit=false, so each concrete
        /// subclass needs its own attribute. A class without one is logged as an error and filed
        /// under "CommonConfigCategory". Each group keeps the input order.
        /// </summary>
        public static Dictionary<string, List<EntityWithId>> SplitConfig(IEnumerable<EntityWithId> entries)
        {
            var result = new Dictionary<string, List<EntityWithId>>();
            foreach (var entity in entries) 
            {
                var type = entity.GetType();
                var categoryAttributes = type.GetCustomAttributes(typeof(ConfigCategoryAttribute), false);
                if (categoryAttributes.Length != 1) 
                {
                    Debug.LogError($"ConfigType {type.Name} have not ConfigCategory attribute");
                }
                var category = categoryAttributes.Length != 0 ? ((ConfigCategoryAttribute) categoryAttributes[0]).Category : "CommonConfigCategory";

                List<EntityWithId> entities;
                if (!result.TryGetValue(category, out entities)) 
                {
                    result.Add(category, entities = new List<EntityWithId>(1));
                }
                entities.Add(entity);
            }

            return result;
        }

        /// <summary>
        /// Writes one blob per category to Configs/&lt;category&gt;.txt, tagged with hash. Every
        /// type reached through serialized fields must be [Serializable], or Serialize throws.
        /// [NonSerialized] fields are not written and come back null, so PostParse must run after
        /// loading, as Patch does.
        /// </summary>
        public static void CacheConfig(IEnumerable<EntityWithId> entries, string hash)
        {
            var formatter = new BinaryFormatter();
            foreach (var kv in SplitConfig(entries)) 
            {
                var category = kv.Key;
                var data = kv.Value;
                var memoryStream = new MemoryStream();
                formatter.Serialize(memoryStream, data);
                memoryStream.Seek(0, SeekOrigin.Begin);
                CachedFileStorage.CacheTextFile($"Configs/{category}.txt", memoryStream.ToArray(), hash);
                Debug.Log($"[ConfigCache] {category}");
            }
        }

        /// <summary>
        /// The returned promise resolves after the blob is deserialized and patched in with the
        /// hash stored beside it. An exception inside the Then callback rejects the promise instead
        /// of escaping.
        /// </summary>
        public static IPromise LoadCached(this ConfigService cfg, string category, FullMetalMonsters.Core.IResourceFactory factory)
        {
            if (!cfg.IsRunning) cfg.Begin();
            return CachedFileStorage.LoadCachedTextFile(factory, $"Configs/{category}")
                .Then(tuple =>
                {
                    var hash = tuple.Item2;
                    var memoryStream = new MemoryStream(tuple.Item1);
                    var formatter = new BinaryFormatter();
                    var data = (List<EntityWithId>) formatter.Deserialize(memoryStream);
                    cfg.Patch(category, data, hash);
                });
        }
    }
}
