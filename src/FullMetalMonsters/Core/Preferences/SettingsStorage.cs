/*
 * Key-value settings store backed by one string-to-object dictionary. The constructor publishes
 * this instance as PlayerPrefsUtils.Storage so static callers reach the live store. The typed
 * setters widen numbers before storing them, float to double and int to Int64, which matches what
 * Json.NET produces when it reads numbers back into object slots. Every mutation, and every
 * Get<TClass> of a missing key, calls Changed, which subclasses override to persist. Serialization
 * embeds type names where needed so class-typed values come back as their own types.
 */
using System.Collections.Generic;
using FullMetalMonsters.Core;
using Newtonsoft.Json;
using RSG;
using FullMetalMonsters.Meta.Network;
using Zenject;
using Object = UnityEngine.Object;
using System;
using FullMetalMonsters.Configs;

namespace FullMetalMonsters.Core.Preferences
{
    abstract class SettingsStorage : ISettingsStorage
    {
        public class SettingsBinder : System.Runtime.Serialization.SerializationBinder
        {
            /// <summary>
            /// Tries the name as given, then with the FullMetalMonsters. namespace prefix. For
            /// example, "Foo" falls back to "FullMetalMonsters.Foo", and the result is null if
            /// neither exists.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                var type = Type.GetType(typeName, false);
                if (type != null)
                {
                    return type;
                }
                return Type.GetType("FullMetalMonsters." + typeName);
            }
        }

        [Inject(Optional = true)]
        private ConfigService _configService;
        private Dictionary<string, object> _settings = new Dictionary<string, object>();

        protected SettingsStorage()
        {
            PlayerPrefsUtils.Storage = this;
        }

        protected Dictionary<string, object> All
        {
            get { return _settings; }
        }

        public abstract void Save();
        public abstract IPromise Load();

        public virtual void DeleteAll()
        {
            _settings.Clear();
            Changed();
        }

        public bool Has(string key)
        {
            return _settings.ContainsKey(key);
        }

        public void Delete(string key)
        {
            _settings.Remove(key);
            Changed();
        }

        /// <summary>
        /// A missing key is filled from the config default's JsonValue when one exists, or else
        /// from a new instance, and then stored, so even a read can trigger a save. A stored value
        /// of a different type makes the cast throw.
        /// </summary>
        public TClass Get<TClass>(string id) where TClass : new()
        {
            object val;
            if (_settings.TryGetValue(id, out val))
            {
                return (TClass)val;
            }
            TClass newVal = _configService != null && _configService.Has<SettingsDefaultConfigData>(id)
                ? JsonConvert.DeserializeObject<TClass>(_configService.Get<SettingsDefaultConfigData>(id).JsonValue)
                : new TClass();
            _settings.Add(id, newVal);
            Changed();
            return newVal;
        }

        public TClass Set<TClass>(string id, TClass value)
        {
            return SetImpl(id, value);
        }

        public float Get(string key, float defaultValue)
        {
            // GetImpl returns the default when the stored value is not of the requested type. A
            // value saved through Set(key, int) is an Int64, so Get(key, 1.5f) returns 1.5.
            return (float)GetImpl<double>(key, defaultValue);
        }

        /// <summary>
        /// Booleans are encoded by presence: Set(key, true) stores 1, and Set(key, false) deletes
        /// the key.
        /// </summary>
        public bool Get(string key)
        {
            return Has(key);
        }

        public string Get(string key, string defaultValue)
        {
            return GetImpl<string>(key, defaultValue);
        }

        public int Get(string key, int defaultValue)
        {
            // The value is read as Int64 and narrowed by a cast, so values outside the int range
            // are not preserved.
            return (int)GetImpl<Int64>(key, defaultValue);
        }

        public Int64 Get(string key, Int64 defaultValue)
        {
            return GetImpl<Int64>(key, defaultValue);
        }

        private T GetImpl<T>(string key, T defaultValue)
        {
            if (!Has(key))
            {
                return defaultValue;
            }
            if (!(_settings[key] is T))
            {
                return defaultValue;
            }
            return (T)_settings[key];
        }

        public float Set(string key, float value)
        {
            return (float)SetImpl(key, (double)value);
        }

        public bool Set(string key, bool value)
        {
            if (value)
            {
                Set(key, 1);
            }
            else
            {
                Delete(key);
            }
            return value;
        }

        public string Set(string key, string value)
        {
            return SetImpl(key, value);
        }

        public int Set(string key, int value)
        {
            return (int)SetImpl(key, (Int64)value);
        }

        public Int64 Set(string key, Int64 value)
        {
            return SetImpl(key, value);
        }

        private T SetImpl<T>(string key, T value)
        {
            _settings[key] = value;
            Changed();
            return value;
        }

        /// <summary>
        /// A new settings object is built on each access.
        /// </summary>
        protected JsonSerializerSettings SerializerSettings
        {
            get
            {
                return new JsonSerializerSettings
                {
                    TypeNameHandling = TypeNameHandling.Auto
                };
            }
        }

        protected string Serialize()
        {
            return JsonConvert.SerializeObject(_settings, SerializerSettings);
        }

        protected void Deserialize(string content)
        {
            // Merges into the current dictionary, so keys missing from the content keep their
            // present values.
            var settings = JsonConvert.DeserializeObject<Dictionary<string, object>>(content, SerializerSettings);
            foreach (var p in settings)
            {
                _settings[p.Key] = p.Value;
            }
        }


        /// <summary>
        /// Does nothing by default.
        /// </summary>
        protected virtual void Changed() { }
    }
}
