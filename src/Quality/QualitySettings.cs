/*
 * Holds the whole quality configuration as a Unity ScriptableObject and builds it from JSON. For
 * each QualityProperties entry, Load picks the concrete QualityProperty subclass from the entry's
 * Key, since the value's fields depend on that type. The other sections deserialize directly into
 * their declared types. GetLevel turns a level name into the numeric value the applier works with.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Configs;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Quality
{
	[Serializable]
	public class QualitySettings : ScriptableObject
	{
		public List<SerializableKeyValuePair<string, float>>          PredefinedLevelNames = new List<SerializableKeyValuePair<string, float>>();
		public List<SerializableKeyValuePair<string, QualityProperty>> QualityProperties = new List<SerializableKeyValuePair<string, QualityProperty>>();
		public List<QualityPreset>                                    Presets = new List<QualityPreset>();
		public List<SerializableKeyValuePair<string, List<string>>> DeviceMapping = new List<SerializableKeyValuePair<string, List<string>>>();
		public RuntimeChangeQuality                                   Runtime = new RuntimeChangeQuality();
		public List<DeviceModelMapping> DeviceModelMappings = new List<DeviceModelMapping>();
		public static QualitySettings Load(string json) {
			var propertiesTypes = QualityManager.GetAllProperties();
			var qSettings = CreateInstance<QualitySettings>();
			var jobj = JObject.Parse(json);
			Debug.LogWarning(string.Join(",", jobj.Properties().Select(u => u.Name).ToArray()));
			// The JSON must contain the keys PredefinedLevelNames, QualityProperties, Presets,
			// DeviceMapping and Runtime. Only DeviceModelMappings is optional; when it is missing,
			// the list stays empty.
			qSettings.PredefinedLevelNames = jobj["PredefinedLevelNames"].ToObject<List<SerializableKeyValuePair<string, float>>>();
			foreach (var kvp in jobj["QualityProperties"]) {
				// The Key must equal the simple name of a concrete QualityProperty type, or First
				// throws.
				var type = kvp["Key"].ToObject<string>();
				//select type by json field
				var value = kvp["Value"].ToObject(propertiesTypes.First(u=>u.Name==type));
				qSettings.QualityProperties.Add(new SerializableKeyValuePair<string, QualityProperty>(type, (QualityProperty)value));
			}
			qSettings.Presets = jobj["Presets"].ToObject<List<QualityPreset>>();
			qSettings.DeviceMapping = jobj["DeviceMapping"].ToObject<List<SerializableKeyValuePair<string, List<string>>>>();
			qSettings.Runtime = jobj["Runtime"].ToObject<RuntimeChangeQuality>();
			if (jobj["DeviceModelMappings"] != null) {
				qSettings.DeviceModelMappings = jobj["DeviceModelMappings"].ToObject<List<DeviceModelMapping>>();
			}
			
			return qSettings;
		}
		public float GetLevel ( string levelName )
		{
			// Throws InvalidOperationException for an unknown level name; if a name appears twice,
			// the first entry's value is used.
			return PredefinedLevelNames.First( u => u.Key == levelName ).Value;
		}
	}
}
