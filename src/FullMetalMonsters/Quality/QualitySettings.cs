/*
 * Holds the parsed quality config. Load builds it from JSON, converting each property entry to the
 * QualityProperty subtype whose class name equals the entry's Key. GetLevel turns a level name
 * into its numeric value, which the applier and manager use for ranges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FullMetalMonsters.Configs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace FullMetalMonsters.Quality
{
    [Serializable]
    public class QualitySettings: ScriptableObject
    {
        public static QualitySettings Load(string json)
        {
            var allTypes = QualityManager.GetAllProperties();
            
            var result = CreateInstance<QualitySettings>();
            
            var jObj = JObject.Parse(json);

            // This logs the config's top-level key names.
            Debug.LogWarning(string.Join(",", jObj.Properties().Select(u => u.Name)));
            
            // Only DeviceModelMappings is treated as optional below; the other sections are read
            // without a presence check.
            result.PredefinedLevelNames = jObj["PredefinedLevelNames"].ToObject<List<SerializableKeyValuePair<string, float>>>();

            foreach (var qp in jObj["QualityProperties"]) {
                var key = qp["Key"].ToObject<string>();
                // The Key must match a class name exactly; First throws InvalidOperationException
                // when no type matches.
                var val = qp["Value"].ToObject(allTypes.First(u => u.Name == key));
                result.QualityProperties.Add(new SerializableKeyValuePair<string, QualityProperty>(key, (QualityProperty)val));
            }

            result.Presets = jObj["Presets"].ToObject<List<QualityPreset>>();
            result.DeviceMapping = jObj["DeviceMapping"].ToObject<List<SerializableKeyValuePair<string, List<string>>>>();
            result.Runtime = jObj["Runtime"].ToObject<RuntimeChangeQuality>();
            
            if (jObj["DeviceModelMappings"] != null) {
                result.DeviceModelMappings = jObj["DeviceModelMappings"].ToObject<List<DeviceModelMapping>>();
            }
            
            return result;
        }
        
        public List<SerializableKeyValuePair<string, float>> PredefinedLevelNames = new List<SerializableKeyValuePair<string, float>>();

        /// <summary>
        /// Each key is a property type name, and each value is one level-named variant of that
        /// type.
        /// </summary>
        public List<SerializableKeyValuePair<string, QualityProperty>> QualityProperties = new List<SerializableKeyValuePair<string, QualityProperty>>();

        public List<QualityPreset> Presets = new List<QualityPreset>();

        /// <summary>
        /// Each pair maps a device model name to preset names, and their order sets preset
        /// priority.
        /// </summary>
        public List<SerializableKeyValuePair<string, List<string>>> DeviceMapping = new List<SerializableKeyValuePair<string, List<string>>>(); 
        
        public RuntimeChangeQuality Runtime = new RuntimeChangeQuality();
        
        public List<DeviceModelMapping> DeviceModelMappings = new List<DeviceModelMapping>();
        
        /// <summary>
        /// This looks up a level by name; with the default names, "High" returns 3. First throws
        /// for an unknown name.
        /// </summary>
        public float GetLevel(string levelName)
        {
            return PredefinedLevelNames.First(u => u.Key == levelName).Value;
        }
    }
}
