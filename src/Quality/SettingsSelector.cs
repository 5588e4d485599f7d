/*
 * Picks the device model name from the settings' model mappings and returns, in listed order, the
 * presets that DeviceMapping lists for that model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Quality
{
	internal static class SettingsSelector
	{
		public static List<QualityPreset> GetPresets ( QualitySettings settings )
		{
			var deviceModel = "Unknown";
			deviceModel = SelectModelByMapping( settings);
			Debug.LogFormat("Device model: {0}", deviceModel);
			var preset = settings.DeviceMapping.FirstOrDefault( u => u.Key == deviceModel );
			// A model with no DeviceMapping entry gets an empty preset list, which leaves
			// QualityInfo without a preset.
			if ( preset == null ) {
				Debug.LogWarningFormat( "Can not get quality preset for {0}", deviceModel );                           
				return new List<QualityPreset>();
			}
			Debug.LogFormat( "Available quality presets: {0}", string.Join( ",", preset.Value.Select(name => settings.Presets.First(preset1 => preset1.Name == name)).ToArray() ));
			// Each listed name must match a preset's Name, or First throws
			// InvalidOperationException.
			return preset.Value.Select( name => settings.Presets.First( preset1 => preset1.Name == name ) ).ToList();
		}

		private static string SelectModelByMapping ( QualitySettings settings)
		{
			// The first mapping whose Check passes decides the model. Otherwise the name "Unknown"
			// is used, and QualityManager makes sure it has a DeviceMapping entry.
			foreach ( var modelMapping in settings.DeviceModelMappings ) {
				if ( Check( modelMapping) ) {
					return modelMapping.Model;
				}
			}
			return "Unknown";
		}

		private static bool Check ( DeviceModelMapping modelMapping)
		{
			switch ( modelMapping.Type ) {
				case ModelMapping.Undefined:
					break;
				case ModelMapping.Gpu:
					break;
				case ModelMapping.Resolution:
					break;
				case ModelMapping.GpuAndResolution:
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
			return false;
		}
	}
}
