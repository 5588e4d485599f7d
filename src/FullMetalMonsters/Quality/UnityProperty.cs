/*
 * Switches Unity to the configured built-in quality level, passing false so expensive changes such
 * as anti-aliasing are not applied.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace FullMetalMonsters.Quality
{
    [System.Serializable]
    public class UnityProperty : QualityProperty
    {
        [Range(0,5)]
        public int UnityQualityLevel;

        
        public override void Apply()
        {
            UnityEngine.QualitySettings.SetQualityLevel(UnityQualityLevel, false);
        }
    }
}
