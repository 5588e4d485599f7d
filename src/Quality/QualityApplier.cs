/*
 * Turns a quality level in the manager's -1..1 range into concrete quality property values and
 * applies them. For each property a preset lists, it takes the settings entries of that type
 * between the preset's minimum and maximum level names. It maps the level onto their level values
 * and finds the two neighbouring entries around it. It then applies a property built between those
 * two entries. Lerp blends public int, float and bool fields by reflection for interpolatable
 * properties, and steps between entries otherwise.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Quality
{
	internal static class QualityApplier
	{
		private static float NormalizedToRange ( float normalizedValue, float normalizedMin, float normalziedmax,
			float rangeMin, float rangeMax )
		{
			var res = ( normalizedValue - normalizedMin ) / ( normalziedmax - normalizedMin );
			return Mathf.Lerp( rangeMin, rangeMax, res );
		}

		private static float ToNormalized ( float value, float min, float max )
		{
			return ( value - min ) / ( max - min );
		}

		public static void Apply ( QualitySettings settings, QualityPreset preset, float level )
		{
			foreach ( var propertyInfo in preset.Properties ) {
				var propertyNames = settings.QualityProperties
					.Where( u => u.Key == propertyInfo.TypeName )
					.ToList();
				// MinAvailable and MaxAvailable must name entries of this type, with the first at
				// or before the last; otherwise GetRange throws.
				var min = propertyNames.FindIndex( u => u.Value.Name == propertyInfo.MinAvailable );
				var max = propertyNames.FindLastIndex( u => u.Value.Name == propertyInfo.MaxAvailable );
				var availableNames = propertyNames
					.GetRange( min, max - min + 1 )
					.Select( u => u.Value )
					.ToList();
				if ( availableNames.Count > 1 ) {
					// Example: with available entries Low(1) through High(3) and level 0, the
					// fraction is (0 + 1) / 2 = 0.5, so normalizedLevel is 2.
					var normalizedLevel =
						NormalizedToRange( level, QualityManager.MinAvailableLevel, QualityManager.MaxAvailableLevel, settings.GetLevel( availableNames[0].Name ),
							settings.GetLevel( availableNames.Last().Name ) );
					var foundRange = false;
					// Picks the first entry whose level reaches normalizedLevel and blends from
					// the entry before it. In the example, Medium(2) is reached at i = 1, and t =
					// (2 - 1) / (2 - 1) = 1.
					for ( var i = 1; i < availableNames.Count; ++i ) {
						var curr = availableNames[i];
						var propertyLevel = settings.GetLevel( curr.Name );
						if ( propertyLevel < normalizedLevel ) {
							continue;
						}
						var prevLevel = settings.GetLevel( availableNames[i - 1].Name );
						var current = Lerp( availableNames[i - 1], availableNames[i],
							ToNormalized( normalizedLevel, prevLevel, propertyLevel ) );
						current.Apply();
						foundRange = true;
						break;
					}
					if ( !foundRange ) {
						// Falls back to the entry named Default; First throws if no entry has that
						// name.
						availableNames.First( u => u.Name == propertyInfo.Default ).Apply();
					}
				} else {
					availableNames[0].Apply();
				}
			}
		}

		public static T Lerp<T> ( T first, T second, float t )
		{
			// Properties that do not implement IInterpolatedQualityProperty are not blended: the
			// first one is kept until t reaches 1.
			var interpolated = first as IInterpolatedQualityProperty != null;
			if ( !interpolated ) {
				return t < 1.0f ? first : second;
			}

			var type = first.GetType();
			// A new instance of the runtime type is filled field by field. Fields other than int,
			// float or bool, including Name, keep the new instance's defaults.
			var obj = (T)Activator.CreateInstance( type );
			var fields = type.GetFields(
				BindingFlags.Public | 
				BindingFlags.Instance );
			foreach ( var fieldInfo in fields ) {
				var ft = fieldInfo.FieldType;
				if ( ft == typeof(int) ) {
					var firstObj = fieldInfo.GetValue( first );
					var secondObj = fieldInfo.GetValue( second );
					// Int fields are truncated after blending; for example, 2 and 5 at t = 0.5
					// give 3.
					var r = (int)Mathf.Lerp( (int)firstObj, (int)secondObj, t );
					fieldInfo.SetValue( obj, r );
				} else if (ft == typeof(float)) {
					var firstObj = fieldInfo.GetValue(first);
					var secondObj = fieldInfo.GetValue(second);
					var r = Mathf.Lerp((float)firstObj, (float)secondObj, t);
					fieldInfo.SetValue(obj, r);
				} else if (ft == typeof(bool))
				{
					// Bool fields switch to the second value at t = 0.5.
					fieldInfo.SetValue(obj, t<0.5f?fieldInfo.GetValue(first):fieldInfo.GetValue(second));
				}
			}
			return obj;
		}
	}
}
