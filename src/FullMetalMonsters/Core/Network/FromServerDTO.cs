/*
 * Encodes one server-to-client packet: a header of timing fields and packet ids, new
 * instance-to-player mappings, and up to 15 match snapshots, written through an `IBitPacker`.
 * `Ser` and `Deser` carry everything. `SerDiff` and `DeserDiff` instead encode against an earlier
 * packet, which the receiver must still hold in its `CircularSampler` under the same `PacketId`.
 * The first snapshot's players are compared with the reference's Tick 0 snapshot, and each later
 * snapshot with the one before it in the same packet. `Deser` and `DeserDiff` also add each
 * decoded instance mapping to the shared `MatchParameters.InstancesMap`, which `SpawnResponse` and
 * player decoding read from.
 */
using System;
using System.Collections.Generic;

namespace FullMetalMonsters.Core.Network
{
    [Serializable]
    public class FromServerDTO
    {
        /// <summary>
        /// The snapshot count is sent in 4 bits, so only 0–15 snapshots survive a round trip.
        /// </summary>
        public List<MatchDataDTO> MatchSnapshots = new List<MatchDataDTO>();
        /// <summary>
        /// Keyed by instance id; the value pairs a player id with a hero id, and each half is sent
        /// in 5 bits, so both must stay within 0–31.
        /// </summary>
        public Dictionary<byte, Configs.SerializableKeyValuePair<byte, byte>> InstancesMap = new Dictionary<byte, Configs.SerializableKeyValuePair<byte, byte>>();
        public long LastLocalTicksFromMatchStarted;
        public long TicksFromMatchStarted;
        public byte PacketId;
        public byte LastPacketIdReceived;
        public uint ServerStateTick;

        /// <summary>
        /// Set only by `DeserDiff`, from the packet id of the reference packet; `Ser` never writes
        /// it.
        /// </summary>
        public byte DiffPacketId;
        
        /// <summary>
        /// Field order here is the wire contract: `Deser` and `DeserDiff` read the same fields in
        /// the same order, so any change must be made in all of them together.
        /// </summary>
        public void Ser(IBitPacker packer)
        {
            packer.WriteLong(LastLocalTicksFromMatchStarted);
            packer.WriteLong(TicksFromMatchStarted);
            packer.WriteByte(PacketId, 8);
            packer.WriteByte(LastPacketIdReceived, 8);
            packer.WriteUint(ServerStateTick);
            // A presence bit stands in for the count byte when the map is empty, so a packet with
            // no mappings spends 1 bit instead of 9.
            packer.WriteBool(InstancesMap.Count > 0);
            if (InstancesMap.Count > 0)
            {
                // The count is cast to byte and written in 8 bits, so the map must hold at most
                // 255 entries to decode correctly.
                packer.WriteByte((byte)InstancesMap.Count, 8);
                foreach (KeyValuePair<byte, Configs.SerializableKeyValuePair<byte, byte>> pair in InstancesMap)
                {
                    packer.WriteByte(pair.Key, 8);
                    packer.WriteByte(pair.Value.Key, 5);
                    packer.WriteByte(pair.Value.Value, 5);
                }
            }
            
            packer.WriteByte((byte)MatchSnapshots.Count, 4);
            for (int i = 0; i < MatchSnapshots.Count; i++)
            {
                MatchSnapshots[i].Ser(packer);
            }
        }

