using System;
using System.Collections.Generic;

namespace FullMetalMonsters.Meta.Shared
{
    public static class ListExtensions
    {
        /// <summary>
        /// Picks an item with probability proportional to its weight, e.g. weights 1 and 3 give
        /// the second item three times in four. Null (default) when the list is empty or no weight
        /// is positive.
        /// </summary>
        public static T GetWeightedRandom<T>(this List<T> list, Func<T, float> weight)
        {
            var total = 0f;
            foreach (var item in list)
            {
                total += Math.Max(0f, weight(item));
            }

            if (total <= 0f)
            {
                return default;
            }

            var roll = UnityEngine.Random.Range(0f, total);
            T last = default;
            foreach (var item in list)
            {
                var w = Math.Max(0f, weight(item));
                if (w <= 0f)
                {
                    continue;
                }

                last = item;
                if (roll < w)
                {
                    return item;
                }

                roll -= w;
            }

            return last;
        }
    }
}
