/*
 * Encodes one match tick's content: optional match data (kill records, HP records, spawn responses
 * and match state), followed by player snapshots. `Ser` and `Deser` write everything. `SerDiff`
 * and `DeserDiff` send kill records only for new instances, HP records as removals plus changes,
 * and the match state and player snapshots relative to supplied references. Spawn responses are
 * always sent in full. Decoding reuses list items through `SerializationHelpers.Resize`, and it
 * relies on `MatchParameters.InstancesMap` already holding an entry for every instance id the
 * packet names.
 */
using System;
using System.Collections.Generic;

namespace FullMetalMonsters.Core.Network
{
    [Serializable]
    public class SpawnResponse
    {
        public bool Approved;
        public byte PlayerId;
        public byte InstanceId;
        public PlayerState State;
        [NonSerialized] public bool RetrySpawn;

        /// <summary>
        /// An approved response must name an instance id already present in
        /// `matchParameters.InstancesMap`, because the indexer throws on a missing key. `PlayerId`
        /// is not on the wire; it is taken from that map entry. An existing `State` object is
        /// reused.
        /// </summary>
        public void Deser(IBitPacker packer, MatchParameters matchParameters)
        {
            Approved = packer.ReadBool();
            InstanceId = packer.ReadByte(8);
            if (Approved)
            {
                if (State == null)
                {
                    State = new PlayerState();
                }

                // The map value's `Key` is the player id and its `Value` is the hero id. Both are
                // passed to `PlayerState.Deser` along with the instance id.
                Configs.SerializableKeyValuePair<byte, byte> playerHeroIds = matchParameters.InstancesMap[InstanceId];
                PlayerId = playerHeroIds.Key;
                State.Deser(matchParameters, playerHeroIds.Key, playerHeroIds.Value, InstanceId, packer);
            }
            else
            {
                State = null;
            }
        }

        /// <summary>
        /// `State` is written only when the response is approved, so it must be non-null whenever
        /// `Approved` is true.
        /// </summary>
        public void Ser(IBitPacker packer)
        {
            packer.WriteBool(Approved);
            packer.WriteByte(InstanceId, 8);
            if (Approved)
            {
                State.Ser(packer);
            }
        }
    }

    [Serializable]
    public class MatchDataDTO
    {
        public bool HasMatchData = false;
        public MatchState MatchState;
        /// <summary>
        /// A single byte, so the tick number wraps past 255. `FromServerDTO` looks for `Tick == 0`
        /// to choose the base snapshot for diffs.
        /// </summary>
        public byte Tick;
        public List<PlayerSnapshot> SnapShots = new List<PlayerSnapshot>();
        public List<SpawnResponse> Response = new List<SpawnResponse>();
        public List<KillerRecord> KillRecords = new List<KillerRecord>();
        public List<HPRecord> HpRecords = new List<HPRecord>();

        /// <summary>
        /// Wire order: tick, the `HasMatchData` bit, then (only when that bit is set) kills, HP,
        /// responses and match state, each behind its own presence bit, and finally the snapshots.
        /// </summary>
        public void Ser(IBitPacker packer)
        {
            packer.WriteByte(Tick, 8);
            packer.WriteBool(HasMatchData);
            if (HasMatchData)
            {
                packer.WriteBool(KillRecords.Count > 0);
                if (KillRecords.Count > 0)
                {
                    // The kill count uses 8 bits, so at most 255 kill records.
                    packer.WriteByte((byte) KillRecords.Count, 8);
                    for (int i = 0; i < KillRecords.Count; i++)
                    {
                        packer.WriteByte(KillRecords[i].InstanceId, 8);
                        packer.WriteByte(KillRecords[i].KillerId, 8);
                    }
                }
                
                packer.WriteBool(HpRecords.Count > 0);
                if (HpRecords.Count > 0)
                {
                    // The HP count uses only 5 bits, so at most 31 HP records fit in a full
                    // encoding.
                    packer.WriteByte((byte)HpRecords.Count, 5);
                    for (int i = 0; i < HpRecords.Count; i++)
                    {
                        HpRecords[i].Ser(packer);
                    }
                }
                

                packer.WriteBool(Response.Count > 0);
                if (Response.Count > 0)
                {
                    // The response count uses 4 bits here (at most 15), while `SerDiff` writes it
                    // in 8 bits.
                    packer.WriteByte((byte)Response.Count, 4);
                    for (int i = 0; i < Response.Count; i++)
                    {
                        Response[i].Ser(packer);
                    }
                }

                packer.WriteBool(MatchState != null);
                if (MatchState != null)
                {
                    MatchState.Ser(packer);
                }
            }
           
            packer.WriteBool(SnapShots.Count > 0);
            if (SnapShots.Count > 0)
            {
                // The snapshot count uses 4 bits, so at most 15 players per tick.
                packer.WriteByte((byte) SnapShots.Count, 4);
                for (int i = 0; i < SnapShots.Count; i++)
                {
                    SnapShots[i].Ser(packer);
                }
            }
           
        }

