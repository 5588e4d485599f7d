/*
 * Describes one region's endpoints: a master and an MM address, each given as a name and an IP,
 * plus a region name and an Env string. The validator requires all of them to be non-blank.
 */
using System;
using UnityEngine;

namespace FullMetalMonsters.Configs
{
	[Serializable]
	[ConfigCategoryAttribute("CommonConfigCategory")]
	[ConfigGroupAttribute("Regions")]
	public class RegionConfig : EntityWithId 
	{
		[MustExist]
		public string MasterAddress;
		[MustExist]
		public string MasterIpAddress;
		
		[MustExist]
		public string MMAddress;
		[MustExist]
		public string MMIpAddress;
		
		[MustExist]
		public string RegionName;

		[MustExist]
		public string Env;

		/// <summary>
		/// Formats as RegionName:Id; for example, "Europe:eu1".
		/// </summary>
		public override string ToString()
		{
			return RegionName + ":" + Id;
		}
	}
}
