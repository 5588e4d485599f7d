/*
 * Shared cooldown field for ability states. CopyFrom and IsEqual require other to be a
 * CooldownedAbility, or the as cast gives null and the field access throws.
 */
namespace FullMetalMonsters.Core
{
    public abstract class CooldownedAbility : AbilityState
    {
        public ushort Cooldown;

        public override void CopyFrom(AbilityState other)
        {
            var o = other as CooldownedAbility;
            Cooldown = o.Cooldown;
        }

        public override bool IsEqual(AbilityState other)
        {
            var o = other as CooldownedAbility;
            return Cooldown == o.Cooldown;
        }
    }
}
