using System;

namespace FullMetalMonsters.Core
{
    public static class FlagsHelper
    {
        /// <summary>
        /// Returns value with the bits of flag set or cleared.
        /// </summary>
        public static T Set<T>(this T value, T flag, bool on) where T : struct, Enum
        {
            var bits = Convert.ToInt64(value);
            var flagBits = Convert.ToInt64(flag);
            return (T) Enum.ToObject(typeof(T), on ? bits | flagBits : bits & ~flagBits);
        }

        /// <summary>
        /// True when every bit of flag is set in value.
        /// </summary>
        public static bool IsSet<T>(T value, T flag) where T : struct, Enum
        {
            var flagBits = Convert.ToInt64(flag);
            return (Convert.ToInt64(value) & flagBits) == flagBits;
        }
    }
}
