/*
 * Sprint ability state holding a cooldown and an active time. Both are written as a presence bit
 * plus 16 bits when nonzero and read back in the same order. ContinuousCooldowned handles copying
 * and comparing them.
 */
using FullMetalMonsters.Core.Network;

namespace FullMetalMonsters.Core
{
    public class SprintState : ContinuousCooldowned
    {
        public override void Serialize(IBitPacker str)
        {
            str.WriteBool(Cooldown > 0);
            if (Cooldown > 0)
                str.WriteUShort(Cooldown, 16);
            str.WriteBool(TimeLeft > 0);
            if (TimeLeft > 0)
                str.WriteUShort(TimeLeft, 16);
        }

        /// <summary>
        /// Reads must follow the write order, cooldown first and then time left, or each value
        /// lands in the other field.
        /// </summary>
        public override void Deserialize(IBitPacker str)
        {
            Cooldown = str.ReadBool() ? str.ReadUShort(16) : (ushort) 0;
            TimeLeft = str.ReadBool() ? str.ReadUShort(16) : (ushort) 0;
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
            return AbilitiesMask.Sprint;
        }
    }
}
