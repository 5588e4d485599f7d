/*
 * Dash ability state with charges, a recharge cooldown, an active time and a per-use cooldown.
 * Serialize and Deserialize must keep the same field order: cooldown, 3-bit charges, time left,
 * usage cooldown. Each ushort is sent as a presence bit plus 16 bits only when it is nonzero. Init
 * fills charges and cooldown from the dash config data.
 */
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core.Network;

namespace FullMetalMonsters.Core
{
    public class DashState : ContinuousCooldowned
    {
        public byte Charges;
        public ushort UsageCooldown;

        public override void Serialize(IBitPacker str)
        {
            str.WriteBool(Cooldown > 0);
            if (Cooldown > 0)
                str.WriteUShort(Cooldown, 16);
            // Only charge counts from 0 to 7 fit in three bits.
            str.WriteByte(Charges, 3);
            str.WriteBool(TimeLeft > 0);
            if (TimeLeft > 0)
                str.WriteUShort(TimeLeft, 16);
            str.WriteBool(UsageCooldown > 0);
            if (UsageCooldown > 0)
                str.WriteUShort(UsageCooldown, 16);
        }

        public override void Deserialize(IBitPacker str)
        {
            // Each read mirrors the write above in the same order; swapping any two would misread
            // every later field.
            Cooldown = str.ReadBool() ? str.ReadUShort(16) : (ushort) 0;
            Charges = str.ReadByte(3);
            TimeLeft = str.ReadBool() ? str.ReadUShort(16) : (ushort) 0;
            UsageCooldown = str.ReadBool() ? str.ReadUShort(16) : (ushort) 0;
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
            return AbilitiesMask.Dash;
        }

        public override void CopyFrom(AbilityState other)
        {
            base.CopyFrom(other);
            var o = other as DashState;
            Charges = o.Charges;
            UsageCooldown = o.UsageCooldown;
        }

        public override bool IsEqual(AbilityState other)
        {
            var o = other as DashState;
            return base.IsEqual(other) && Charges == o.Charges && UsageCooldown == o.UsageCooldown;
        }

        public override void Init(AbilityConfigData abilityConfigData)
        {
            base.Init(abilityConfigData);
            Charges = (byte) ((DashAbilityConfigData) abilityConfigData).MaxCharges;
            // RechargeCooldown is scaled by 30 and truncated: 2.5 becomes 75 and 1.01 becomes 30.
            Cooldown = (ushort) (((DashAbilityConfigData) abilityConfigData).RechargeCooldown * 30f);
        }
    }
}
