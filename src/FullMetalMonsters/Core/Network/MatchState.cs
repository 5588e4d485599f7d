/*
 * Carries the shared match score state and packs it into a bit stream: per-player kills and dead
 * slots, team scores, beacon states, bot-to-host pairs and an optional result. Ser and Deser write
 * and read a full snapshot in a fixed section order, and each list starts with a narrow count
 * field. SerDiff and DeserDiff encode the state against an earlier reference: only new or changed
 * entries are written, and the reader rebuilds the state by copying the reference and applying
 * them. Writer and reader must use the same reference, order and bit widths, or every later field
 * is misread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FullMetalMonsters.Configs;

namespace FullMetalMonsters.Core.Network
{
    [Serializable]
    public class MatchState
    {
        /// <summary>
        /// Keys travel in 5 bits, so only keys from 0 to 31 round-trip.
        /// </summary>
        public List<SerializableKeyValuePair<byte, PersonalScore>> PlayerScore =
            new List<SerializableKeyValuePair<byte, PersonalScore>>();

        public List<SerializableKeyValuePair<byte, TeamScore>> TeamScores =
            new List<SerializableKeyValuePair<byte, TeamScore>>();

        public List<BeaconState> BeaconStates = new List<BeaconState>();
        /// <summary>
        /// The diff methods match pairs by Value and treat Key as the part that changes. Both
        /// travel in 5 bits.
        /// </summary>
        public List<SerializableKeyValuePair<byte, byte>> BotsHosts = new List<SerializableKeyValuePair<byte, byte>>();

        /// <summary>
        /// Null means there is no result yet. A presence bit comes before it on the wire.
        /// </summary>
        public MatchResult Result;

        /// <summary>
        /// The section order here must mirror Deser exactly. Counts use 5, 3, 4 and 4 bits, so the
        /// stream holds at most 31 player scores, 7 team scores, 15 beacons and 15 bot pairs.
        /// </summary>
        public void Ser(IBitPacker packer)
        {
            packer.WriteByte((byte) PlayerScore.Count, 5);
            for (var i = 0; i < PlayerScore.Count; i++)
            {
                packer.WriteByte(PlayerScore[i].Key, 5);
                packer.WriteByte(PlayerScore[i].Value.Kills, 8);
                packer.WriteByte((byte) PlayerScore[i].Value.DeadSlots.Count, 8);
                for (var j = 0; j < PlayerScore[i].Value.DeadSlots.Count; j++) packer.WriteByte(PlayerScore[i].Value.DeadSlots[j], 8);
            }

            packer.WriteByte((byte) TeamScores.Count, 3);
            for (var i = 0; i < TeamScores.Count; i++)
            {
                packer.WriteByte(TeamScores[i].Key, 5);
                packer.WriteUShort(TeamScores[i].Value.Score, 16);
            }

            packer.WriteByte((byte) BeaconStates.Count, 4);
            for (var i = 0; i < BeaconStates.Count; i++)
            {
                packer.WriteByte(BeaconStates[i].Id, 4);
                packer.WriteByte(BeaconStates[i].TeamId, 5);
                packer.WriteByte(BeaconStates[i].CapturingTeamId, 5);
                // TicksToCapture gets 10 bits, so only values from 0 to 1023 round-trip.
                packer.WriteUShort(BeaconStates[i].TicksToCapture, 10);
                packer.WriteByte(BeaconStates[i].TicksToScore, 8);
            }

            packer.WriteByte((byte) BotsHosts.Count, 4);
            for (var i = 0; i < BotsHosts.Count; i++)
            {
                packer.WriteByte(BotsHosts[i].Key, 5);
                packer.WriteByte(BotsHosts[i].Value, 5);
            }

            packer.WriteBool(Result != null);
            if (Result != null) Result.Ser(packer);
        }

        public void Deser(IBitPacker packer)
        {
            // Resize sets each list to the count just read, and the factory supplies any entries
            // it has to add. The loop then writes every listed field of every entry, so no earlier
            // values stay in those fields.
            PlayerScore.Resize(packer.ReadByte(5), () => new SerializableKeyValuePair<byte, PersonalScore>(0, new PersonalScore()));
            for (var i = 0; i < PlayerScore.Count; i++)
            {
                PlayerScore[i].Key = packer.ReadByte(5);
                PlayerScore[i].Value.Kills = packer.ReadByte(8);
                PlayerScore[i].Value.DeadSlots.Resize(packer.ReadByte(8), () => (byte) 0);
                for (var j = 0; j < PlayerScore[i].Value.DeadSlots.Count; j++) PlayerScore[i].Value.DeadSlots[j] = packer.ReadByte(8);
            }

            TeamScores.Resize(packer.ReadByte(3), () => new SerializableKeyValuePair<byte, TeamScore>(0, new TeamScore()));
            for (var i = 0; i < TeamScores.Count; i++)
            {
                TeamScores[i].Key = packer.ReadByte(5);
                TeamScores[i].Value.Score = packer.ReadUShort(16);
            }

            // The beacon count and each beacon Id use 4 bits, matching the widths Ser writes.
            int br_count = packer.ReadByte(4);
            BeaconStates.Resize(br_count, () => new BeaconState());
            for (var i = 0; i < BeaconStates.Count; i++)
            {
                BeaconStates[i].Id = packer.ReadByte(4);
                BeaconStates[i].TeamId = packer.ReadByte(5);
                BeaconStates[i].CapturingTeamId = packer.ReadByte(5);
                BeaconStates[i].TicksToCapture = packer.ReadUShort(10);
                BeaconStates[i].TicksToScore = packer.ReadByte(8);
            }

            BotsHosts.Resize(packer.ReadByte(4), () => new SerializableKeyValuePair<byte, byte>(0, 0));
            for (var i = 0; i < BotsHosts.Count; i++)
            {
                BotsHosts[i].Key = packer.ReadByte(5);
                BotsHosts[i].Value = packer.ReadByte(5);

            }

            if (packer.ReadBool())
            {
                // An existing Result object is reused and filled by its own Deser. A cleared bit
                // sets it to null.
                if (Result == null) Result = new MatchResult();
                Result.Deser(packer);
            }
            else
            {
                Result = null;
            }
        }

        /// <summary>
        /// Starts with a bit that says whether a reference exists. Without a reference the rest is
        /// a full Ser, which DeserDiff reads back through Deser. indexes is a scratch list from the
        /// caller: it is cleared before each section and ends up holding the bot-pair indexes.
        /// </summary>
        public void SerDiff(IBitPacker packer, MatchState diffReference, List<int> indexes)
        {
            packer.WriteBool(diffReference != null);
            if (diffReference == null)
            {
                Ser(packer);
                return;
            }

            SerializableKeyValuePair<byte, PersonalScore> diffVal;
            indexes.Clear();
            // A player entry counts as changed when its key is missing from the reference, its
            // Kills differ, or its DeadSlots count differs. Slot contents are not compared when
            // the counts match. For example, reference slots [2,5] against current [2,6] count as
            // unchanged.
            for (var i = 0; i < PlayerScore.Count; i++)
            {
                diffVal = diffReference.PlayerScore.Find(el => el.Key == PlayerScore[i].Key);
                if (diffVal == null ||
                    diffVal.Value.DeadSlots.Count != PlayerScore[i].Value.DeadSlots.Count || diffVal.Value.Kills != PlayerScore[i].Value.Kills) indexes.Add(i);
            }

            // Each section is a changed-flag bit, then, only when it is set, a count and the
            // changed entries in the same per-entry layout as Ser. Entries that exist only in the
            // reference produce nothing, so the reader keeps its copies of them.
            packer.WriteBool(indexes.Count > 0);
            if (indexes.Count > 0)
            {
                packer.WriteByte((byte) indexes.Count, 5);
                for (var i = 0; i < indexes.Count; i++)
                {
                    var val = PlayerScore[indexes[i]];
                    packer.WriteByte(val.Key, 5);
                    packer.WriteByte(val.Value.Kills, 8);
                    packer.WriteByte((byte) val.Value.DeadSlots.Count, 8);
                    for (var j = 0; j < val.Value.DeadSlots.Count; j++) packer.WriteByte(val.Value.DeadSlots[j], 8);
                }
            }

            SerializableKeyValuePair<byte, TeamScore> diffValTeam;
            indexes.Clear();
            for (var i = 0; i < TeamScores.Count; i++)
            {
                // A team entry is written when its key is new or its Score differs.
                diffValTeam = diffReference.TeamScores.Find(el => el.Key == TeamScores[i].Key);
                if (diffValTeam == null || TeamScores[i].Value.Score != diffValTeam.Value.Score) indexes.Add(i);
            }

            packer.WriteBool(indexes.Count > 0);
            if (indexes.Count > 0)
            {
                packer.WriteByte((byte) indexes.Count, 3);
                for (var i = 0; i < indexes.Count; i++)
                {
                    packer.WriteByte(TeamScores[indexes[i]].Key, 5);
                    packer.WriteUShort(TeamScores[indexes[i]].Value.Score, 16);
                }
            }

            BeaconState diffBeacon;
            indexes.Clear();
            for (var i = 0; i < BeaconStates.Count; i++)
            {
                // Beacons are matched by Id and compared on the other four fields.
                diffBeacon = diffReference.BeaconStates.Find(el => el.Id == BeaconStates[i].Id);
                if (diffBeacon == null || BeaconStates[i].TeamId != diffBeacon.TeamId || BeaconStates[i].CapturingTeamId != diffBeacon.CapturingTeamId ||
                    BeaconStates[i].TicksToCapture != diffBeacon.TicksToCapture || BeaconStates[i].TicksToScore != diffBeacon.TicksToScore) indexes.Add(i);
            }

            packer.WriteBool(indexes.Count > 0);
            if (indexes.Count > 0)
            {
                packer.WriteByte((byte) indexes.Count, 4);
                for (var i = 0; i < indexes.Count; i++)
                {
                    var val = BeaconStates[indexes[i]];
                    packer.WriteByte(val.Id, 4);
                    packer.WriteByte(val.TeamId, 5);
                    packer.WriteByte(val.CapturingTeamId, 5);
                    packer.WriteUShort(val.TicksToCapture, 10);
                    packer.WriteByte(val.TicksToScore, 8);
                }
            }

            indexes.Clear();
            SerializableKeyValuePair<byte, byte> diffKV;
            for (var i = 0; i < BotsHosts.Count; i++)
            {
                // Bot pairs are looked up by Value. A pair counts as changed when its Value is
                // absent from the reference or its Key differs.
                diffKV = diffReference.BotsHosts.Find(el => el.Value == BotsHosts[i].Value);
                if (diffKV == null || BotsHosts[i].Key != diffKV.Key) indexes.Add(i);
            }
            
            packer.WriteBool(indexes.Count > 0);
            if (indexes.Count > 0)
            {
                packer.WriteByte((byte) indexes.Count, 4);
                for (var i = 0; i < indexes.Count; i++)
                {
                    packer.WriteByte(BotsHosts[indexes[i]].Key, 5);
                    packer.WriteByte(BotsHosts[indexes[i]].Value, 5);
                }
            }

            // The result is not diffed. When present, it is written in full.
            packer.WriteBool(Result != null);
            if (Result != null) Result.Ser(packer);
        }

        /// <summary>
        /// Reads the leading reference bit. When it is clear, the stream holds a full snapshot and
        /// diffReference is not used. When it is set, diffReference must be the state the writer
        /// compared against, because every section starts from a copy of it.
        /// </summary>
        public void DeserDiff(IBitPacker packer, MatchState diffReference)
        {
            if (!packer.ReadBool())
            {
                Deser(packer);
                return;
            }

            // PlayerScore is replaced by a deep copy of the reference, with new PersonalScore
            // objects and copied slot lists. Edits below therefore leave diffReference unchanged,
            // and any list that callers held before is no longer this object's.
            PlayerScore = new List<SerializableKeyValuePair<byte, PersonalScore>>(diffReference.PlayerScore.Count);
            foreach (var el in diffReference.PlayerScore)
            {
                var ps = new PersonalScore {Kills = el.Value.Kills};
                foreach (var ds in el.Value.DeadSlots) ps.DeadSlots.Add(ds);
                PlayerScore.Add(new SerializableKeyValuePair<byte, PersonalScore>(el.Key, ps));
            }
            if (packer.ReadBool())
            {
                // Updates overwrite Kills but merge DeadSlots: an incoming slot is appended only
                // when it is missing. For example, reference slots [2,5] and incoming [5,7] give
                // [2,5,7]. This path removes no slots.
                var playerScoreLen = packer.ReadByte(5);
                for (var i = 0; i < playerScoreLen; i++)
                {
                    var id = packer.ReadByte(5);
                    var kills = packer.ReadByte(8);
                    var found = PlayerScore.Find(el => el.Key == id);
                    if (found == null)
                    {
                        // An unknown id becomes a new entry, and the slot loop below fills its
                        // DeadSlots.
                        found = new SerializableKeyValuePair<byte, PersonalScore>(id, new PersonalScore {Kills = kills});
                        PlayerScore.Add(found);
                    }
                    else
                    {
                        found.Value.Kills = kills;
                    }

                    var deadSlotsLen = packer.ReadByte(8);
                    for (int j = 0; j < deadSlotsLen; j++)
                    {
                        byte ds = packer.ReadByte(8);
                        if (!found.Value.DeadSlots.Contains(ds))
                        {
                            found.Value.DeadSlots.Add(ds);
                        }
                    }
                }
            }

            // Team scores are deep-copied the same way. An incoming score then replaces the score
            // of a known team or adds a new team entry.
            TeamScores = new List<SerializableKeyValuePair<byte, TeamScore>>(diffReference.TeamScores.Count);
            foreach (var el in diffReference.TeamScores)
            {
                TeamScores.Add(new SerializableKeyValuePair<byte, TeamScore>(el.Key, new TeamScore {Score = el.Value.Score}));
            }
            if (packer.ReadBool())
            {
                var teamScoresLen = packer.ReadByte(3);
                for (var i = 0; i < teamScoresLen; i++)
                {
                    var team = packer.ReadByte(5);
                    var score = packer.ReadUShort(16);
                    var found = TeamScores.Find(el => el.Key == team);
                    if (found == null)
                    {
                        found = new SerializableKeyValuePair<byte, TeamScore>(team, new TeamScore {Score = score});
                        TeamScores.Add(found);
                    }
                    else
                    {
                        found.Value.Score = score;
                    }
                }
            }

            // Beacon states are copied from the reference by position into this list's existing
            // objects, and the list is edited in place rather than replaced. Changed beacons are
            // then found by Id and overwritten, and an unknown Id is appended.
            BeaconStates.Resize(diffReference.BeaconStates.Count, () => new BeaconState());
            for (int i = 0; i < BeaconStates.Count; i++)
            {
                diffReference.BeaconStates[i].CopyTo(BeaconStates[i]);
            }

            if (packer.ReadBool())
            {
                var brStatesLen = packer.ReadByte(4);
                for (var i = 0; i < brStatesLen; i++)
                {
                    var id = packer.ReadByte(4);
                    var found = BeaconStates.Find(el => el.Id == id);
                    if (found == null)
                    {
                        found = new BeaconState {Id = id};
                        BeaconStates.Add(found);
                    }

                    found.TeamId = packer.ReadByte(5);
                    found.CapturingTeamId = packer.ReadByte(5);
                    found.TicksToCapture = packer.ReadUShort(10);
                    found.TicksToScore = packer.ReadByte(8);
                }
            }
            
            // Bot pairs are also copied by position. Each incoming pair is found by its Value and
            // gets its Key set, and a pair with an unknown Value is appended.
            BotsHosts.Resize(diffReference.BotsHosts.Count, () => new SerializableKeyValuePair<byte, byte>(0, 0));
            for (var i = 0; i < BotsHosts.Count; i++)
            {
                BotsHosts[i].Key = diffReference.BotsHosts[i].Key;
                BotsHosts[i].Value = diffReference.BotsHosts[i].Value;
            }

            if (packer.ReadBool())
            {
                int botsLen = packer.ReadByte(4);
                for (int i = 0; i < botsLen; i++)
                {
                    var hostId = packer.ReadByte(5);
                    var id = packer.ReadByte(5);
                    var found = BotsHosts.Find(el => el.Value == id);
                    if (found == null)
                    {
                        found = new SerializableKeyValuePair<byte, byte>(hostId, id);
                        BotsHosts.Add(found);
                    }

                    found.Key = hostId;
                }
            }

            // The result is read the same way as in Deser.
            if (packer.ReadBool())
            {
                if (Result == null) Result = new MatchResult();
                Result.Deser(packer);
            }
            else
            {
                Result = null;
            }
        }
    }
}
