/*
 * Jump ability state with only a cooldown, sent as a fixed 16 bits with no presence flag, so even
 * a zero cooldown costs 16 bits. The diff methods reuse the full encoding.
 */
using FullMetalMonsters.Core.Network;

namespace FullMetalMonsters.Core
{
    public class JumpState : CooldownedAbility
    {
        public override void Serialize(IBitPacker str)
        {
            str.WriteUShort(Cooldown, 16);
        }

        public override void Deserialize(IBitPacker str)
        {
            Cooldown = str.ReadUShort(16);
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
            return AbilitiesMask.Jump;
        }
    }
}
