/*
 * Gives each weapon a repeatable stream of random values from -1 up to but not including 1, seeded
 * from its instance and weapon ids. The values come from three multiplicative congruential
 * sequences whose fractions are averaged. The optional normal mode averages six samples, which
 * pulls values toward 0.
 */
using System;
using UnityEngine;
using Random = System.Random;

namespace FullMetalMonsters.Core
{
	public class ShootRandomizer
	{
		public static bool UseNormalDispersion { get; set; }
		private readonly WichmannHill _generator;

		public uint Tick
		{
			set
			{
				// Replaces only the third generator state, derived from the tick; the other two
				// states keep advancing.
				_generator.Seed = (Int32) (value*56789%30000);
			}
		}

		public ShootRandomizer(byte instanceId, byte weaponId)
		{
			_generator = new WichmannHill((instanceId+3)*34775%30000, (weaponId+2)*92381%30000, (instanceId+weaponId+7)*59871%30000);
		}

		public Vector2 GetDirectionDispersion(float maxDispersion, bool useNormalDispersion)
		{
			return new Vector2(GetRandom(useNormalDispersion), GetRandom(useNormalDispersion))*maxDispersion;
		}

		private float Next()
		{
			return _generator.Next() * 2f - 1f;
		}

		public float GetRandom(bool useNormalDispersion = false)
		{
			float random = Next();
			// Normal mode turns on if either the static flag or the argument is set. The average
			// of six samples stays in the same range but is bell-shaped around 0.
			if (UseNormalDispersion | useNormalDispersion)
			{
				for (int i = 0; i < 5; i++)
					random += Next();
				random /= 6;
			}

			return random;
		}

		private class WichmannHill
		{
			private const ushort Prime1 = 30269;
			private const ushort Prime2 = 30307;
			private const ushort Prime3 = 30323;

			private Int32 _s1;
			private Int32 _s2;
			public  Int32 Seed   { get; set; }

			public WichmannHill( Int32 s1, Int32 s2, Int32 s3)
			{
				_s1 = s1;
				_s2 = s2;
				Seed = s3;
			}

			public float Next()
			{
				_s1 = (171*_s1)%Prime1;
				_s2 = (172*_s2)%Prime2;
				Seed = (170*Seed)%Prime3;

				return (_s1 / (float)Prime1 + _s2 / (float)Prime2 + Seed / (float)Prime3) / 3;
			}
		}
	}
}
