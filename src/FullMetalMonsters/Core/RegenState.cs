/*
 * Regeneration ability state with a cooldown and an active time. Each is encoded as a presence bit
 * followed by 16 bits only when nonzero. Copying and equality come from ContinuousCooldowned, and
 * the diff methods reuse the full encoding.
 */
using FullMetalMonsters.Core.Network;

namespace FullMetalMonsters.Core
{
    public class RegenState : ContinuousCooldowned
    {
        public override void Serialize(IBitPacker str)
        {
            str.WriteBool(Cooldown > 0);
            if (Cooldown > 0)
                str.WriteUShort(Cooldown, 16);
            // With both values zero the state costs 2 bits; with both nonzero it costs 34.
            str.WriteBool(TimeLeft > 0);
            if (TimeLeft > 0)
                str.WriteUShort(TimeLeft, 16);
        }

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
            return AbilitiesMask.Regen;
        }
    }
}