        /// <summary>
        /// Mirrors `Ser` bit for bit, and clears each list whose presence bit is false. When
        /// `HasMatchData` is false, the three lists are cleared but `MatchState` keeps whatever it
        /// held before.
        /// </summary>
        public void Deser(MatchParameters matchParams, IBitPacker packer)
        {
            Tick = packer.ReadByte(8);
            HasMatchData = packer.ReadBool();

            if (HasMatchData)
            {
                if (packer.ReadBool())
                {
                    SerializationHelpers.Resize(KillRecords, packer.ReadByte(8), () => new KillerRecord());
                    for (int i = 0; i < KillRecords.Count; i++)
                    {
                        KillRecords[i].InstanceId = packer.ReadByte(8);
                        KillRecords[i].KillerId = packer.ReadByte(8);
                    }
                }
                else
                {
                    KillRecords.Clear();
                }
                
                if (packer.ReadBool())
                {
                    SerializationHelpers.Resize(HpRecords, packer.ReadByte(5),() => new HPRecord());
                    for (int i = 0; i < HpRecords.Count; i++)
                    {
                        HpRecords[i].Deser(packer);
                    }
                }
                else
                {
                    HpRecords.Clear();
                }
                
                if (packer.ReadBool())
                {
                    SerializationHelpers.Resize(Response, packer.ReadByte(4),() => new SpawnResponse());
                    for (int i = 0; i < Response.Count; i++)
                    {
                        Response[i].Deser(packer, matchParams);
                    }
                }
                else
                {
                    Response.Clear();
                }
                
                if (packer.ReadBool())
                {
                    if (MatchState == null)
                    {
                        MatchState = new MatchState();
                    }

                    MatchState.Deser(packer);
                }
                else
                {
                    MatchState = null;
                }
            }
            else
            {
                Response.Clear();
                HpRecords.Clear();
                KillRecords.Clear();
            }
            
            if (packer.ReadBool())
            {
                SerializationHelpers.Resize(SnapShots, packer.ReadByte(4),() => new PlayerSnapshot());
                for (int i = 0; i < SnapShots.Count; i++)
                {
                    SnapShots[i].Deser(matchParams, packer);
                }
            }
            else
            {
                SnapShots.Clear();
            }
        }
        
