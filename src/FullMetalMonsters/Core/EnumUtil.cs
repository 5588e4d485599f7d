/*
 * Returns an enum's values as a typed sequence. Enum.GetValues throws ArgumentException when T is
 * not an enum type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FullMetalMonsters.Core
{
    public static class EnumUtil
    {
        public static IEnumerable<T> GetValues<T>()
        {
            return Enum.GetValues(typeof(T)).Cast<T>();
        }
    }
}
