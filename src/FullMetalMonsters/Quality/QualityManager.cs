/*
 * Loads the quality config, fills in defaults that are missing, and holds a level in -1..1 that is
 * clamped, persisted and applied to the tag-selected preset through QualityApplier. After Load, no
 * preset exists because QualityInfo starts with no tags. The first SetTags that selects a preset
 * resets the level to 0 and applies it. Later CurrentLevel assignments re-apply the preset unless
 * the value matches the last one applied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FullMetalMonsters.Configs;
using static FullMetalMonsters.Configs.ConfigSource;
using FullMetalMonsters.Core;
using RSG;
using UnityEngine;

namespace FullMetalMonsters.Quality
{
    public class QualityManager: Service, IQualityManager
    {
        public const string AssetPath = "Configs/Quality";
        
        /// <summary>
        /// A non-empty hash marks the settings as loaded, so the parameterless Load skips fetching
        /// them again.
        /// </summary>
        public string Hash { get; set; } = String.Empty;
        
        private readonly IResourceFactory _factory;
        private readonly ISettingsStorage _settingsStorage;

        public QualityManager(IResourceFactory factory, ISettingsStorage settingsStorage)
        {
            _factory = factory;
            _settingsStorage = settingsStorage;
        }

        /// <summary>
        /// These bounds drive the clamp here and the normalization in QualityApplier.
        /// </summary>
        public static float MinAvailableLevel => -1f;
        public static float MaxAvailableLevel => 1f;

        public QualitySettings Settings { get; private set; }

        private float _currentLevel;

        /// <summary>
        /// Every assignment runs ApplyQuality, even for an unchanged value; _lastApplied filters
        /// out the repeats.
        /// </summary>
        public virtual float CurrentLevel {
            get => _currentLevel;
            set {
                _currentLevel = value;
                ApplyQuality();
            }
        }

        private void ApplyQuality()
        {
            // Clamping happens before storage, so a value of 1.7 is stored and applied as 1.
            _currentLevel = Mathf.Clamp(_currentLevel, MinAvailableLevel, MaxAvailableLevel);
            // The level is persisted before the preset check, so it is saved even when nothing can
            // be applied yet.
            _settingsStorage.Set("LAST_QUALITY_VALUE", _currentLevel);
            
            if (_info?.CurrentPreset == null)
            {
                return;
            }
            
            
            
            // This skips the work when the level equals the last applied value to within
            // Mathf.Epsilon.
            if (_lastApplied != null && Mathf.Abs(_lastApplied.Value - _currentLevel) < Mathf.Epsilon) {
                return;
            }

            _lastApplied = _currentLevel;
            
            QualityApplier.Apply(Settings, _info.CurrentPreset, _currentLevel);
        }

        private QualityInfo _info;
        /// <summary>
        /// Null means the next ApplyQuality must apply whatever the level is.
        /// </summary>
        private float? _lastApplied;

        public void SetTags(IEnumerable<string> tags) {
            // If no settings are loaded or the preset is unchanged, the current level and applied
            // state are left alone.
            if (_info == null || !_info.SetTags(tags))
            {
                return;
            }

            // A new preset restarts at the middle level 0. Clearing _lastApplied forces the apply
            // even when 0 was the last value.
            _lastApplied = null;
            _currentLevel = 0f;

            ApplyQuality();
        }

        public void Load(byte[] bytes, string hash)
        {
            if (!IsRunning) {
                Begin();
            }
            
            ThrowIfNotRunning();
            
            Hash = hash;

            var content = System.Text.Encoding.UTF8.GetString(bytes);

            var qualitySettings = QualitySettings.Load(content);

            // Presets that lack tags get Gameplay and Meta, the same as the field default.
            foreach (var preset in qualitySettings.Presets) {
                if (preset.Tags == null) {
                    preset.Tags = new List<string>(){"Gameplay","Meta"};
                }
            }

            // An empty or missing list gets six default names valued 0 to 5.
            if (qualitySettings.PredefinedLevelNames == null || qualitySettings.PredefinedLevelNames.Count == 0) {
                qualitySettings.PredefinedLevelNames = new List<SerializableKeyValuePair<string, float>>
                {
                    new SerializableKeyValuePair<string, float>("VeryLow", 0f),
                    new SerializableKeyValuePair<string, float>("Low", 1f),
                    new SerializableKeyValuePair<string, float>("Medium", 2f),
                    new SerializableKeyValuePair<string, float>("High", 3f),
                    new SerializableKeyValuePair<string, float>("VeryHigh", 4f),
                    new SerializableKeyValuePair<string, float>("Ultra", 5f)
                };
            } 
            
            // The names are sorted by value because FillWithType and QualityApplier's ranges
            // depend on ascending level order.
            qualitySettings.PredefinedLevelNames = qualitySettings.PredefinedLevelNames.OrderBy(u => u.Value).ToList();

            var allTypes = GetAllProperties();
            // A missing list gets one entry per level name for each property type. Otherwise only
            // types with no entry at all are filled, and partially listed types stay as
            // configured.
            if (qualitySettings.QualityProperties == null) {
                qualitySettings.QualityProperties = new List<SerializableKeyValuePair<string, QualityProperty>>();

                foreach (var type in allTypes) {
                    FillWithType(qualitySettings, type);
                }

            } else {
                foreach (var type in allTypes) {
                    if (qualitySettings.QualityProperties.Any(u => u.Value.GetType() == type)) {
                        continue;
                    }
                    
                    FillWithType(qualitySettings, type);
                    
                }
            }

            // PC and Unknown always get a mapping, empty if the config lacks one, so
            // SettingsSelector can find them. An empty mapping yields no presets.
            var allDevices = new HashSet<string>();
            allDevices.Add("PC");
            allDevices.Add("Unknown");

            if (qualitySettings.DeviceMapping == null) {
               qualitySettings.DeviceMapping = new List<SerializableKeyValuePair<string, List<string>>>();
            }

                foreach (var device in allDevices) {
                    if (qualitySettings.DeviceMapping.FirstOrDefault(u => u.Key == device) == null)
                        qualitySettings.DeviceMapping.Add(new SerializableKeyValuePair<string, List<string>>(device, new List<string>()));
                }

            Settings = qualitySettings;
            
            // The new QualityInfo has no tags and so no preset. CurrentLevel = 0 therefore only
            // stores the value, and _lastApplied is cleared for the later apply.
            _info = new QualityInfo(Settings);
            CurrentLevel = 0f;
            _lastApplied = null;
        }

        /// <summary>
        /// Each new entry is keyed by the type name and named after one level, with the
        /// constructor's default field values.
        /// </summary>
        private static void FillWithType(QualitySettings ns, Type propertyType)
        {
            foreach (var level in ns.PredefinedLevelNames) {
                var prop = (QualityProperty) Activator.CreateInstance(propertyType);
                prop.Name = level.Key;
                ns.QualityProperties.Add(new SerializableKeyValuePair<string, QualityProperty>(propertyType.Name, prop));

            }
        }

        public static List<Type> GetAllProperties()
        {
            return XmlConfigSource.GetAllSubTypes(typeof(QualityProperty)).Where(u => !u.IsAbstract).ToList();
        }

        public bool IsFreezed { get; set; }

        /// <summary>
        /// Nothing is fetched once Hash is set. The first successful load sets Hash through
        /// Load(bytes, hash).
        /// </summary>
        public IPromise Load()
        {
            if (!IsRunning) {
                Begin();
            }
            
            if (string.IsNullOrEmpty(Hash)) {
                Debug.LogFormat("Loading quality settings");
                return CachedFileStorage.LoadCachedTextFile(_factory, AssetPath)
                    .Then(asset => {
                    Load(asset.Item1, asset.Item2);
                    Debug.LogFormat("Quality settings loaded");
                },
                exception => {
                    Debug.LogErrorFormat("Exception during load quality settings {0}", exception);
                });
            }

            return Promise.Resolved();
        }
    }
}
