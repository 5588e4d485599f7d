/*
 * Provides float summaries over sequences in which empty input gives a caller default or 0 instead
 * of the exception that Enumerable.Min, Max or an empty index would raise.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FullMetalMonsters.Quality
{
    public static class StatsExtension
    {
        public static float Min<TSource>(this IEnumerable<TSource> sources, Func<TSource, float> selector, float def)
        {
            // The sequence is enumerated twice, once for Any and once for Min; the same applies to
            // Max.
            if (!sources.Any()) {
                return def;
            }

            return sources.Min(selector);
        }

        public static float Max<TSource>(this IEnumerable<TSource> sources, Func<TSource, float> selector, float def)
        {
            if (!sources.Any()) {
                return def;
            }
            
            return sources.Max(selector);
        }
        
        public static float Median<TSource>(this IEnumerable<TSource> source, Func<TSource, float> selector) =>
            Median(source.Select(selector));

        /// <summary>
        /// The values are sorted first. An odd count takes the middle value, and an even count
        /// averages the two middle values, so {4,1,3,2} gives (3+2)*0.5 = 2.5.
        /// </summary>
        public static float Median(this IEnumerable<float> source)
        {

            var data = source.OrderBy(u => u).ToArray();

            if (data.Length == 0) {
                return 0f;
            }

            if (data.Length % 2 == 1) {
                return data[data.Length / 2];
            }

            var index = data.Length / 2;

            return (data[index] + data[index - 1]) * 0.5f;
        }
    }
}
