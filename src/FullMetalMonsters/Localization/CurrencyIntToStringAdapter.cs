/*
 * Shortens int currency values for UnityWeld bindings by scaling by thousands and appending the
 * matching suffix from Formats.
 */
using UnityEngine;
using System;
using UnityWeld.Binding;

namespace FullMetalMonsters.Localization
{
	[Adapter(typeof(int), typeof(string))]
	public class CurrencyIntToStringAdapter : IAdapter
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
			return CurrencyIntToStringAdapter.Format((int)valueIn);
		}

		public static string Format(float value)
		{
			int suffixIndex = 0;
			while(value >= 1000)
			{
				value *= 0.001f;
				suffixIndex++;
			}

			// For example, 1234567 is scaled twice to 1.234567, floored to one decimal as 1.2, and
			// shown as 1.2M. Values below 1000 are printed unscaled.
			return string.Format(Formats[suffixIndex], suffixIndex > 0 ? (Mathf.Floor(value * 10) * 0.1f).ToString("F1") : value.ToString());
		}
	}
}
