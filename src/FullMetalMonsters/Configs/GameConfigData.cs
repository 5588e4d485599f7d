/*
 * Serializable config records for currencies, damage types, store items, abilities, match rules,
 * bots, maps, pilots and store bundles, each tagged with a config category attribute. Several
 * ability classes complete themselves in PostParse after deserialization. The base ability
 * resolves the shared GameLogicConfig from the parsed dictionary keyed by entity id, and the jump,
 * sprint and dash abilities flag themselves as motion abilities. Shield and armor abilities turn
 * their list of damage type names into one combined DamageType value. Store items sort by priority
 * and then price, and currency icons are picked by quantity thresholds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FullMetalMonsters.Core;
using Newtonsoft.Json;
using UnityWeld.Binding;
using UnityWeld;

namespace FullMetalMonsters.Configs
{
	[Serializable]
	[ConfigCategory("CommonConfigCategory")]
	public class CurrencyConfigData: NamedEntityConfigData
	{
		public string IconPath;
		public List<SerializableKeyValuePair<int,string>> SmallIcons = new List<SerializableKeyValuePair<int, string>>();
		public List<SerializableKeyValuePair<int,string>> BigIcons = new List<SerializableKeyValuePair<int, string>>();
		
		/// <summary>
		/// Sorts the thresholds from highest to lowest and takes the first whose key does not
		/// exceed count. With keys 1, 10 and 100 and count 25, it returns the icon stored under 10.
		/// If the list is empty, count is below every key, or the matched value is null, it falls
		/// back to IconPath.
		/// </summary>
		public string GetSmallIcon(int count)
		{
			return SmallIcons.OrderByDescending(u=>u.Key).FirstOrDefault(u=>u.Key <= count)?.Value ?? IconPath;
		}

		/// <summary>
		/// Uses the same threshold rule as GetSmallIcon, but reads the BigIcons list.
		/// </summary>
		public string GetBigIcon(int count)
		{
			return BigIcons.OrderByDescending(u=>u.Key).FirstOrDefault(u=>u.Key <= count)?.Value ?? IconPath;
		}
	}
	[Serializable]
	[ConfigCategory("CommonConfigCategory")]
	public sealed class DamageTypeConfigData: NamedEntityConfigData
	{
		public string IconPath;
	}

	[Serializable]
	public abstract class StoreItemConfigData: EntityWithPrice, IComparable<StoreItemConfigData>
	{
		public bool IsAvailable;
		public int StorePriority;
		public string ItemId;
		public int RequiredLevelForPurchase;
		public RareLevel RareLevel;
		public string IconPath;
		public bool Locked;
		/// <summary>
		/// Items with a higher StorePriority sort first, because the result is the other item's
		/// priority minus this one's. For example, priorities 5 and 2 give 2 − 5 = −3, so the
		/// priority-5 item comes first. Ties on priority sort by ascending Price only when both
		/// items use the same currency. Items with different currencies compare as equal.
		/// </summary>
		public int CompareTo(StoreItemConfigData other)
		{
			var result = other.StorePriority - StorePriority;
			if (result != 0)
				return result;
			return PriceCurrency == other.PriceCurrency ? Price - other.Price : 0;
		}
		public bool NewBadge;
		public bool ComingSoonBadge;

	}

	[Serializable]
	public abstract class AbilityConfigData : NamedEntityConfigData
	{
		/// <summary>
		/// Excluded from serialization and false unless a subclass's PostParse sets it. In this
		/// file, the jump, sprint and dash abilities set it.
		/// </summary>
		[NonSerialized]
		public bool IsMotionAbility;

		public AbilityState.AbilitiesMask AbilityType;
		[MustExist, AssetExist]
		public string IconPath;
		public string FxPath;
		public string Description;
		public bool VisibleInInfo;
		public bool VisibleInHud;
		public string StartSound;
		public string StopSound;
		/// <summary>
		/// Filled in PostParse rather than read from data. It is null if the entry under the fixed
		/// id is not a GameLogicConfig.
		/// </summary>
		[NonSerialized]
		public GameLogicConfig LogicConfig;

		public override void PostParse(Dictionary<string, EntityWithId> configData)
		{
			base.PostParse(configData);
			// Dictionary indexing throws KeyNotFoundException when no entity has this id, so
			// PostParse requires the logic config to already be in the dictionary.
			LogicConfig = configData["ID_GAME_LOGIC_CONFIG"] as GameLogicConfig;
		}
	}
	[Serializable]
	[ConfigCategory("CommonConfigCategory")]
	public class CooldownedAbilityConfigData : AbilityConfigData
	{
		public float Cooldown = 1f;
	}

	[Serializable]
	[ConfigCategory("CommonConfigCategory")]
	public class WeaponSwapAbilityConfigData :CooldownedAbilityConfigData
	{
		public float Duration = 1f;
	}

	[Serializable]
	[ConfigCategory("CommonConfigCategory")]
	public class ShieldAbilityConfigData : AbilityConfigData
	{
		public float ShieldMaxHp;
		public float PercentageToEnable;
		/// <summary>
		/// Stored as a byte, so values are limited to 0–255.
		/// </summary>
		public byte TicksPerSec;
		public float HealthPerSec;
		public string IngamePrefab;

		public List<string> DamageBlock;
		/// <summary>
		/// Rebuilt on every PostParse from the DamageBlock names and never read from serialized
		/// data.
		/// </summary>
		[NonSerialized]
		public DamageType BlockLayers;

		public override void PostParse(Dictionary<string, EntityWithId> configData)
		{
			base.PostParse(configData);
			
			// Cleared first so that a second PostParse does not keep flags from an earlier list.
			BlockLayers = 0;
			// Each name goes through Enum.Parse, which is case-sensitive and throws
			// ArgumentException for a name that is not a DamageType member. Each parsed value is
			// merged into BlockLayers through Set with true. A null DamageBlock list throws when
			// ForEach is called.
			DamageBlock.ForEach(el =>
			{
				BlockLayers = BlockLayers.Set((DamageType) Enum.Parse(typeof(DamageType), el), true);
			});
		}
	}
	[Serializable]
	[ConfigCategory("CommonConfigCategory")]
	public class ArmorAbilityConfigData : AbilityConfigData
	{
		public float ShieldMaxHp;
		public string IngamePrefab;

		public List<string> DamageBlock;
		[NonSerialized]
		public DamageType BlockLayers;

		public override void PostParse(Dictionary<string, EntityWithId> configData)
		{
			base.PostParse(configData);
			
			// Same flag-building steps as the shield ability: reset to zero, then merge each
			// parsed DamageBlock name.
			BlockLayers = 0;
			DamageBlock.ForEach(el =>
			{
				BlockLayers = BlockLayers.Set((DamageType) Enum.Parse(typeof(DamageType), el), true);
			});
		}
	}

	[Serializable]
	[ConfigCategory("CommonConfigCategory")]
	public class FlightAbilityConfigData : CooldownedAbilityConfigData
	{
	}
	
	[Serializable]
	[ConfigCategory("CommonConfigCategory")]
	public class JumpAbilityConfigData : CooldownedAbilityConfigData
	{
		public float Power = 12f;
		
		/// <summary>
		/// Calls the base first so LogicConfig is resolved before the ability is marked as a motion
		/// ability.
		/// </summary>
		public override void PostParse(Dictionary<string, EntityWithId> configData)
		{
			base.PostParse(configData);
			IsMotionAbility = true;
		}
	}

	[Serializable]
	[ConfigCategory("CommonConfigCategory")]
	public class ApplyStatusEffectAbilityConfigData: CooldownedAbilityConfigData
	{
		public bool TargetAllies;
		public bool TargetSelf;
		/// <summary>
		/// With the defaults, only enemies are targeted. Allies and self stay off unless the data
		/// enables them.
		/// </summary>
		public bool TargetEnemies = true;
		public StatusEffect Effect;
		public float Angle = 180f;
		public float Distance = 10f;
		public float Duration = 5f;
	}

	[Serializable]
	[ConfigCategory("CommonConfigCategory")]
	public class ReflectAbilityConfigData : ApplyStatusEffectAbilityConfigData
	{
		public float ReflectPercentage = 0.5f;
		public float ReceivePercentage = 0.5f;
	}	
	
	[Serializable]
	[ConfigCategory("CommonConfigCategory")]
	public class SprintAbilityConfigData : CooldownedAbilityConfigData
	{
		public float Duration = 12f;
		/// <summary>
		/// Same ordering as the jump ability: base resolution first, then the motion flag.
		/// </summary>
		public override void PostParse(Dictionary<string, EntityWithId> configData)
		{
			base.PostParse(configData);
			IsMotionAbility = true;
		}
	}
	
	[Serializable]
	[ConfigCategory("CommonConfigCategory")]
	public class RegenAbilityConfigData : CooldownedAbilityConfigData
	{
		public float Duration = 12f;
		public float HealthPerSec = 1000f;
		public float TicksPerSec = 5f;
	}

	[Serializable]
	[ConfigCategory("CommonConfigCategory")]
	public class DashAbilityConfigData : CooldownedAbilityConfigData
	{
		public float Duration = 12f;
		public float Power = 5f;
		/// <summary>
		/// The default is negative, unlike the other dash settings.
		/// </summary>
		public float DashDirDownCorrectionAngle = -20;

		public int MaxCharges;
		public float RechargeCooldown;
		/// <summary>
		/// Calls the base first so LogicConfig is resolved, then marks the dash as a motion
		/// ability.
		/// </summary>
		public override void PostParse(Dictionary<string, EntityWithId> configData)
		{
			base.PostParse(configData);
			IsMotionAbility = true;
		}
	}

	[Serializable]
	[ConfigCategory("CommonConfigCategory")]
	public class GameLogicConfig : EntityWithId
	{
		/// <summary>
		/// Simulation and visual rates both default to 30 and can be set independently.
		/// </summary>
		public float SimulationFreq = 30f;
		public float VisualFreq = 30f;
	}

	[Serializable]
	[ConfigCategory("CommonConfigCategory")]
	public class InputSamplerConfig : EntityWithId
	{
		public int SamplesCount;
	}

	[Serializable]
	[ConfigCategory("CommonConfigCategory")]
	public class InputViewConfig : EntityWithId
	{
		public float MinVerticalAimingAngle;
		public float MaxVerticalAimingAngle;
	}

	[Serializable]
	[ConfigCategory("CommonConfigCategory")]
	public class MatchConfigData : EntityWithId
	{
		public Core.Network.MatchObjective Objective;

		public float MatchDuration = 480;
		public float Countdown = 5;

		/// <summary>
		/// Two separate win timers are kept, one for a team that is empty and one for when all
		/// enemies are dead.
		/// </summary>
		public float TimeToWinByEmptyTeam = 15;
		public float TimeToWinByAllEnemiesDead = 3;

		public float MaxTimeToReplaceBotsWithPlayers = 90;
	}

	[Serializable]
	[ConfigCategory("CommonConfigCategory")]
	public class FFAConfigData : MatchConfigData{}

	[Serializable]
	[ConfigCategory("CommonConfigCategory")]
	public class TDMConfigData : MatchConfigData{}

	[Serializable]
	[ConfigCategory("CommonConfigCategory")]
	public class MapConfigData : EntityWithId
	{
		[AssetExist, MustExist]
		public string MapBackgroundResource;
	}
	
	[Serializable]
	[ConfigCategory("CommonConfigCategory")]
	[Obsolete("This type replaced with new bot config data", true)]
	public class BotHangarConfigData : EntityWithId
	{
		[MustExist]
		public List<string> Hangar;
	}

	[Serializable]
	[ConfigCategory("CommonConfigCategory")]
	public class BotSettingsConfigData : EntityWithId
	{
		public float DefinedStrength;
		
		public float Accuracy;

		/// <summary>
		/// The attack range and wait time each come as a min and max pair with defaults of 5–15 and
		/// 3–5.
		/// </summary>
		public float Dispersion = 15f;
		public float MinAttackRange = 5f;
		public float MaxAttackRange = 15f;
		public float MinWaitTime = 3f;
		public float MaxWaitTime = 5f;
		
		public float Aggression = 0.5f;
		public float ChanceToChangeTarget = .3f;
		public float ChanceToFlee = .3f;
		public float ChanceToDoSomething = .5f;
	}
	
	[Serializable]
	[ConfigCategory("CommonConfigCategory")]
	public class StoreWeaponConfigData : StoreItemConfigData
	{
		public List<string> Features = new List<string>();
	}
	
	[Serializable]
	[ConfigCategory("CommonConfigCategory")]
	public class StoreDinoConfigData : StoreItemConfigData
	{
		/// <summary>
		/// No initializer, so this list is null unless the data supplies it, unlike Features on
		/// store weapons.
		/// </summary>
		public List<string> EquippedWeapons; 
	}
	
	[Serializable]
	[ConfigCategory("CommonConfigCategory")]
	public sealed class DescriptionConfigData : NamedEntityConfigData
	{
		public string IconPath;
		public string DescriptionLid;
	}
	[Serializable]
	[ConfigCategory("CommonConfigCategory")]
	public sealed class FractionConfigData : NamedEntityConfigData
	{
		public string IconPath;
	}
	
	[Serializable]
	[ConfigCategory("CommonConfigCategory")]
	[ConfigGroup("Pilots")]
	public sealed class PilotConfigData: UpgradableEntityConfigData
	{
		public string ViewPrefab;
		public string PhysicPrefab;
	}
	
	[Serializable]
	[ConfigCategory("CommonConfigCategory")]
	public class StoreComplexData
	{
		public List<SerializableKeyValuePair<string, int>> Currency = new List<SerializableKeyValuePair<string, int>>();
		public List<SerializableKeyValuePair<string, int>> Shop = new List<SerializableKeyValuePair<string, int>>();
		/// <summary>
		/// Returns false when Shop is null. It matches on key only and ignores the count stored
		/// with each entry.
		/// </summary>
		public bool HasItem(string itemId) => Shop != null && Shop.Any(u => u.Key == itemId);
		/// <summary>
		/// Same null handling and key-only match as HasItem, applied to the Currency list.
		/// </summary>
		public bool HasCurrency(string currencyId) => Currency != null && Currency.Any(u => u.Key == currencyId);
	}
	
	[Serializable]
	[ConfigCategory("CommonConfigCategory")]
	public class MatchConstantConfigData : EntityWithId
	{
		/// <summary>
		/// An integer value, while MatchMultiplierConfigData below holds a float.
		/// </summary>
		public int Value;
	}
	
	[Serializable]
	[ConfigCategory("CommonConfigCategory")]
	public class MatchMultiplierConfigData : EntityWithId
	{
		public float Value;
	}
}
