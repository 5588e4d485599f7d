/*
 * Stores translations as a map from locale name to a key-to-string map, and hands out ILocale
 * views over one inner map. Reads and additions on the outer map lock on Map; the inner maps are
 * used without that lock. GetLocale falls back to the English map, then to an empty one.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FullMetalMonsters.Localization {
   internal class LocalizationSource : ILocalizationSource {
        internal readonly Dictionary<string, Dictionary<string, string>> Map;
        private HashSet<string> _keys;

        public LocalizationSource() {
            Map = new Dictionary<string, Dictionary<string, string>>();
        }

        public LocalizationSource(Dictionary<string, Dictionary<string, string>> map) {
            Map = map;
        }

        private Dictionary<string, string> Get(string locale) {
            lock (Map) {
                return !Map.TryGetValue(locale, out Dictionary<string, string> dictionary) ? null : dictionary;
            }
        }

        public IEnumerable<string> Keys {
            get {
                lock (Map) {
                    // The union of keys across all locales, built on first access and cached.
                    // Entries added later by Add are not included.
                    return _keys ?? (_keys = new HashSet<string>(Map.Values.SelectMany(u => u.Keys)));
                }
            }
        }

        public IEnumerable<string> Locales => Map.Keys;

        private class LocaleImpl : EmptyLocale {
            private readonly Dictionary<string, string> _map;
            public override IEnumerable<string> Keys => _map.Keys;
            public LocaleImpl(Dictionary<string, string> map) {
                _map = map;
            }

            public override string GetString(string key, params object[] args) {
                if (string.IsNullOrEmpty(key)) {
                    return string.Empty;
                }
                // A missing key falls back to EmptyLocale, which returns the key itself. For
                // example, "title" with no entry gives back "title".
                string format = _map.TryGetValue(key, out var value) ? value : base.GetString(key, args);
                // With no args the text is returned as is, so literal braces stay intact. With
                // args, string.Format fills {0}, {1}…; for example, "Level {0}" with 3 gives
                // "Level 3".
                if (args.Length == 0)
                    return format;
                return string.Format(format, args);
            }
        }

        public ILocale GetLocale(string locale) {
            // The fallback key is the enum name "English".
            var map = Get(locale) ?? Get(SystemLanguage.English.ToString());
            if (map != null)
                return new LocaleImpl(map) {MainText = locale};
            Debug.LogWarning("Can not found locale " + locale);
            return new LocaleImpl(new Dictionary<string, string>()) {MainText = locale};
        }

        public void Add(string locale, string key, string value) {
            var dictionary = Get(locale);
            if (dictionary == null) {
                lock (Map) {
                    Map.Add(locale, dictionary = new Dictionary<string, string>());
                }
            }

            dictionary[key] = value;
        }
    }
}
