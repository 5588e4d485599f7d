/*
 * Weapon swap ability state: a cooldown, an active time and the currently active weapon group,
 * which starts at 1. The two counters use the presence-bit encoding, and the group follows in 2
 * bits. Copying and equality extend ContinuousCooldowned with the group.
 */
using FullMetalMonsters.Core.Network;

namespace FullMetalMonsters.Core
{
    public class WeaponSwapState : ContinuousCooldowned
    {
        public byte ActiveGroup = 1;

        public override void Serialize(IBitPacker str)
        {
            str.WriteBool(Cooldown > 0);
            if (Cooldown > 0)
                str.WriteUShort(Cooldown, 16);
            str.WriteBool(TimeLeft > 0);
            if (TimeLeft > 0)
                str.WriteUShort(TimeLeft, 16);

            // Two bits hold groups 0 to 3. The group is always sent, even when it equals the
            // default of 1.
            str.WriteByte(ActiveGroup, 2);
        }

        public override void Deserialize(IBitPacker str)
        {
            Cooldown = str.ReadBool() ? str.ReadUShort(16) : (ushort) 0;
            TimeLeft = str.ReadBool() ? str.ReadUShort(16) : (ushort) 0;

            // Read last because it was written last, after both optional counters.
            ActiveGroup = str.ReadByte(2);
        }

        public override void SerializeDiff(IBitPacker str, AbilityState diff)
        {
            Serialize(str);
        }

        public override void DeserializeDiff(IBitPacker str, AbilityState diff)
        {
            Deserialize(str);
        }

        public override AbilitiesMask GetTypeId()
        {
            return AbilitiesMask.Swap;
        }

        public override void CopyFrom(AbilityState other)
        {
            base.CopyFrom(other);
            var o = other as WeaponSwapState;
            ActiveGroup = o.ActiveGroup;
        }

        public override bool IsEqual(AbilityState other)
        {
            var o = other as WeaponSwapState;
            return base.IsEqual(other) && ActiveGroup == o.ActiveGroup;
        }
    }
}
