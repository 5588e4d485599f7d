/*
 * Keeps the whole settings dictionary as one JSON string in PlayerPrefs and rewrites it after
 * every change through the Changed hook. Loading reads that string. When the string is absent, or
 * fails to deserialize, a fresh dictionary is built by copying any legacy per-key PlayerPrefs
 * entries, and after a failure the result is saved straight away. A float count of seconds since a
 * fixed reference moment is stored beside the data and returned with it from LoadImpl. Subclasses
 * can replace SaveImpl and LoadImpl while Save and Load stay sealed.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using FullMetalMonsters.Meta.Network;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Localization;
using RSG;
namespace FullMetalMonsters.Core.Preferences
{
    class PlayerPrefsSettingsStorage : SettingsStorage, IDisposable
    {
        protected const string DataSaveKey = "FMM.Settings";
        private const string DataSaveTimeKey = "FMM.Settings.Lifetime";

        /// <summary>
        /// Elapsed time from a fixed moment to now, used only as the save stamp.
        /// </summary>
        private TimeSpan Lifetime
        {
            get { return DateTime.UtcNow - new DateTime(2015, 12, 31, 23, 59, 59); }
        }

        /// <summary>
        /// Every mutation serializes and writes the full dictionary, so a run of Set calls writes
        /// once per call.
        /// </summary>
        protected override void Changed()
        {
            Save();
        }

        public sealed override void Save()
        {
            var time = Lifetime;
            var data = Serialize();

            SaveImpl(time, data);
        }

        protected virtual void SaveImpl(TimeSpan time, string data)
        {
            PlayerPrefs.SetString(DataSaveKey, data);
            PlayerPrefs.SetFloat(DataSaveTimeKey, (float)time.TotalSeconds - 1);
        }

        /// <summary>
        /// LoadImpl has already merged the data, so this second Deserialize rewrites the same keys
        /// with the same values.
        /// </summary>
        public sealed override IPromise Load()
        {
            return LoadImpl().Then(tuple =>
            {
                var data = tuple.Item1;
                Deserialize(data);
            });
        }

        /// <summary>
        /// An absent key gives null, so CreateNewSettings can leave it out and later reads fall
        /// back to their defaults.
        /// </summary>
        private object TryGetOldValue(string key, Type t)
        {
            if (!PlayerPrefs.HasKey(key))
            {
                return null;
            }
            return JsonConvert.DeserializeObject(PlayerPrefs.GetString(key), t);
        }

        private object TryGetOldInt(string key)
        {
            if (!PlayerPrefs.HasKey(key))
            {
                return null;
            }
            return PlayerPrefs.GetInt(key);
        }

        private object TryGetOldString(string key)
        {
            if (!PlayerPrefs.HasKey(key))
            {
                return null;
            }
            return PlayerPrefs.GetString(key);
        }

        /// <summary>
        /// Migrates legacy values. A key is copied only if it exists, JSON types are read into
        /// their own classes, and the lists below fix which keys are read as integers and which as
        /// strings.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, object> CreateNewSettings()
        {
            System.Collections.Generic.Dictionary<string, object> ret = new System.Collections.Generic.Dictionary<string, object>();

            System.Type[] jsonTypes = new System.Type[]
            {
                    typeof(SavedLanguage),
                    typeof(MatchSettings),
                    typeof(PlayerProfileProviderBase.CachedProfile),
                    typeof(PlayerProfileProviderBase.CachedSecretKey),
            };

            foreach (var p in jsonTypes)
            {
                var key = PlayerPrefsUtils.GetTypeStorageId(p);
                var val = TryGetOldValue(key, p);
                if (val != null)
                {
                    ret.Add(key, val);
                }
            }

            string[] intKeys = new string[]
            {
                "EnvOverride",
                "MMServerPort",
                "ApplicationConfig.Mode",
                "LogSessionIndex",
                "use_offline_config",
            };
            foreach (var key in intKeys)
            {
                var val = TryGetOldInt(key);
                if (val != null)
                {
                    ret.Add(key, val);
                }
            }

            string[] strKeys = new string[]
            {
                "MasterServerIP",
                "MMServerIP",
                "LogEmail",
                "PathToCurrentSessionLog",
                "PathToPreviousSessionLog",
                "CompletedTutorials",
                "TermsAccepted",
                "BoughtPilotTutorial",
                "BuyingWeaponTutorial",
                "EquipWeaponTutorial",
                "TutorialUpgradingDino",
                "TutorialUpgradingWeapon",
            };
            foreach (var key in strKeys)
            {
                var val = TryGetOldString(key);
                if (val != null)
                {
                    ret.Add(key, val);
                }
            }

            // Works on the live storage through PlayerPrefsUtils.Storage, not on the returned
            // dictionary. The legacy step string is appended to CompletedTutorials after a
            // semicolon, so "A" and "B" give "A;B" and an empty CompletedTutorials gives ";B". The
            // old key is then removed.
            if (PlayerPrefsUtils.Storage.Has("ComplatedContextTutorialStep"))
            {
                PlayerPrefsUtils.Storage.Set("CompletedTutorials",
                    PlayerPrefsUtils.Storage.Get("CompletedTutorials", string.Empty) + ";" + PlayerPrefsUtils.Storage.Get("ComplatedContextTutorialStep", string.Empty));
                PlayerPrefsUtils.Storage.Delete("ComplatedContextTutorialStep");
            }

            return ret;
        }

        protected virtual IPromise<System.Tuple<string, TimeSpan>> LoadImpl()
        {
            NamedLogger.Log("SettingsStorage", "Loading local settings");
            var data = PlayerPrefs.GetString(DataSaveKey);
            if (string.IsNullOrEmpty(data))
            {
                data = JsonConvert.SerializeObject(CreateNewSettings(), SerializerSettings);
            }
            // On a first run with no stored stamp, this reads 0 seconds.
            var time = TimeSpan.FromSeconds(PlayerPrefs.GetFloat(DataSaveTimeKey, 0f));
            try
            {
                Deserialize(data);
            }
            catch (Exception)
            {
                // Any exception leads here, not only malformed JSON. The rebuilt data is saved so
                // that the unreadable string is replaced in PlayerPrefs.
                UnityEngine.Debug.LogError("Deser failed");
                
                data = JsonConvert.SerializeObject(CreateNewSettings(), SerializerSettings);
                Deserialize(data);
                Save();
            }
            NamedLogger.Log("SettingsStorage", "Local settings loaded");
            return Promise<System.Tuple<string, TimeSpan>>.Resolved(new System.Tuple<string, TimeSpan>(data, time));
        }

        /// <summary>
        /// The base call clears the dictionary and saves an empty one. The settings key and every
        /// other PlayerPrefs entry, including the stamp and the legacy keys, are then deleted.
        /// </summary>
        public override void DeleteAll()
        {
            base.DeleteAll();
            PlayerPrefs.DeleteKey(DataSaveKey);
            ClearPlayerPrefs();
        }

        /// <summary>
        /// Disposal writes one last save.
        /// </summary>
        public virtual void Dispose()
        {
            Save();
        }

        public static void ClearPlayerPrefs()
        {
            PlayerPrefs.DeleteAll();
        }
    }
}
