/*
 * Converts boxed float values to display strings for UnityWeld bindings by casting them and
 * reusing CurrencyIntToStringAdapter.Format, so both currency adapters share one abbreviation
 * rule.
 */
using UnityEngine;
using System;
using UnityWeld.Binding;

namespace FullMetalMonsters.Localization
{
	[Adapter(typeof(float), typeof(string))]
	public class CurrencyFloatToStringAdapter : IAdapter
	{
		private static readonly string[] Formats = new string[]
		{
			"{0}",
			"{0}K",
			"{0}M",
			"{0}B",
			"{0}T",
			"{0}Qa",
			"{0}Qi",
			"{0}Sx",
			"{0}Sp"
		};
		public object Convert(object valueIn, AdapterOptions options)
		{
			return CurrencyIntToStringAdapter.Format((float)valueIn);
		}
	}
}
