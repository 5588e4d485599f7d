/*
 * Adds an active-duration counter, TimeLeft, to the cooldown base and chains copying and equality
 * to it, so both fields are handled together.
 */
namespace FullMetalMonsters.Core
{
    public abstract class ContinuousCooldowned : CooldownedAbility
    {
        public ushort TimeLeft;

        public override void CopyFrom(AbilityState other)
        {
            base.CopyFrom(other);
            var o = other as ContinuousCooldowned;
            TimeLeft = o.TimeLeft;
        }

        public override bool IsEqual(AbilityState other)
        {
            var o = other as ContinuousCooldowned;
            return base.IsEqual(other) && TimeLeft == o.TimeLeft;
        }
    }
}
