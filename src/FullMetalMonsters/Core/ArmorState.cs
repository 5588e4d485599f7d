/*
 * Armor ability state holding a destroyed flag and an 8-bit instance id. Full serialization sends
 * both fields. The diff path sends only the flag and takes the instance id from the baseline state
 * passed in, so writer and reader must use the same baseline.
 */
using FullMetalMonsters.Core.Network;

namespace FullMetalMonsters.Core
{
    public class ArmorState : AbilityState
    {
        public bool Destroyed;
        public byte InstanceId;

        public override void Serialize(IBitPacker str)
        {
            str.WriteBool(Destroyed);
            str.WriteByte(InstanceId, 8);
        }

        public override void Deserialize(IBitPacker str)
        {
            Destroyed = str.ReadBool();
            InstanceId = str.ReadByte(8);
        }

        /// <summary>
        /// Writes a single bit. The instance id is left out here and is recovered on the reading
        /// side from the baseline.
        /// </summary>
        public override void SerializeDiff(IBitPacker str, AbilityState diff)
        {
            str.WriteBool(Destroyed);
        }

        public override void DeserializeDiff(IBitPacker str, AbilityState diff)
        {
            Destroyed = str.ReadBool();
            // diff must be an ArmorState, because the as cast otherwise yields null and reading
            // InstanceId from it throws.
            InstanceId = (diff as ArmorState).InstanceId;
        }

        public override AbilitiesMask GetTypeId()
        {
            return AbilitiesMask.Armor;
        }

        public override void CopyFrom(AbilityState other)
        {
            var o = other as ArmorState;
            Destroyed = o.Destroyed;
            InstanceId = o.InstanceId;
        }

        public override bool IsEqual(AbilityState other)
        {
            var o = other as ArmorState;
            return Destroyed == o.Destroyed && InstanceId == o.InstanceId;
        }
    }
}
