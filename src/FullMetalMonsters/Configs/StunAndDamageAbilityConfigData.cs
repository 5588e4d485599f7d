/*
 * Adds angle, distance, duration and damage values, each with a default, to the cooldowned ability
 * config data.
 */
#region Using


#endregion Using

namespace FullMetalMonsters.Configs
{
	public class StunAndDamageAbilityConfigData : CooldownedAbilityConfigData
	{
		public float Angle = 180.0f;
		public float Distance = 10.0f;
		public float Duration = 5.0f;
		public float Damage = 1000.0f;
	}
}
