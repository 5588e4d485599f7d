/*
 * Cooldown-only ability state. On the network it is a presence bit, followed by the 16-bit
 * cooldown only when that cooldown is nonzero. The diff methods reuse the full encoding, and
 * copying and equality come from the base.
 */
using FullMetalMonsters.Core.Network;

namespace FullMetalMonsters.Core
{
    public class AoEStatusEffect : CooldownedAbility
    {
        /// <summary>
        /// A zero cooldown costs one bit. A cooldown of 45 costs 17 bits: the true flag plus 16.
        /// </summary>
        public override void Serialize(IBitPacker str)
        {
            str.WriteBool(Cooldown > 0);
            if (Cooldown > 0)
                str.WriteUShort(Cooldown, 16);
        }

        public override void Deserialize(IBitPacker str)
        {
            Cooldown = str.ReadBool() ? str.ReadUShort(16) : (ushort) 0;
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
            return AbilitiesMask.AoEStatusEffect;
        }
    }
}