        /// <summary>
        /// A null `matchDiff` writes a false bit followed by a full `Ser`. Otherwise kill and HP
        /// records are encoded against `matchDiff`. `input` and `state` return the reference input
        /// sample and player state for an instance id, and may return null when there is none.
        /// `indexes` is reused as scratch for each section in turn.
        /// </summary>
        public void SerDiff(IBitPacker packer, MatchDataDTO matchDiff, List<int> indexes, Func<byte, InputData> input, Func<byte, PlayerState> state)
        {
            packer.WriteBool(matchDiff != null);
            if (matchDiff == null)
            {
                Ser(packer);
                return;
            }
            packer.WriteByte(Tick, 8);
            packer.WriteBool(HasMatchData);
            if (HasMatchData)
            {
                indexes.Clear();
                // Sends only kill records whose `InstanceId` does not appear in the reference. The
                // receiver copies the reference's kill list and appends these, so kill records are
                // only ever added in diff mode.
                for (int i = 0; i < KillRecords.Count; i++)
                {
                    if (matchDiff.KillRecords.Find(el => el.InstanceId == KillRecords[i].InstanceId) == null)
                    {
                        indexes.Add(i);
                    }
                }
                
                packer.WriteBool(indexes.Count > 0);
                if (indexes.Count > 0)
                {
                    packer.WriteByte((byte)indexes.Count, 8);
                    for (int i = 0; i < indexes.Count; i++)
                    {
                        KillerRecord record = KillRecords[indexes[i]];
                        packer.WriteByte(record.InstanceId, 8);
                        packer.WriteByte(record.KillerId, 8);
                    }
                }
                
                indexes.Clear();
                // Removal indexes point into the reference's HP list.
                HpRecords.DiffRemoved(matchDiff.HpRecords, indexes);
                packer.WriteBool(indexes.Count > 0);
                if (indexes.Count > 0)
                {
                    packer.WriteByte((byte)indexes.Count, 8);
                    // The indexes are written from highest to lowest, so the receiver's `RemoveAt`
                    // calls in read order never shift an index that is still to be removed. For
                    // example, with indexes [1, 3], it writes 3 then 1.
                    for (int i = indexes.Count - 1; i >= 0; i--)
                    {
                        packer.WriteByte((byte)indexes[i], 8);
                    }
                }
                
                indexes.Clear();
                // The comparer returns true when HP and all six durations match, so only records
                // that are new or differ in one of these values are sent.
                HpRecords.DiffAddedChanged(matchDiff.HpRecords, indexes, (one, other) =>
                    one.HP == other.HP && one.StunDuration == other.StunDuration && one.SilenceDuration == other.SilenceDuration &&
                    one.DisarmDuration == other.DisarmDuration && one.StealthDuration == other.StealthDuration &&
                    one.RootDuration == other.RootDuration && one.ReflectDuration == other.ReflectDuration);
                packer.WriteBool(indexes.Count > 0);
                if (indexes.Count > 0)
                {
                    packer.WriteByte((byte)indexes.Count, 8);
                    for (int i = 0; i < indexes.Count; i++)
                    {
                        // Each changed or added record goes out in full. The receiver matches it
                        // by `InstanceId`, overwriting the existing record or appending a new one.
                        HpRecords[indexes[i]].Ser(packer);
                    }
                }

                packer.WriteBool(Response.Count > 0);
                if (Response.Count > 0)
                {
                    packer.WriteByte((byte)Response.Count, 8);
                    for (int i = 0; i < Response.Count; i++)
                    {
                        Response[i].Ser(packer);
                    }
                }
                packer.WriteBool(MatchState != null);
                if (MatchState != null)
                {
                    // `indexes` is passed on as scratch for the match-state diff.
                    MatchState.SerDiff(packer, matchDiff?.MatchState, indexes);
                }
            }
           
            
            packer.WriteBool(SnapShots.Count > 0);
            if (SnapShots.Count > 0)
            {
                packer.WriteByte((byte)SnapShots.Count, 4);
                for (int i = 0; i < SnapShots.Count; i++)
                {
                    // Each player is encoded against the input sample and state that the callbacks
                    // find for its instance id.
                    SnapShots[i].SerDiff(packer, input(SnapShots[i].InstanceId), state(SnapShots[i].InstanceId));
                }
            }
        }
        
