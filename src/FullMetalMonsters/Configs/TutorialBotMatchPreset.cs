/*
 * A bot match preset that adds a MaxGameIndex number. It redeclares ConfigCategory, which is not
 * inherited, and its PostParse resolves the base class's dino and weapon id lists again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FullMetalMonsters.Configs
{
	[Serializable]
	[ConfigGroupAttribute("BotPresets")]
	[ConfigCategoryAttribute("CommonConfigCategory")]
	public class TutorialBotMatchPreset : BotMatchPreset 
	{
		public int MaxGameIndex;
		
		public override void PostParse(Dictionary<string, EntityWithId> configData)
		{
			base.PostParse(configData);
			BotAvailableDinosData = BotAvailableDinos.ConvertAll(el => configData[el] as DinoConfigData);
			BotAvailableWeaponsData = BotAvailableWeapons.ConvertAll(el => configData[el] as WeaponConfigData);
		}
	}
}
