/*
 * Serializes a packet header of ticks, packet ids, an instance id and a time difference,
 * optionally followed by a list of PlayersDataDTO batches. Ser writes the fixed header fields in
 * order, and Deser reads them back in that same order before the players-data section.
 */
using System;
using System.Collections.Generic;

namespace FullMetalMonsters.Core.Network
{
    [Serializable]
    public class ToServerDTO
    {
        public List<PlayersDataDTO> PlayersData = new List<PlayersDataDTO>();
        public uint LocalRenderedTick;
        public long LocalTicksFromMatchStarted;
        
        public byte PacketId; //packet id
        public byte LastPacketIdReceived; //last packet received id
        public byte DestroySelfInstanceId;
        public byte LocalTimeDiff;

        public void Ser(IBitPacker packer, bool serializedPlayersData = true)
        {
            // The header fields have fixed widths (a uint, a long, then four full 8-bit bytes), so
            // their order here must match Deser exactly.
            packer.WriteUint(LocalRenderedTick);
            packer.WriteLong(LocalTicksFromMatchStarted);
            packer.WriteByte(PacketId, 8);
            packer.WriteByte(LastPacketIdReceived, 8);
            packer.WriteByte(DestroySelfInstanceId, 8);
            packer.WriteByte(LocalTimeDiff, 8);
            // The players-data section, with its presence bit and 4-bit count (at most 15
            // batches), is written only when serializedPlayersData is false.
            if (!serializedPlayersData)
            {
                packer.WriteBool(PlayersData.Count > 0);
                if (PlayersData.Count > 0)
                {
                    packer.WriteByte((byte) PlayersData.Count, 4);
                    for (var i = 0; i < PlayersData.Count; i++)
                    {
                        PlayersData[i].Ser(packer, true);
                    }
                }
            }
        }

        public void Deser(MatchParameters matchParameters, IBitPacker packer)
        {
            LocalRenderedTick = packer.ReadUint();
            LocalTicksFromMatchStarted = packer.ReadLong();
            PacketId = packer.ReadByte(8);
            LastPacketIdReceived = packer.ReadByte(8);
            DestroySelfInstanceId = packer.ReadByte(8);
            LocalTimeDiff = packer.ReadByte(8);

            if (packer.ReadBool())
            {
                PlayersData.Resize(packer.ReadByte(4), () => new PlayersDataDTO());
                for (var i = 0; i < PlayersData.Count; i++)
                {
                    PlayersData[i].Deser(matchParameters, packer);
                }
            }
            else
            {
                // Clearing drops batches left over from a previous read into a reused instance.
                PlayersData.Clear();
            }
        }
    }
}
