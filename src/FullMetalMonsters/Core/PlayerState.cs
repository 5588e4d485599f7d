/*
 * Writes and reads one monster's simulated state through a bit packer, either in full (Ser/Deser)
 * or as changes against an earlier state (SerDiff/DeserDiff). Each reader takes the same bits in
 * the same order as its writer. The diff reader must be given the same reference state that the
 * writer compared against. Readers reuse the weapon objects already in their slots and ability
 * objects of a matching type. They rebuild ids, team and config from the caller and the match
 * parameters rather than from the stream.
 */
using System;
using System.Collections.Generic;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.Meta.Shared;
using UnityEngine;

namespace FullMetalMonsters.Core
{
    /// <summary>
    /// The simulated state of one spawned monster. The ids are not written: the reader takes them
    /// from the match's instance map, and the team and config from the match parameters.
    /// </summary>
    [Serializable]
    public class PlayerState
    {
        public byte PlayerId;
        public byte InstanceId;
        public byte TeamId;
        public byte HangarId;
        [NonSerialized]
        public DinoInstance Config;
        public float Hp;
        public Vector3Shared Position;
        public Vector3Shared Velocity;
        public float RotationY;
        /// <summary>
        /// Null entries are allowed and go on the wire as a single cleared presence bit.
        /// </summary>
        public List<WeaponState> WeaponStates = new List<WeaponState>();
        /// <summary>
        /// Entries must not be null, because every writer calls GetTypeId on each one.
        /// </summary>
        public List<AbilityState> AbilityStates = new List<AbilityState>();

        /// <summary>
        /// Only yaw is kept and pitch and roll are always zero, so RotationY 90 gives a turn of 90
        /// degrees about the up axis.
        /// </summary>
        public Quaternion Rotation => Quaternion.Euler(0f, RotationY, 0f);

        /// <summary>
        /// The field order here is the wire format: Hp, position, velocity, yaw, then weapons and
        /// abilities. Deser must read in exactly this order.
        /// </summary>
        public void Ser(IBitPacker packer)
        {
            packer.WriteFloat(Hp);
            WriteVector(packer, Position);
            WriteVector(packer, Velocity);
            packer.WriteFloat(RotationY);

            // The count takes 4 bits, so a list of 0 to 15 entries fits.
            packer.WriteByte((byte) WeaponStates.Count, 4);
            foreach (var weapon in WeaponStates)
            {
                packer.WriteBool(weapon != null);
                if (weapon != null)
                    WriteWeapon(packer, weapon);
            }

            packer.WriteByte((byte) AbilityStates.Count, 4);
            foreach (var ability in AbilityStates)
            {
                // The type id comes first so the reader can pick or create the right ability class
                // before it reads the body.
                packer.WriteByte((byte) ability.GetTypeId());
                ability.Serialize(packer);
            }
        }

        /// <summary>
        /// The ids come from the caller, not the stream. SetIds runs first so that Config and
        /// TeamId are set before the body is read.
        /// </summary>
        public void Deser(MatchParameters matchParameters, byte playerId, byte hangarId, byte instanceId, IBitPacker packer)
        {
            SetIds(matchParameters, playerId, hangarId, instanceId);
            Hp = packer.ReadFloat();
            Position = ReadVector(packer);
            Velocity = ReadVector(packer);
            RotationY = packer.ReadFloat();

            // After the resize, any slot object still in the list is handed to ReadWeapon, which
            // keeps it and so keeps its weapon config. A cleared presence bit empties the slot.
            WeaponStates.Resize(packer.ReadByte(4), () => null);
            for (var i = 0; i < WeaponStates.Count; i++)
                WeaponStates[i] = packer.ReadBool() ? ReadWeapon(packer, WeaponStates[i]) : null;

            AbilityStates.Resize(packer.ReadByte(4), () => null);
            for (var i = 0; i < AbilityStates.Count; i++)
            {
                // StateFor keeps the existing state when its type matches the id just read and
                // otherwise creates one, so Deserialize always gets an object of the written type.
                AbilityStates[i] = StateFor(AbilityStates[i], (AbilityState.AbilitiesMask) packer.ReadByte());
                AbilityStates[i].Deserialize(packer);
            }
        }

        /// <summary>
        /// Every field gets a changed flag against diff. Weapons compare by slot; an ability slot
        /// holding the same ability type as in diff is written in its own diff form.
        /// </summary>
        public void SerDiff(IBitPacker packer, PlayerState diff)
        {
            // Each scalar costs one flag bit when unchanged. For example, Hp 100 against a diff Hp
            // of 100 writes only a 0 bit, while Hp 90 writes a 1 bit and the float.
            WriteFloatDiff(packer, Hp, diff.Hp);
            WriteVectorDiff(packer, Position, diff.Position);
            WriteVectorDiff(packer, Velocity, diff.Velocity);
            WriteFloatDiff(packer, RotationY, diff.RotationY);

            packer.WriteByte((byte) WeaponStates.Count, 4);
            for (var i = 0; i < WeaponStates.Count; i++)
            {
                var weapon = WeaponStates[i];
                packer.WriteBool(weapon != null);
                if (weapon == null)
                    continue;
                // A slot with no counterpart in diff, or a null one there, is always sent in full.
                var reference = i < diff.WeaponStates.Count ? diff.WeaponStates[i] : null;
                var changed = reference == null || weapon.AmmoLeft != reference.AmmoLeft ||
                              weapon.RechargeState != reference.RechargeState;
                packer.WriteBool(changed);
                if (changed)
                    WriteWeapon(packer, weapon);
            }

            packer.WriteByte((byte) AbilityStates.Count, 4);
            for (var i = 0; i < AbilityStates.Count; i++)
            {
                var ability = AbilityStates[i];
                var reference = i < diff.AbilityStates.Count ? diff.AbilityStates[i] : null;
                // When the slot held a different ability type in diff there is no like state to
                // diff against, so the full form is written.
                var diffed = reference != null && reference.GetTypeId() == ability.GetTypeId();
                packer.WriteByte((byte) ability.GetTypeId());
                packer.WriteBool(diffed);
                if (diffed)
                    ability.SerializeDiff(packer, reference);
                else
                    ability.Serialize(packer);
            }
        }

