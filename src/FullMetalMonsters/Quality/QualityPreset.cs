/*
 * A named preset: the tags that select it and, for each property type, its allowed level range and
 * default level name.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace FullMetalMonsters.Quality
{
    [System.Serializable]
    public class QualityPreset
    {
        public string Name;
        /// <summary>
        /// Replace makes tags from JSON substitute for the default list instead of being added to
        /// it.
        /// </summary>
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public List<string> Tags = new List<string>() {"Gameplay", "Meta"};
        public readonly List<QualityPropertyInfo> Properties = new List<QualityPropertyInfo>();
    }
}
