/*
 * Tracks which preset is active for the current tags. The device's preset list is fetched once and
 * then reused. The first preset in that list that shares any tag with the current tags becomes
 * current, and SetTags reports whether the choice changed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FullMetalMonsters.Quality
{
    internal class QualityInfo
    {
        private readonly QualitySettings _settings;
        
        private List<QualityPreset> _allAvailablePresets;


        /// <summary>
        /// Because this starts empty, the constructor's selection finds no match and CurrentPreset
        /// stays null until tags are set.
        /// </summary>
        private string[] _tags = { };

        public QualityInfo(QualitySettings settings)
        {
            _settings = settings;
            UpdateCurrentPreset();
        }

        private bool UpdateCurrentPreset()
        {
            if (_allAvailablePresets == null) {
                _allAvailablePresets = SettingsSelector.GetPresets(_settings);
            }
            
            
            var result = _allAvailablePresets.FirstOrDefault(preset => preset.Tags.Any(tag => _tags.Contains(tag)));

            // When nothing matches, the previous preset is kept and the result is false.
            if (result != null && CurrentPreset != result) {
                CurrentPreset = result;
                return true;
            }

            return false;
        }

        public QualityPreset CurrentPreset { get; private set; }

        public bool SetTags(IEnumerable<string> tags)
        {
            _tags = tags.ToArray();
            return UpdateCurrentPreset();
        }
    }
}