        /// <summary>
        /// Reads the fields in `Ser` order, then registers each decoded mapping both on this object
        /// and on the shared `matchParams`, which snapshot decoding later uses to resolve player
        /// and hero ids.
        /// </summary>
        public void Deser(MatchParameters matchParams, IBitPacker packer)
        {
            LastLocalTicksFromMatchStarted = packer.ReadLong();
            TicksFromMatchStarted = packer.ReadLong();
            PacketId = packer.ReadByte(8);
            LastPacketIdReceived = packer.ReadByte(8);
            ServerStateTick = packer.ReadUint();

            if (packer.ReadBool())
            {
                int count = packer.ReadByte(8);

                for (int i = 0; i < count; i++)
                {
                    byte instanceId = packer.ReadByte(8);
                    byte playerId = packer.ReadByte(5);
                    byte heroId = packer.ReadByte(5);
                    // Only adds: a key that is already present keeps its old value, and neither
                    // map is cleared, so entries build up across calls.
                    if (!InstancesMap.ContainsKey(instanceId))
                    {
                        InstancesMap.Add(instanceId, new Configs.SerializableKeyValuePair<byte, byte>(playerId, heroId));
                    }

                    if (!matchParams.InstancesMap.ContainsKey(instanceId))
                    {
                        matchParams.InstancesMap.Add(instanceId, new Configs.SerializableKeyValuePair<byte, byte>(playerId, heroId));
                    }
                }
            }

            // Resize keeps the existing `MatchDataDTO` objects up to the new count and creates
            // only the missing ones, so snapshot instances are reused between packets.
            SerializationHelpers.Resize(MatchSnapshots, packer.ReadByte(4), () => new MatchDataDTO());
            for (int i = 0; i < MatchSnapshots.Count; i++)
            {
                MatchSnapshots[i].Deser(matchParams, packer);
            }
        }

        /// <summary>
        /// `indexes` is a scratch list that this call and the nested `SerDiff` calls overwrite. A
        /// null reference falls back to a full `Ser` behind a leading false bit.
        /// </summary>
        public void SerDiff(IBitPacker packer, FromServerDTO diffReference, List<int> indexes)
        {
            packer.WriteBool(diffReference != null);
            if (diffReference == null)
            {
                Ser(packer);
                return;
            }
            // The reference's `PacketId` goes first, so the receiver can fetch the same packet
            // from its sampler before it decodes anything else.
            packer.WriteByte(diffReference.PacketId, 8);
            packer.WriteLong(LastLocalTicksFromMatchStarted);
            packer.WriteLong(TicksFromMatchStarted);
            packer.WriteByte(PacketId, 8);
            packer.WriteByte(LastPacketIdReceived, 8);
            packer.WriteUint(ServerStateTick);

            // Only mappings whose key is missing from the reference are sent. For example, if the
            // reference knew instances 1 and 2 and this packet knows 1, 2 and 3, only 3 is
            // written.
            indexes.Clear();
            foreach (KeyValuePair<byte, Configs.SerializableKeyValuePair<byte, byte>> pair in InstancesMap)
            {
                if (!diffReference.InstancesMap.ContainsKey(pair.Key))
                {
                    indexes.Add(pair.Key);
                }
            }
            packer.WriteBool(indexes.Count > 0);
            if (indexes.Count > 0)
            {
                packer.WriteByte((byte)indexes.Count, 8);
                foreach (int index in indexes)
                {
                    byte key = (byte)index;
                    Configs.SerializableKeyValuePair<byte, byte> value = InstancesMap[key];
                    
                    packer.WriteByte(key, 8);
                    packer.WriteByte(value.Key, 5);
                    packer.WriteByte(value.Value, 5);
                }
            }
            packer.WriteByte((byte)MatchSnapshots.Count, 4);

            // Seeds the chain of per-player comparisons. The lambdas below read `prevDiff` when
            // they are called, during the `SerDiff` call, so snapshot i compares each player with
            // snapshot i−1, or with this Tick 0 snapshot when i is 0.
            MatchDataDTO prevDiff = diffReference.MatchSnapshots.Find(sn => sn.Tick == 0);
            for (int i = 0; i < MatchSnapshots.Count; i++)
            {
                MatchSnapshots[i].SerDiff(
                    packer,
                    diffReference.MatchSnapshots.FindLast(el => el.HasMatchData),
                    indexes,
                    instanceId => prevDiff.SnapShots.Find(sn => sn.InstanceId == instanceId)?.InputSample,
                    instanceId => prevDiff.SnapShots.Find(sn => sn.InstanceId == instanceId)?.State
                );
                prevDiff = MatchSnapshots[i];
            }
        }