        /// <summary>
        /// diff must be the same state the writer passed to SerDiff, since the flags only say which
        /// values to take from it.
        /// </summary>
        public void DeserDiff(MatchParameters matchParameters, byte playerId, byte hangarId, byte instanceId, PlayerState diff, IBitPacker packer)
        {
            SetIds(matchParameters, playerId, hangarId, instanceId);
            // A cleared flag takes the value from diff unchanged.
            Hp = packer.ReadBool() ? packer.ReadFloat() : diff.Hp;
            Position = packer.ReadBool() ? ReadVector(packer) : diff.Position;
            Velocity = packer.ReadBool() ? ReadVector(packer) : diff.Velocity;
            RotationY = packer.ReadBool() ? packer.ReadFloat() : diff.RotationY;

            WeaponStates.Resize(packer.ReadByte(4), () => null);
            for (var i = 0; i < WeaponStates.Count; i++)
            {
                if (!packer.ReadBool())
                {
                    WeaponStates[i] = null;
                    continue;
                }

                // A cleared changed bit means the writer found a non-null weapon at this index in
                // diff, so diff.WeaponStates[i] is expected to exist here.
                if (packer.ReadBool())
                {
                    WeaponStates[i] = ReadWeapon(packer, WeaponStates[i]);
                }
                else
                {
                    // The slot's own object is reused when present, so only the values from diff
                    // are copied into it.
                    WeaponStates[i] = WeaponStates[i] ?? new WeaponState();
                    diff.WeaponStates[i].CopyTo(WeaponStates[i]);
                }
            }

            AbilityStates.Resize(packer.ReadByte(4), () => null);
            for (var i = 0; i < AbilityStates.Count; i++)
            {
                AbilityStates[i] = StateFor(AbilityStates[i], (AbilityState.AbilitiesMask) packer.ReadByte());
                // A set bit means SerDiff found the same ability type at this index in diff, so
                // diff.AbilityStates[i] is the matching reference.
                if (packer.ReadBool())
                    AbilityStates[i].DeserializeDiff(packer, diff.AbilityStates[i]);
                else
                    AbilityStates[i].Deserialize(packer);
            }
        }

        /// <summary>
        /// Config and team stay unset while the player is not yet in the match parameters.
        /// </summary>
        private void SetIds(MatchParameters matchParameters, byte playerId, byte hangarId, byte instanceId)
        {
            PlayerId = playerId;
            HangarId = hangarId;
            InstanceId = instanceId;
            // When the player is not found, TeamId and Config keep whatever values they had before
            // this call.
            var player = matchParameters.Players.Find(pl => pl.Id == playerId);
            if (player != null)
            {
                TeamId = player.Team;
                // hangarId indexes the player's Config, so it must be in range for it.
                Config = player.Config[hangarId];
            }
        }

        private static AbilityState StateFor(AbilityState current, AbilityState.AbilitiesMask type)
        {
            return current != null && current.GetTypeId() == type ? current : AbilityCreator.CreateStateById(type);
        }

        private static void WriteWeapon(IBitPacker packer, WeaponState weapon)
        {
            packer.WriteByte(weapon.AmmoLeft);
            packer.WriteFloat(weapon.RechargeState);
        }

        /// <summary>
        /// Reuses the slot's state, so its weapon config is kept.
        /// </summary>
        private static WeaponState ReadWeapon(IBitPacker packer, WeaponState weapon)
        {
            weapon = weapon ?? new WeaponState();
            weapon.AmmoLeft = packer.ReadByte();
            weapon.RechargeState = packer.ReadFloat();
            return weapon;
        }

        private static void WriteVector(IBitPacker packer, Vector3Shared value)
        {
            packer.WriteFloat(value.X);
            packer.WriteFloat(value.Y);
            packer.WriteFloat(value.Z);
        }

        private static Vector3Shared ReadVector(IBitPacker packer)
        {
            return new Vector3Shared(packer.ReadFloat(), packer.ReadFloat(), packer.ReadFloat());
        }

        private static void WriteFloatDiff(IBitPacker packer, float value, float diff)
        {
            // The comparison is exact, and a NaN never equals itself, so a NaN value is always
            // written.
            packer.WriteBool(value != diff);
            if (value != diff)
                packer.WriteFloat(value);
        }

        private static void WriteVectorDiff(IBitPacker packer, Vector3Shared value, Vector3Shared diff)
        {
            // One flag covers all three axes, so a change in any one of them writes the whole
            // vector.
            var changed = value.X != diff.X || value.Y != diff.Y || value.Z != diff.Z;
            packer.WriteBool(changed);
            if (changed)
                WriteVector(packer, value);
        }
    }
}
