/*
 * Flight ability state: a cooldown, sent as a presence bit plus 16 bits when nonzero, followed by
 * one bit for IsFlying. The diff methods reuse the full encoding, and copying and equality cover
 * both fields.
 */
using FullMetalMonsters.Core.Network;

namespace FullMetalMonsters.Core
{
    public class FlightState : CooldownedAbility
    {
        public bool IsFlying;

        public override void Serialize(IBitPacker str)
        {
            str.WriteBool(Cooldown > 0);
            if (Cooldown > 0)
                str.WriteUShort(Cooldown, 16);
            // Always one bit, written after the cooldown so that Deserialize reads it back from
            // the same position.
            str.WriteBool(IsFlying);
        }

        public override void Deserialize(IBitPacker str)
        {
            Cooldown = str.ReadBool() ? str.ReadUShort(16) : (ushort) 0;
            IsFlying = str.ReadBool();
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
            return AbilitiesMask.Flight;
        }

        public override void CopyFrom(AbilityState other)
        {
            base.CopyFrom(other);
            // other must be a FlightState. The base call has already copied Cooldown.
            var o = other as FlightState;
            IsFlying = o.IsFlying;
        }

        public override bool IsEqual(AbilityState other)
        {
            var o = other as FlightState;
            return IsFlying == o.IsFlying && Cooldown == o.Cooldown;
        }
    }
}
