using System;
using System.Collections.Generic;
using FullMetalMonsters.Core.Network;
using UnityEngine;

namespace FullMetalMonsters.Core
{
    /// <summary>
    /// One tick of a player's input, as it is sampled, sent and replayed. The diff forms write a
    /// flag per field and the value only when it differs from the reference sample.
    /// </summary>
    [Serializable]
    public class InputData
    {
        /// <summary>
        /// Names that mean the same button share a value: the bots' Shoot and AlternativeFire, the
        /// touch view's Fire and FireAlt and the autofire LFMask and RFMask are the sustain and
        /// burst weapon buttons; PrimaryAbility and SecondaryAbility are Ability1 and Ability2.
        /// </summary>
        [Flags]
        public enum ButtonsEnum : ushort
        {
            None = 0,
            SustainWeapon = 1,
            BurstWeapon = 2,
            Ability1 = 4,
            Ability2 = 8,
            Ability3 = 16,
            LockTarget = 32,
            NextTarget = 64,
            ModeStrafe = 128,
            ControlType = 256,
            UI = 512,
            Reserved = 1024,

            Shoot = SustainWeapon,
            Fire = SustainWeapon,
            LFMask = SustainWeapon,
            AlternativeFire = BurstWeapon,
            FireAlt = BurstWeapon,
            RFMask = BurstWeapon,
            PrimaryAbility = Ability1,
            SecondaryAbility = Ability2
        }

        /// <summary>
        /// Not written by Ser; the snapshot that carries the sample restores it.
        /// </summary>
        public byte InstanceId;
        public Vector3 MoveDirection;
        public Vector3 ViewDirection;
        public Vector3 AimingPosition;
        public ButtonsEnum Buttons;
        public byte AimedTargetId;
        public bool IsTargetLocked;
        public bool IsTargetAimed;
        public List<AbilityInputData> AbilitiesData = new List<AbilityInputData>();

        public void Ser(IBitPacker packer)
        {
            WriteVector(packer, MoveDirection);
            WriteVector(packer, ViewDirection);
            WriteVector(packer, AimingPosition);
            packer.WriteUShort((ushort) Buttons);
            packer.WriteByte(AimedTargetId);
            packer.WriteBool(IsTargetLocked);
            packer.WriteBool(IsTargetAimed);
            WriteAbilities(packer);
        }

        public void Deser(IBitPacker packer)
        {
            MoveDirection = ReadVector(packer);
            ViewDirection = ReadVector(packer);
            AimingPosition = ReadVector(packer);
            Buttons = (ButtonsEnum) packer.ReadUShort();
            AimedTargetId = packer.ReadByte();
            IsTargetLocked = packer.ReadBool();
            IsTargetAimed = packer.ReadBool();
            ReadAbilities(packer);
        }

        public void SerDiff(IBitPacker packer, InputData diff)
        {
            WriteVectorDiff(packer, MoveDirection, diff.MoveDirection);
            WriteVectorDiff(packer, ViewDirection, diff.ViewDirection);
            WriteVectorDiff(packer, AimingPosition, diff.AimingPosition);
            packer.WriteBool(Buttons != diff.Buttons);
            if (Buttons != diff.Buttons)
                packer.WriteUShort((ushort) Buttons);
            packer.WriteBool(AimedTargetId != diff.AimedTargetId);
            if (AimedTargetId != diff.AimedTargetId)
                packer.WriteByte(AimedTargetId);
            // One bit each either way, so the flags are written whole.
            packer.WriteBool(IsTargetLocked);
            packer.WriteBool(IsTargetAimed);
            WriteAbilities(packer);
        }

        public void DeserDiff(IBitPacker packer, InputData diff)
        {
            MoveDirection = packer.ReadBool() ? ReadVector(packer) : diff.MoveDirection;
            ViewDirection = packer.ReadBool() ? ReadVector(packer) : diff.ViewDirection;
            AimingPosition = packer.ReadBool() ? ReadVector(packer) : diff.AimingPosition;
            Buttons = packer.ReadBool() ? (ButtonsEnum) packer.ReadUShort() : diff.Buttons;
            AimedTargetId = packer.ReadBool() ? packer.ReadByte() : diff.AimedTargetId;
            IsTargetLocked = packer.ReadBool();
            IsTargetAimed = packer.ReadBool();
            ReadAbilities(packer);
        }

        /// <summary>
        /// Each entry carries its ability mask and button, so the reader can rebuild its type.
        /// </summary>
        private void WriteAbilities(IBitPacker packer)
        {
            packer.WriteByte((byte) AbilitiesData.Count, 4);
            foreach (var ability in AbilitiesData)
            {
                packer.WriteByte((byte) ability.GetAbilityMask());
                packer.WriteUShort((ushort) ability.ControlButton);
                ability.Ser(packer);
            }
        }

        /// <summary>
        /// A new list is built, since the old one may be shared with the input source.
        /// </summary>
        private void ReadAbilities(IBitPacker packer)
        {
            int count = packer.ReadByte(4);
            AbilitiesData = new List<AbilityInputData>(count);
            for (var i = 0; i < count; i++)
            {
                var mask = (AbilityState.AbilitiesMask) packer.ReadByte();
                var button = (ButtonsEnum) packer.ReadUShort();
                var ability = AbilityUtils.GetAbilityInputData(mask, null, button);
                ability.Deser(packer);
                AbilitiesData.Add(ability);
            }
        }

        private static void WriteVector(IBitPacker packer, Vector3 value)
        {
            packer.WriteFloat(value.x);
            packer.WriteFloat(value.y);
            packer.WriteFloat(value.z);
        }

        private static Vector3 ReadVector(IBitPacker packer)
        {
            return new Vector3(packer.ReadFloat(), packer.ReadFloat(), packer.ReadFloat());
        }

        /// <summary>
        /// Compared exactly, so the reader rebuilds the same value bit for bit.
        /// </summary>
        private static void WriteVectorDiff(IBitPacker packer, Vector3 value, Vector3 diff)
        {
            var changed = !value.Equals(diff);
            packer.WriteBool(changed);
            if (changed)
                WriteVector(packer, value);
        }
    }
}
