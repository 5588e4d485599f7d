/*
 * Holds one settings default as a JSON string, which the validator requires to be non-blank.
 */
using System;

namespace FullMetalMonsters.Configs
{
    [Serializable]
    [ConfigCategoryAttribute("CommonConfigCategory")]
    // ReSharper disable once InconsistentNaming
    public sealed class SettingsDefaultConfigData : EntityWithId
    {
        [MustExist]
        public string JsonValue;
    }
}
