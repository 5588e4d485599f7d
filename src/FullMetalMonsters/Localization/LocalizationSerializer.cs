/*
 * Converts between LocalizationSource and JSON text: an object of locales, each mapping keys to
 * strings. Save casts its argument to LocalizationSource, so any other ILocalizationSource
 * implementation throws InvalidCastException.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace FullMetalMonsters.Localization {
    public static class LocalizationSerializer {
        
        public static ILocalizationSource Create() {
            return new LocalizationSource();
        }

        public static ILocalizationSource Load(string text) {
            return new LocalizationSource(
                JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(text));
        }

        public static string Save(ILocalizationSource source) {
            return JsonConvert.SerializeObject(((LocalizationSource) source).Map);
        }
    }
}
