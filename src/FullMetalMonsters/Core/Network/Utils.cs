/*
 * Picks the newer of two wrapping byte ids: for 250 and 3 the gap is 247, so 3 wins.
 */
using System;

namespace FullMetalMonsters.Core.Network
{
	public static class Utils
	{
		public static byte GetNewestPacketId(byte a, byte b)
		{
			var diff = Math.Abs(a - b);
			if (diff > 128)
			{
				return Math.Min(a, b);
			}

			return Math.Max(a, b);
		}
	}
}
