/*
 * Migrates serialized player profiles to the current format. Static converters tagged with
 * UpdateVersion are found by reflection and stored in a table keyed by source and target version.
 * Update chains them from the stored version up to the target, then deserializes the JSON as
 * PlayerProfile. Each converter parses the previous shape and reserializes an anonymous object
 * whose property names become the new JSON keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FullMetalMonsters.Meta.Shared
{
    public class ProfileUpdater
    {
        [AttributeUsage(AttributeTargets.Method)]
        public class UpdateVersionAttribute : Attribute
        {
            public int From;
            public int To;
        }

        /// <summary>
        /// Keyed by the (From, To) pair. A duplicate pair makes Add throw inside the static
        /// constructor, which fails type initialization.
        /// </summary>
        private static readonly Dictionary<KeyValuePair<int,int>, MethodInfo> Updaters = new Dictionary<KeyValuePair<int, int>, MethodInfo>();

        static ProfileUpdater()
        {
            // Only static methods taking and returning a string and carrying the attribute
            // qualify; both public and private ones count.
            foreach (var method in typeof(ProfileUpdater).GetMethods(
                    BindingFlags.Public | 
                    BindingFlags.NonPublic |
                    BindingFlags.Static)
                .Where(u => u.ReturnType == typeof(string))
                .Where(u =>
                {
                    var parameterInfos = u.GetParameters();
                    return parameterInfos.Length == 1 && parameterInfos[0].ParameterType == typeof(string);
                })
                .Where(u => u.GetCustomAttributes(typeof(UpdateVersionAttribute), false).Length != 0)
                )
            {
                var attribute = (UpdateVersionAttribute) method.GetCustomAttributes(typeof(UpdateVersionAttribute), false)[0];
                Updaters.Add(new KeyValuePair<int, int>(attribute.From, attribute.To), method);
            }
        }

        /// <summary>
        /// Default target version used by the two-argument Update.
        /// </summary>
        public const int WorkedVersion = 2;

        public static PlayerProfile Update(string json, int version)
        {
            return Update(json, version, WorkedVersion);
        }

        public static PlayerProfile Update(string json, int version, int targetVersion)
        {
            // For version 0 and target 2, Convert01 moves the JSON to 1, Convert12 moves it to 2,
            // and then it is deserialized. A version already at or above the target skips
            // conversion entirely.
            while (version < targetVersion)
            {
                // First throws InvalidOperationException when no converter starts at the current
                // version.
                var updater = Updaters.First(u => u.Key.Key == version);
                version = updater.Key.Value;
                json = (string) updater.Value.Invoke(null, new object[]{json});
            }
            return JsonConvert.DeserializeObject<PlayerProfile>(json);
        }

        [UpdateVersion(From = 0, To = 1)]
        private static string Convert01(string json)
        {
            var jObject = JObject.Parse(json);
            // Hangar is flattened from its Equipped list, and UpgradesTimers key/value entries
            // become UpgradeInfo records with no skip price.
            return JsonConvert.SerializeObject(new
            {
                Nickname = jObject["Nickname"].ToObject<string>(),
                Hangar = jObject["Hangar"]["Equipped"].ToObject<List<DinoInstance>>(),
                Storage = jObject["Storage"].ToObject<PlayerStorage>(),
                Wallet = jObject["Wallet"].ToObject<List<PlayerCountable>>(),
                UpgradesTimers = jObject["UpgradesTimers"].Select(u => new UpgradeInfo()
                {
                    ItemUid = u["Key"].ToObject<string>(),
                    untilStamp = u["Value"].ToObject<long>(),
                    SkipPrice = null
                }).ToList(),
            });
        }

        [UpdateVersion(From = 1, To = 2)]
        private static string Convert12(string json)
        {
            var jObject = JObject.Parse(json);
            var model = new
            {
                Nickname = jObject["Nickname"].ToObject<string>(),
                Hangar = jObject["Hangar"].ToObject<List<DinoInstance>>(),
                Storage = jObject["Storage"].ToObject<PlayerStorage>(),
                Wallet = jObject["Wallet"].ToObject<List<PlayerCountable>>(),
                UpgradesTimers = jObject["UpgradesTimers"].Select(u => new UpgradeInfo()
                {
                    ItemUid = u["ItemUid"].ToObject<string>(),
                    untilStamp = u["untilStamp"].ToObject<long>(),
                    SkipPrice = null
                }).ToList(),
            };
            // Ensures an ID_PILOTS_COUNT entry of at least 1: a missing entry is added with value
            // 1, and a smaller value is raised to 1.
            var pilotCountable = model.Wallet.FirstOrDefault(u => u.Key == "ID_PILOTS_COUNT");
            if (pilotCountable == null)
            {
                model.Wallet.Add(new PlayerCountable()
                    {Key = "ID_PILOTS_COUNT", Value = 1});
            }
            else if (pilotCountable.Value < 1)
            {
                pilotCountable.Value = 1;
            }
            return JsonConvert.SerializeObject(model);
        }
    }
}
