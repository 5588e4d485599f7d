/*
 * Carries one instance's optional input sample and optional player state for network transfer,
 * keyed by an 8-bit InstanceId. Presence bits guard each part, and the diff variants add a bit
 * saying whether the part was encoded against a reference. On read, the snapshot's InstanceId is
 * copied into the nested objects. Decoding the state also needs the pair that
 * matchParameters.InstancesMap holds for that id.
 */
using System;

namespace FullMetalMonsters.Core.Network
{
    [Serializable]
    public class PlayerSnapshot : IHasInstanceId
    {
        public InputData InputSample;
        public PlayerState State;

        public byte InstanceId { get; set; }

        /// <summary>
        /// Must read the same bits in the same order that Ser writes them. The pair's Key and Value
        /// from InstancesMap are passed on to State.Deser.
        /// </summary>
        public void Deser(MatchParameters matchParameters, IBitPacker packer)
        {
            InstanceId = packer.ReadByte(8);
            if (packer.ReadBool())
            {
                if (InputSample == null) InputSample = new InputData();
                InputSample.Deser(packer);
                // Copies the snapshot's id onto the input so the two agree after every read.
                InputSample.InstanceId = InstanceId;
            }
            else
            {
                InputSample = null;
            }

            if (packer.ReadBool())
            {
                if (State == null) State = new PlayerState();
                var teamInstId = matchParameters.InstancesMap[InstanceId];
                State.Deser(matchParameters, teamInstId.Key, teamInstId.Value, InstanceId, packer);
            }
            else
            {
                State = null;
            }
        }

        public void Ser(IBitPacker packer)
        {
            packer.WriteByte(InstanceId, 8);
            packer.WriteBool(InputSample != null);
            if (InputSample != null) InputSample.Ser(packer);
            packer.WriteBool(State != null);
            if (State != null) State.Ser(packer);
        }

        /// <summary>
        /// Each part writes two bits, reference present and part present, then a diff body, a full
        /// body, or nothing when the part is null. A reference paired with a null part therefore
        /// costs only the two bits.
        /// </summary>
        public void SerDiff(IBitPacker packer, InputData diffInput, PlayerState diffState)
        {
            packer.WriteByte(InstanceId, 8);
            packer.WriteBool(diffInput != null);
            packer.WriteBool(InputSample != null);
            if (diffInput != null)
            {
                if (InputSample != null) InputSample.SerDiff(packer, diffInput);
            }
            else
            {
                if (InputSample != null) InputSample.Ser(packer);
            }

            packer.WriteBool(diffState != null);
            packer.WriteBool(State != null);
            if (diffState != null)
            {
                if (State != null) State.SerDiff(packer, diffState);
            }
            else
            {
                if (State != null) State.Ser(packer);
            }
        }

        /// <summary>
        /// input and state are called with the InstanceId just read to get the reference objects.
        /// They must return what the writer diffed against, and each is called only when its diff
        /// bit is set and its part is present. The local inputDiffed is reused to hold the state's
        /// diff bit.
        /// </summary>
        public void DeserDiff(MatchParameters matchParameters, IBitPacker packer, Func<byte, InputData> input, Func<byte, PlayerState> state)
        {
            InstanceId = packer.ReadByte(8);
            var inputDiffed = packer.ReadBool();
            if (packer.ReadBool())
            {
                if (InputSample == null) InputSample = new InputData();
                if (inputDiffed) 
                    InputSample.DeserDiff(packer, input(InstanceId));
                else
                    InputSample.Deser(packer);
                InputSample.InstanceId = InstanceId;
            }
            else
            {
                InputSample = null;
            }

            inputDiffed = packer.ReadBool();
            if (packer.ReadBool())
            {
                if (State == null) State = new PlayerState();
                var teamInstId = matchParameters.InstancesMap[InstanceId];
                if (inputDiffed) 
                    State.DeserDiff(matchParameters, teamInstId.Key, teamInstId.Value, InstanceId, state(InstanceId), packer);
                else
                    State.Deser(matchParameters, teamInstId.Key, teamInstId.Value, InstanceId, packer);
                State.InstanceId = InstanceId;
            }
            else
            {
                State = null;
            }
        }
    }
}