        /// <summary>
        /// `matchDiff` must be non-null whenever the stream's `HasMatchData` bit is set, because
        /// its lists are read directly. Its kill and HP records form the starting point that the
        /// incoming additions, removals and changes are applied to.
        /// </summary>
        public void DeserDiff(MatchParameters matchParams, IBitPacker packer, MatchDataDTO matchDiff, Func<byte, InputData> input, Func<byte, PlayerState> state)
        {
            if (!packer.ReadBool())
            {
                Deser(matchParams, packer);
                return;
            }
            Tick = packer.ReadByte(8);
            HasMatchData = packer.ReadBool();

            if (HasMatchData)
            {
                // Starts from a copy of the reference's kill records. The loop below then appends
                // the new ones, reading them in the order `SerDiff` wrote them.
                SerializationHelpers.Resize(KillRecords, matchDiff.KillRecords.Count, () => new KillerRecord());
                for (int i = 0; i < KillRecords.Count; i++)
                {
                    matchDiff.KillRecords[i].CopyTo(KillRecords[i]);
                }
                if (packer.ReadBool())
                {
                    byte count = packer.ReadByte(8);
                    for (int i = 0; i < count; i++)
                    {
                        KillRecords.Add(new KillerRecord()
                        {
                            InstanceId = packer.ReadByte(8),
                            KillerId = packer.ReadByte(8),
                        });
                    }
                }
                
                // Copies the reference HP list position by position, so the removal indexes that
                // follow refer to the same positions that `DiffRemoved` computed on the sender.
                SerializationHelpers.Resize(HpRecords, matchDiff.HpRecords.Count, () => new HPRecord());
                for (int i = 0; i < HpRecords.Count; i++)
                {
                    matchDiff.HpRecords[i].CopyTo(HpRecords[i]);
                }
                
                if (packer.ReadBool())
                {
                    byte removedCount = packer.ReadByte(8);
                    for (int i = 0; i < removedCount; i++)
                    {
                        byte removedIndex = packer.ReadByte(8);
                        // The indexes arrive in descending order, so each removal leaves the
                        // remaining lower indexes valid.
                        HpRecords.RemoveAt(removedIndex);
                    }
                }
                if (packer.ReadBool())
                {
                    byte count = packer.ReadByte(8);
                    for (int i = 0; i < count; i++)
                    {
                        HPRecord newHp = new HPRecord();
                        newHp.Deser(packer);
                        // Matches by `InstanceId` rather than by position, because removals have
                        // already shifted positions and new instances may be appended.
                        HPRecord stayOrAdd = HpRecords.Find(inst => inst.InstanceId == newHp.InstanceId);
                        if (stayOrAdd != null)
                        {
                            newHp.CopyTo(stayOrAdd);
                        }
                        else
                        {
                            HpRecords.Add(newHp);
                        }
                    }
                }


                // Responses are not diffed; the list is rebuilt from the stream on every packet.
                Response.Clear();
                if (packer.ReadBool())
                {
                    SerializationHelpers.Resize(Response, packer.ReadByte(8),() => new SpawnResponse());
                    for (int i = 0; i < Response.Count; i++)
                    {
                        Response[i].Deser(packer, matchParams);
                    }
                }
                
                if (packer.ReadBool())
                {
                    if (MatchState == null)
                    {
                        MatchState = new MatchState();
                    }
                    MatchState.DeserDiff(packer, matchDiff.MatchState);
                }
                else
                {
                    MatchState = null;
                }
            }
            else
            {
                // With no match data, every match-data field is reset, including `MatchState`.
                Response.Clear();
                KillRecords.Clear();
                HpRecords.Clear();
                MatchState = null;
            }
            
            if (packer.ReadBool())
            {
                SerializationHelpers.Resize(SnapShots, packer.ReadByte(4),() => new PlayerSnapshot());
                for (int i = 0; i < SnapShots.Count; i++)
                {
                    // The callbacks come from `FromServerDTO` and supply the same reference input
                    // and state that the sender used for each instance.
                    SnapShots[i].DeserDiff(matchParams, packer, input, state);
                }
            }
            else
            {
                SnapShots.Clear();
            }
        }
    }
}
