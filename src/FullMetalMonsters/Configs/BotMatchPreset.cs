/*
 * Holds the shared data of bot match presets: pilot count, two damage multipliers and the ids of
 * the dinos and weapons bots may use. PostParse turns those id lists into config objects once the
 * full id map is loaded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FullMetalMonsters.Configs
{
	/// <summary>
	/// Bot match configuration data object.
	/// </summary>
	[Serializable]
	[ConfigCategoryAttribute("CommonConfigCategory")]
	[ConfigGroupAttribute("BotPresets")]
	public abstract class BotMatchPreset : EntityWithId 
	{
		public int PilotsCount;
		public float BotDamageMultiplier;
		public float DamageOnBotMultiplier;
		public List<string> BotAvailableDinos;
		public List<string> BotAvailableWeapons;

		/// <summary>
		/// Filled only by PostParse. [NonSerialized] keeps these lists out of the binary cache, so
		/// they stay null after a cached load until PostParse runs again.
		/// </summary>
		[NonSerialized]
		public List<DinoConfigData> BotAvailableDinosData;
		[NonSerialized]
		public List<WeaponConfigData> BotAvailableWeaponsData;
		
		public int MaxSameDino = 1;

		public override void PostParse(Dictionary<string, EntityWithId> configData)
		{
			base.PostParse(configData);
			// An id missing from configData makes the indexer throw KeyNotFoundException. An
			// entity of another type becomes a null entry through the as-cast.
			BotAvailableDinosData = BotAvailableDinos.ConvertAll(el => configData[el] as DinoConfigData);
			BotAvailableWeaponsData = BotAvailableWeapons.ConvertAll(el => configData[el] as WeaponConfigData);
		}
	}
}
