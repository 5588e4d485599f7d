/*
 * A service that loads the quality configuration, fills in defaults and applies the current
 * quality level through the selected preset. Load() reads the cached or bundled JSON through
 * CachedFileStorage. Load(bytes, hash) then normalizes the data, builds QualityInfo and writes the
 * data back to the cache. Nothing is applied until SetTags selects a preset, and SetTags needs
 * Load to have run first because it uses the QualityInfo built there. Each level change is clamped
 * and stored, then applied only if it differs from the last applied level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Configs;
using Configs.ConfigSource;
using Core;
using FullMetalMonsters.Meta.Network;
using Newtonsoft.Json.Linq;
using RSG;
using UnityEngine;

namespace Quality
{
	public class QualityManager : Service, IQualityManager
	{
		public const string AssetPath = "Configs/Quality";

		private readonly IResourceFactory   _factory;
		private readonly ISettingsStorage   _settingsStorage;
		private float       _currentLevel;
		private QualityInfo _info;
		private float?      _lastApplied;

		public QualityManager ( IResourceFactory factory, ISettingsStorage settingsStorage )
		{
			_factory = factory;
			_settingsStorage = settingsStorage;
		}

		public static float MinAvailableLevel => -1.0f;
		public static float MaxAvailableLevel => 1.0f;
		public QualitySettings Settings { get; private set; }

		#region IQualityManager

		public virtual float CurrentLevel
		{
			get { return _currentLevel; }
			set
			{
				_currentLevel = value;
				ApplyQuality();
			}
		}

		private void ApplyQuality ()
		{
			// The level is clamped to -1..1 and stored before the preset check, so it is saved
			// even when nothing can be applied yet.
			_currentLevel = Mathf.Clamp( _currentLevel, MinAvailableLevel, MaxAvailableLevel );
			_settingsStorage.Set( "LAST_QUALITY_VALUE", _currentLevel );
			if ( _info?.CurrentPreset == null ) {
				return;
			}
			// Skips repeated work when the level equals the last applied one within Mathf.Epsilon.
			if ( _lastApplied != null && Mathf.Abs( (float)_lastApplied - _currentLevel ) < Mathf.Epsilon ) {
				return;
			}
			_lastApplied = _currentLevel;
			QualityApplier.Apply( Settings, _info.CurrentPreset, _currentLevel );
		}

		public void SetTags ( IEnumerable<string> tags )
		{
			if ( !_info.SetTags( tags ) ) {
				return;
			}
			// Clearing _lastApplied forces the reset level of 0 to be applied to the new preset,
			// even if the level was already 0.
			_lastApplied = null;
			_currentLevel = 0.0f;
			ApplyQuality();
		}

		#endregion IQualityManager

		public string Hash { get; set; }
		public void Load ( byte[] bytes, string hash )
		{
			ThrowIfNotRunning();
			Hash = hash;
			var settings = QualitySettings.Load(Encoding.UTF8.GetString(bytes));
			foreach (var preset in settings.Presets) {
				if (preset.Tags == null) {
					preset.Tags = new List<string>(){"Gameplay", "Meta"};
				}
			}

			// An absent or empty level list is replaced with six names valued 0 to 5. The list is
			// then sorted by value, so FillWithType below adds default entries in ascending level
			// order.
			if (settings.PredefinedLevelNames == null || settings.PredefinedLevelNames.Count == 0) {
				settings.PredefinedLevelNames = new List<SerializableKeyValuePair<string, float>>() {
					new SerializableKeyValuePair<string, float>( "VeryLow", 0 ),
					new SerializableKeyValuePair<string, float>( "Low", 1 ),
					new SerializableKeyValuePair<string, float>( "Medium", 2 ),
					new SerializableKeyValuePair<string, float>( "High", 3 ),
					new SerializableKeyValuePair<string, float>( "VeryHigh", 4 ),
					new SerializableKeyValuePair<string, float>( "Ultra",5 )
				};
			}
			settings.PredefinedLevelNames = settings.PredefinedLevelNames.OrderBy( u => u.Value ).ToList();

			//Fill null properties of quality with default values
			var props = GetAllProperties();
			// Every concrete property type with no entry gets one default instance per level name,
			// so the applier finds entries for each type.
			if (settings.QualityProperties == null) {
				settings.QualityProperties = new List<SerializableKeyValuePair<string, QualityProperty>>();
				foreach (var propertyType in props) {
					FillWithType( settings, propertyType );
				}
			} else {
				foreach (var type in props) {
					if (settings.QualityProperties.Any(u => u.Value.GetType() == type)) {
						continue;
					}
					FillWithType(settings, type);
				}
			}
			// Makes sure DeviceMapping has "PC" and "Unknown" keys, adding them with empty preset
			// lists if needed, so SettingsSelector finds an entry for its fallback model name.
			var s = new HashSet<string>() {"PC", "Unknown"};
			if (settings.DeviceMapping == null) {
				settings.DeviceMapping = new List<SerializableKeyValuePair<string, List<string>>>();
			}
			foreach (var device in s) {
				if (settings.DeviceMapping.FirstOrDefault( u => u.Key == device ) != null) {
					continue;
				}
				settings.DeviceMapping.Add( new SerializableKeyValuePair<string, List<string>>( device,
					new List<string>() ) );
			}
			Settings = settings;
			_info = new QualityInfo( Settings );

			// QualityInfo starts with no tags and therefore no preset, so this only clamps and
			// stores 0.
			CurrentLevel = 0.0f;
			_lastApplied = null;
			// The received bytes and hash are written to the cache, so the next Load() finds them
			// as a local file.
			_factory.CacheTextFile( AssetPath, bytes, hash );
		}

		private static void FillWithType ( QualitySettings ns, Type propertyType )
		{
			foreach ( var name in ns.PredefinedLevelNames ) {
				// Each property type needs a public parameterless constructor. For example, the
				// six default names produce six instances named VeryLow to Ultra, all keyed by the
				// type's simple name.
				var p = (QualityProperty)Activator.CreateInstance( propertyType );
				p.Name = name.Key; 
				ns.QualityProperties.Add( new SerializableKeyValuePair<string,QualityProperty>( propertyType.Name, p ) );
			}
		}

		public static List<Type> GetAllProperties ()
		{
			return XmlConfigSource.GetAllSubTypes( typeof(QualityProperty) )
				.Where( u => !u.IsAbstract ).ToList();
		}

		public bool IsFreezed { get; set; }

		public IPromise Load()
		{
			if (!IsRunning) {
				Begin();
			}

			// Loads only when no hash is set. Data from the bundled resource has an empty hash, so
			// a later call loads again.
			if (string.IsNullOrEmpty(Hash)) {
				Debug.LogFormat( "Loading quality settings" );
				return _factory.LoadCachedTextFile(AssetPath)
					.Then(asset => {
						Load(asset.Item1, asset.Item2);
						Debug.LogFormat("Quality settings loaded");
					},
					exception => {
						Debug.LogErrorFormat("Exception during load quality settings {0}", exception);
					});
			} else {
				return Promise.Resolved();
			}
		}

	}
}
