/*
 * Defines two network records, a status effect and a damage entry. Each is tagged with a target
 * InstanceId and a source instance id, and each can write and read itself with a bit packer. Their
 * TickForDamage fields stay local: Ser and Deser never touch them, and NonSerialized keeps them
 * out of serialized data.
 */
using System;
using FullMetalMonsters.Configs;

namespace FullMetalMonsters.Core.Network
{
    [Serializable]
    public class StatusEffectRecord : IHasInstanceId
    {
        public byte Duration;
        public byte SourceInstanceId;
        public StatusEffect StatusEffect;

        [NonSerialized]
        public uint TickForDamage;

        public byte InstanceId { get; set; }

        public void Deser(IBitPacker packer)
        {
            InstanceId = packer.ReadByte(8);
            // The effect travels in 4 bits, so only enum values from 0 to 15 round-trip.
            StatusEffect = (StatusEffect) packer.ReadByte(4);
            Duration = packer.ReadByte(8);
            SourceInstanceId = packer.ReadByte(8);
        }

        public void Ser(IBitPacker packer)
        {
            packer.WriteByte(InstanceId, 8);
            packer.WriteByte((byte) StatusEffect, 4);
            packer.WriteByte(Duration, 8);
            packer.WriteByte(SourceInstanceId, 8);
        }
    }

    [Serializable]
    public class DamageRecord : IHasInstanceId
    {
        public int Damage;
        public byte SourceInstanceId;

        [NonSerialized]
        public uint TickForDamage;

        public byte InstanceId { get; set; }

        public void Deser(IBitPacker packer)
        {
            InstanceId = packer.ReadByte(8);
            // Damage uses the packer's full int rather than a field of limited bit width.
            Damage = packer.ReadInt();
            SourceInstanceId = packer.ReadByte(8);
        }

        public void Ser(IBitPacker packer)
        {
            packer.WriteByte(InstanceId, 8);
            packer.WriteInt(Damage);
            packer.WriteByte(SourceInstanceId, 8);
        }
    }
}
