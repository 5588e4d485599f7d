/*
 * Turns a level in the manager's -1..1 range into concrete property values for one preset. For
 * each property entry of the preset, it maps the level onto the numeric span between the entry's
 * min and max level names. It then finds the pair of neighbouring properties around that value,
 * interpolates between them and applies the result.
 */
using System;
using System.Linq;
using UnityEngine;

namespace FullMetalMonsters.Quality
{
    internal static class QualityApplier
    {
        /// <summary>
        /// Mathf.Lerp clamps its fraction to 0..1. With bounds -1..1 and a range of 1..3, a level
        /// of 0 gives 0.5 and then 2, while a level of 1.5 still gives 3.
        /// </summary>
        private static float NormalizedToRange(float normalizedValue, float normalizedMin, float normalziedmax,float rangeMin, float rangeMax)
        {
            var range = (normalizedValue - normalizedMin) / (normalziedmax - normalizedMin);
            return Mathf.Lerp(rangeMin, rangeMax, range);
        }
        
        private static float ToNormalized(float value,float min, float max)
        {
            return (value - min) / (max - min);
        }

        public static void Apply(QualitySettings settings, QualityPreset preset, float level)
        {
            
            foreach (var propertyInfo in preset.Properties) {
                // This relies on the per-type list being in ascending level order, as
                // QualityManager fills it from the sorted level names.
                var properties = settings.QualityProperties.Where(u => u.Key == propertyInfo.TypeName).ToList();
                var minIndex = properties.FindIndex(u => u.Value.Name == propertyInfo.MinAvailable);
                var maxIndex = properties.FindLastIndex(u => u.Value.Name == propertyInfo.MaxAvailable);

                // The slice runs from the first entry named MinAvailable to the last entry named
                // MaxAvailable. With Low=1, Medium=2 and High=3 it keeps Low, Medium and High.
                var availableProperties = properties.GetRange(minIndex, maxIndex - minIndex + 1).Select(u => u.Value).ToList();
                if (availableProperties.Count > 1) {
                    var currentLevel = NormalizedToRange(level, QualityManager.MinAvailableLevel, QualityManager.MaxAvailableLevel, settings.GetLevel(availableProperties[0].Name), settings.GetLevel(availableProperties.Last().Name));
                    var found = false;
                    // The loop starts at 1 because each candidate is paired with the one before
                    // it. The first property whose level reaches currentLevel closes the bracket.
                    for (var i = 1; i < availableProperties.Count; i++) {
                        var property = availableProperties[i];
                        var propertyLevel = settings.GetLevel(property.Name);
                        if (propertyLevel < currentLevel) {
                            continue;
                        }
                        
                        var prevProp = availableProperties[i - 1];
                        var prevLevel = settings.GetLevel(prevProp.Name);

                        // With a current level of 2, Medium (2) is found and ToNormalized(2, 1, 2)
                        // is 1, so the result matches Medium.
                        var result = Lerp(availableProperties[i-1], availableProperties[i], ToNormalized(currentLevel, prevLevel, propertyLevel));

                        result.Apply();
                        found = true;
                        break;
                    }
                    
                    // When no property level reaches currentLevel, the entry named by the preset's
                    // Default is applied instead.
                    if (!found)
                    {
                        var prop = availableProperties.First(u => u.Name == propertyInfo.Default);
                        prop.Apply();
                    }
                } else {
                    // A range of a single property needs no interpolation.
                    availableProperties[0].Apply();
                }

            }
        }

        /// <summary>
        /// A type that is not interpolated switches from first to second only when t reaches 1. An
        /// interpolated type gets a new instance whose public int and float fields are lerped and
        /// whose bool fields switch at 0.5. Other fields, including Name, keep the defaults of the
        /// parameterless constructor.
        /// </summary>
        public static T Lerp<T>(T first, T second, float t)
        {
            if (!(first is IInterpolatedQualityProperty)) {
                return t < 1f ? first : second;
            }

            var type = first.GetType();
            var result = (T)Activator.CreateInstance(type);
            foreach (var field in type.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)) {
                var fieldType = field.FieldType;
                if (fieldType == typeof(int)) {
                    var int1 = field.GetValue(first);
                    var int2 = field.GetValue(second);
                    // The cast truncates, so ints 2 and 5 at t=0.5 give 3.5 and then 3.
                    var value = (int)Mathf.Lerp((int)int1, (int)int2, t);
                    field.SetValue(result, value);
                } else if (fieldType == typeof(float)) {
                    var float1 = field.GetValue(first);
                    var float2 = field.GetValue(second);
                    var value = Mathf.Lerp((float)float1, (float)float2, t);
                    field.SetValue(result, value);
                } else if (fieldType == typeof(bool)) {
                    field.SetValue(result, t < 0.5f ? field.GetValue(first) : field.GetValue(second));
                }

            }

            return result;
        }
    }
}
