/*
 * Holds a MinPower and MaxPower pair. Each ValidRange spans the whole int range, so every int
 * value passes, and PostParse adds nothing to the base.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FullMetalMonsters.Configs
{
	[Serializable]
	[ConfigCategoryAttribute("CommonConfigCategory")]
	public class MMGroupConfigData : EntityWithId 
	{
		[ValidRange(Int32.MinValue, Int32.MaxValue)]
		public int MinPower;
		[ValidRange(Int32.MinValue, Int32.MaxValue)]
		public int MaxPower;

		public override void PostParse(Dictionary<string, EntityWithId> configData)
		{
			base.PostParse(configData);
		}
	}
}
