/*
 * Holds four float tuning values read from the config's Runtime entry. FormerlySerializedAs lets
 * Unity data saved under the underscored names still fill them.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace FullMetalMonsters.Quality
{
    [System.Serializable]
    public class RuntimeChangeQuality
    {
        [FormerlySerializedAs("_minFps")]
        public float MinFps = 20f;
        
        [FormerlySerializedAs("_maxFps")]
        public float MaxFps = 25f;
        
        [FormerlySerializedAs("_timeToStartChange")]
        public float TimeToStartChange = 1f;
        
        [FormerlySerializedAs("_changePresetValue")]
        public float ChangePresetValue = 0.1f;
    }
}
