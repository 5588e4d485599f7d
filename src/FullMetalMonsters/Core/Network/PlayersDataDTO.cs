/*
 * Packs one batch of player data (spawn requests, damage records, status effects, player snapshots
 * and a tick) into a bit stream and reads it back. Ser and Deser walk the same fixed order, so a
 * change to one must be mirrored in the other. Each of the first three lists is preceded by a
 * presence bit, while snapshots always carry a count. Deser fills the existing lists in place, so
 * one instance can be reused across packets.
 */
using System;
using System.Collections.Generic;

namespace FullMetalMonsters.Core.Network
{
    [Serializable]
    public class PlayersDataDTO
    {
        public List<DamageRecord> Damage = new List<DamageRecord>();
        public List<StatusEffectRecord> StatusEffects = new List<StatusEffectRecord>(); //status effect records
        public List<PlayerSnapshot> SnapShots = new List<PlayerSnapshot>(); //states of 0-15 players
        public List<SpawnRequest> SpawnRequests = new List<SpawnRequest>(); //spawn requests
        public byte Tick;

        public void Ser(IBitPacker packer, bool withTick = true)
        {
            // A single false bit stands for an empty list, so an empty section costs one bit
            // instead of a count field.
            packer.WriteBool(SpawnRequests.Count > 0);
            if (SpawnRequests.Count > 0)
            {
                // The 4-bit count field holds 0 to 15, so this section carries at most 15
                // requests; the damage count below gets 8 bits, up to 255.
                packer.WriteByte((byte) SpawnRequests.Count, 4);
                for (var i = 0; i < SpawnRequests.Count; i++)
                {
                    SpawnRequests[i].Ser(packer);
                }
            }

            packer.WriteBool(Damage.Count > 0);
            if (Damage.Count > 0)
            {
                packer.WriteByte((byte) Damage.Count, 8);
                for (var i = 0; i < Damage.Count; i++)
                {
                    Damage[i].Ser(packer);
                }
            }

            packer.WriteBool(StatusEffects.Count > 0);
            if (StatusEffects.Count > 0)
            {
                packer.WriteByte((byte) StatusEffects.Count, 4);
                for (var i = 0; i < StatusEffects.Count; i++)
                {
                    StatusEffects[i].Ser(packer);
                }
            }

            // Snapshots have no presence bit: an empty list still writes a 4-bit zero count.
            packer.WriteByte((byte) SnapShots.Count, 4);
            for (var i = 0; i < SnapShots.Count; i++)
            {
                SnapShots[i].Ser(packer);
            }

            // Passing withTick as false leaves the tick byte off the end of the stream.
            if (withTick)
                packer.WriteByte(Tick, 8);
        }

        public void Deser(MatchParameters matchParameters, IBitPacker packer)
        {
            if (packer.ReadBool())
            {
                SpawnRequests.Resize(packer.ReadByte(4), () => new SpawnRequest());
                for (int i = 0; i < SpawnRequests.Count; i++)
                {
                    SpawnRequests[i].Deser(packer);
                }
            }
            else
            {
                // Clearing matters when the object is reused: without it, records from an earlier
                // packet would survive a packet that sent none.
                SpawnRequests.Clear();
            }

            if (packer.ReadBool())
            {
                Damage.Resize(packer.ReadByte(8), () => new DamageRecord());
                for (int i = 0; i < Damage.Count; i++)
                {
                    Damage[i].Deser(packer);
                }
            }
            else
            {
                Damage.Clear();
            }

            if (packer.ReadBool())
            {
                StatusEffects.Resize(packer.ReadByte(4), () => new StatusEffectRecord());
                for (int i = 0; i < StatusEffects.Count; i++)
                {
                    StatusEffects[i].Deser(packer);
                }
            }
            else
            {
                StatusEffects.Clear();
            }

            SnapShots.Resize(packer.ReadByte(4), () => new PlayerSnapshot());
            for (int i = 0; i < SnapShots.Count; i++)
            {
                SnapShots[i].Deser(matchParameters, packer);
            }

            Tick = packer.ReadByte(8);
        }
    }
}
