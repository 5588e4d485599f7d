/*
 * Shield ability state with a destroyed flag, an 8-bit heal cooldown and an 8-bit instance id. It
 * derives from AbilityState directly, so it copies and compares all three fields itself. Unlike
 * armor, its diff path sends the instance id every time.
 */
using FullMetalMonsters.Core.Network;

namespace FullMetalMonsters.Core
{
    public class ShieldState : AbilityState
    {
        public bool Destroyed;
        public byte HealCooldown;
        public byte InstanceId;

        public override void Serialize(IBitPacker str)
        {
            // HealCooldown is a byte, so it takes a presence bit plus 8 bits when nonzero: 12
            // costs 9 bits and 0 costs 1.
            str.WriteBool(HealCooldown > 0);
            if (HealCooldown > 0)
                str.WriteByte(HealCooldown, 8);
            str.WriteBool(Destroyed);
            str.WriteByte(InstanceId, 8);
        }

        public override void Deserialize(IBitPacker str)
        {
            HealCooldown = str.ReadBool() ? str.ReadByte(8) : (byte) 0;
            Destroyed = str.ReadBool();
            InstanceId = str.ReadByte(8);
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
            return AbilitiesMask.Shield;
        }

        public override void CopyFrom(AbilityState other)
        {
            var o = other as ShieldState;
            Destroyed = o.Destroyed;
            InstanceId = o.InstanceId;
            HealCooldown = o.HealCooldown;
        }

        public override bool IsEqual(AbilityState other)
        {
            var o = other as ShieldState;
            return Destroyed == o.Destroyed && InstanceId == o.InstanceId && HealCooldown == o.HealCooldown;
        }
    }
}
