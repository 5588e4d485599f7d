/*
 * Holds the per-instance health and status-effect records, plus a record of who killed whom, and
 * the list helpers that `MatchDataDTO` uses to delta-encode them. An `HPRecord` writes a presence
 * bit for each of its six durations and follows it with a full byte only when that duration is
 * nonzero. The two diff helpers match entries by `InstanceId` to produce index lists:
 * `DiffRemoved` lists positions in the old list, and `DiffAddedChanged` lists positions in the new
 * one.
 */
using System;
using System.Collections.Generic;

namespace FullMetalMonsters.Core.Network
{
    [Serializable]
    public class HPRecord: IHasInstanceId
    {
        public int HP;
        public byte StunDuration;
        public byte SilenceDuration;
        public byte DisarmDuration;
        public byte StealthDuration;
        public byte RootDuration;
        public byte ReflectDuration;

        /// <summary>
        /// These fields are not part of the bit encoding and are not copied by `CopyTo`, so a
        /// decoded record leaves them at their defaults.
        /// </summary>
        [NonSerialized]public int HPMax;
        [NonSerialized]public bool IsPlayerNotShield;
        [NonSerialized]public byte PlayerInstanceId;
        [NonSerialized]public byte PlayerId;
        public byte InstanceId { get; set; }
        
        /// <summary>
        /// Each duration field first receives its 1-bit presence flag, which is 0 or 1. Only when
        /// that flag is 1 is it overwritten with the full 8-bit value that `Ser` wrote after all
        /// six flags.
        /// </summary>
        public void Deser(IBitPacker packer)
        {
            InstanceId = packer.ReadByte(8);
            HP = packer.ReadInt();
            StunDuration = packer.ReadByte(1);
            SilenceDuration = packer.ReadByte(1);
            DisarmDuration = packer.ReadByte(1);
            StealthDuration = packer.ReadByte(1);
            RootDuration = packer.ReadByte(1);
            ReflectDuration = packer.ReadByte(1);
            
            if (StunDuration > 0)
            {
                StunDuration = packer.ReadByte(8);
            }
            if (SilenceDuration > 0)
            {
                SilenceDuration = packer.ReadByte(8);
            }
            if (DisarmDuration > 0)
            {
                DisarmDuration = packer.ReadByte(8);
            }
            if (StealthDuration > 0)
            {
                StealthDuration = packer.ReadByte(8);
            }
            if (RootDuration > 0)
            {
                RootDuration = packer.ReadByte(8);
            }
            if (ReflectDuration > 0)
            {
                ReflectDuration = packer.ReadByte(8);
            }

        }

        /// <summary>
        /// Wire layout: 8-bit instance id, the HP int, six presence bits, then one byte for each
        /// nonzero duration in the same fixed order. For example, stun 5 with the others 0 adds a
        /// single byte holding 5 after the flags. Durations are bytes, so each is in 0–255.
        /// </summary>
        public void Ser(IBitPacker packer)
        {
            packer.WriteByte(InstanceId, 8);
            packer.WriteInt(HP);
            packer.WriteBool(StunDuration > 0);
            packer.WriteBool(SilenceDuration > 0);
            packer.WriteBool(DisarmDuration > 0);
            packer.WriteBool(StealthDuration > 0);
            packer.WriteBool(RootDuration > 0);
            packer.WriteBool(ReflectDuration > 0);
            if (StunDuration > 0)
            {
                packer.WriteByte(StunDuration, 8);
            }
            if (SilenceDuration > 0)
            {
                packer.WriteByte(SilenceDuration, 8);
            }
            if (DisarmDuration > 0)
            {
                packer.WriteByte(DisarmDuration, 8);
            }
            if (StealthDuration > 0)
            {
                packer.WriteByte(StealthDuration, 8);
            }
            if (RootDuration > 0)
            {
                packer.WriteByte(RootDuration, 8);
            }
            if (ReflectDuration > 0)
            {
                packer.WriteByte(ReflectDuration, 8);
            }
        }
    }

    [Serializable]
    public class KillerRecord
    {
        public byte InstanceId;
        public byte KillerId;

    }
    
    public static class DiffUtils
    {
        /// <summary>
        /// Appends to `changedAdded` the index in `me` of every entry whose `InstanceId` is absent
        /// from `diff`, or whose counterpart `Comparer` does not accept as equal. `Comparer` must
        /// return true for records that need not be resent. Indexes come out in ascending order,
        /// and `changedAdded` is not cleared first.
        /// </summary>
        public static void DiffAddedChanged<T>(this List<T> me, List<T> diff, List<int> changedAdded, Func<T, T, bool> Comparer) where T : IHasInstanceId
        {
            for (int i = 0; i < me.Count; i++)
            {
                T inst = me[i];
                T other = diff.Find(el => el.InstanceId == inst.InstanceId);
                if (other == null || !Comparer(inst, other))
                {
                    changedAdded.Add(i);
                }
            }
        }
        /// <summary>
        /// Appends the index in `diff` of each entry whose `InstanceId` no longer appears in `me`,
        /// in ascending order. For example, if `diff` has ids [4, 7, 9] and `me` has [4, 9], index
        /// 1 is added.
        /// </summary>
        public static void DiffRemoved<T>(this List<T> me, List<T> diff, List<int> removed) where T : IHasInstanceId
        {
            for (int i = 0; i < diff.Count; i++)
            {
                T inst = diff[i];
                if (me.Find(el => el.InstanceId == inst.InstanceId) == null)
                {
                    removed.Add(i);
                }
            }
        }

        /// <summary>
        /// Copies only the fields that go on the wire; the `NonSerialized` fields on `other` stay
        /// as they were.
        /// </summary>
        public static void CopyTo(this HPRecord me, HPRecord other)
        {
            other.InstanceId = me.InstanceId;
            other.HP = me.HP;
            other.StunDuration = me.StunDuration;
            other.SilenceDuration = me.SilenceDuration;
            other.DisarmDuration = me.DisarmDuration;
            other.StealthDuration = me.StealthDuration;
            other.RootDuration = me.RootDuration;
            other.ReflectDuration = me.ReflectDuration;
        }
        
        public static void CopyTo(this KillerRecord me, KillerRecord other)
        {
            other.InstanceId = me.InstanceId;
            other.KillerId = me.KillerId;
          
        }
    }
}
