/*
 * Tracks which quality preset is active for the current tags, choosing among the presets
 * SettingsSelector allows for the device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Quality
{
	internal class QualityInfo
	{
		#region Technical

		private readonly QualitySettings           _settings;
		private          string[]                  _tags = new string[0];
		private          List<QualityPreset> _allAvailablePresets;
		public QualityInfo ( QualitySettings settings )
		{
			_settings = settings;
			UpdateCurrentPreset();
		}

		private bool UpdateCurrentPreset ()
		{
			// The preset list is fetched once and reused for every later tag change.
			if ( _allAvailablePresets == null ) {
				_allAvailablePresets = SettingsSelector.GetPresets( _settings );
			}

			// The first preset, in device mapping order, that shares any tag wins. With no match,
			// CurrentPreset keeps its previous value, so the constructor's empty tag array leaves
			// it null.
			var current = _allAvailablePresets.FirstOrDefault( preset => preset.Tags.Any( tag => _tags.Contains( tag ) ) );
			// Returns true only when a different preset was selected.
			if ( current != null && CurrentPreset != current ) {
				CurrentPreset = current;
				return true;
			}
			return false;
		}

		#endregion Technical

		#region Public

		public QualityPreset CurrentPreset
		{
			get; private set;
		}

		public bool SetTags ( IEnumerable<string> tags )
		{
			_tags = tags.ToArray();
			return UpdateCurrentPreset();
		}

		#endregion Public
	}
}