        /// <summary>
        /// Returns false when the reference packet named in the stream is no longer in
        /// `diffSampler`. In that case nothing after the reference id is consumed and this object's
        /// fields stay partly overwritten.
        /// </summary>
        public bool DeserDiff(MatchParameters matchParams, IBitPacker packer, CircularSampler<FromServerDTO> diffSampler)
        {
            if (!packer.ReadBool())
            {
                Deser(matchParams, packer);
                return true;
            }

            DiffPacketId = packer.ReadByte(8);
            Sample<FromServerDTO> sampledDiff = diffSampler.GetSample(DiffPacketId);
            if (sampledDiff == null)
            {
                return false;
            }
            FromServerDTO diff = sampledDiff.Data;
            // Deep-copies the reference into this object through a serialize and deserialize round
            // trip, so later edits cannot touch the sampled packet.
            diff.CopyTo(matchParams, this);
            LastLocalTicksFromMatchStarted = packer.ReadLong();
            TicksFromMatchStarted = packer.ReadLong();
            PacketId = packer.ReadByte(8);
            LastPacketIdReceived = packer.ReadByte(8);
            ServerStateTick = packer.ReadUint();
            

            // Cleared after the copy, so this object's map ends up holding only the mappings sent
            // in this packet, while `matchParams.InstancesMap` keeps every mapping seen so far.
            InstancesMap.Clear();
            if (packer.ReadBool())
            {
                int count = packer.ReadByte(8);
                for (int i = 0; i < count; i++)
                {
                    byte instanceId = packer.ReadByte(8);
                    byte playerId = packer.ReadByte(5);
                    byte heroId = packer.ReadByte(5);
                    
                    if (!InstancesMap.ContainsKey(instanceId))
                    {
                        InstancesMap.Add(instanceId, new Configs.SerializableKeyValuePair<byte, byte>(playerId, heroId));
                    }

                    if (!matchParams.InstancesMap.ContainsKey(instanceId))
                    {
                        matchParams.InstancesMap.Add(instanceId, new Configs.SerializableKeyValuePair<byte, byte>(playerId, heroId));
                    }
                }
            }
            
            SerializationHelpers.Resize(MatchSnapshots, packer.ReadByte(4), () => new MatchDataDTO());

            
            // Mirrors the sender's chain exactly: the first snapshot decodes players against the
            // reference's Tick 0 snapshot, and each later one against the snapshot just decoded.
            MatchDataDTO prevDiff = diff.MatchSnapshots.Find(sn => sn.Tick == 0);
            for (int i = 0; i < MatchSnapshots.Count; i++)
            {
                MatchSnapshots[i].DeserDiff(
                    matchParams,
                    packer,
                    diff.MatchSnapshots.FindLast(el => el.HasMatchData),
                    instanceId => prevDiff.SnapShots.Find(sn => sn.InstanceId == instanceId)?.InputSample,
                    instanceId => prevDiff.SnapShots.Find(sn => sn.InstanceId == instanceId)?.State
                );

                prevDiff = MatchSnapshots[i];
            }

            return true;
        }
    }
    
    public static class FromServerDTOExtenstions
    {
        /// <summary>
        /// Makes a deep copy by running `Ser` into a fresh `StrictBitsPacker` and loading its
        /// flushed bytes into a second packer for `target.Deser`. As a result, `target`'s own map
        /// keeps entries it already had, and `matchParameters.InstancesMap` gains any mappings it
        /// lacked.
        /// </summary>
        public static void CopyTo(this FromServerDTO original, MatchParameters matchParameters, FromServerDTO target)
        {
            StrictBitsPacker bitsPacker = new StrictBitsPacker();
            original.Ser(bitsPacker);
            StrictBitsPacker bitstPackerTo = new StrictBitsPacker();
            bitstPackerTo.LoadData(bitsPacker.Flush());
            target.Deser(matchParameters, bitstPackerTo);
        }

    }
}
