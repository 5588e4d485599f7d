/*
 * Stores one design variable as a string, which the validator requires to be non-blank. The string
 * is parsed on demand to int, float or bool, with a fallback value supplied by the caller.
 */
using System;
using System.Globalization;

namespace FullMetalMonsters.Configs
{
    [Serializable]
    [ConfigCategoryAttribute("CommonConfigCategory")]
    // ReSharper disable once InconsistentNaming
    public sealed class DesignVariableConfigData : EntityWithId
    {
        [MustExist]
        public string Value;

        /// <summary>
        /// int.TryParse uses the current culture and integer-only input, so "2.5" or "1e3" return
        /// defaultValue.
        /// </summary>
        public int GetInt(int defaultValue = 0)
        {
            return int.TryParse(Value, out var i) ? i : defaultValue;
        }

        public float GetFloat(float defaultValue = 0)
        {
            // The invariant culture with NumberStyles.Any reads "1.5" the same on every locale,
            // and also accepts thousands separators and exponents: "1,000" gives 1000.
            return float.TryParse(Value, NumberStyles.Any, CultureInfo.InvariantCulture, out var f) ? f : defaultValue;
        }

        public bool GetBool(bool defaultValue)
        {
            return bool.TryParse(Value, out var b) ? b : defaultValue;
        }
    }

}
