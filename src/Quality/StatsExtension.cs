/*
 * Statistics helpers over float projections that return defined results on empty input.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quality
{
	public static class StatsExtension
	{
		public static float Min<TSource> ( this IEnumerable<TSource> sources, System.Func<TSource, float> selector, float def )
		{
			// Any is checked first because Enumerable.Min throws on an empty sequence; the
			// caller's default is returned instead.
			return sources.Any() ? sources.Min( selector ) : def;
		}

		public static float Max<TSource> ( this IEnumerable<TSource> sources, System.Func<TSource, float> selector, float def )
		{
			return sources.Any() ? sources.Max( selector ) : def;
		}

		public static float Median<TSource> (this IEnumerable<TSource> source, System.Func<TSource, float> selector)
		{
			return Median( source.Select( selector ) );
		}

		public static float Median ( this IEnumerable<float> source )
		{
			var array = source.OrderBy( u => u ).ToArray();
			if ( array.Length == 0 ) {
				return 0.0f;
			}
			// An odd count takes the middle value: [2, 9, 4] sorts to [2, 4, 9], giving 4. An even
			// count averages the two middle values: [1, 3, 5, 7] gives (3 + 5) / 2 = 4.
			if ( array.Length % 2 == 1 ) {
				return array[array.Length / 2];
			}
			var mid = array.Length / 2;
			return ( array[mid] + array[mid - 1] ) * 0.5f;
		}
	}
}
