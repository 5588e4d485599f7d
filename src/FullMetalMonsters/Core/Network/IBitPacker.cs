/*
 * Bit-level serializer: Write methods append values using a given number of bits, Flush returns
 * the bytes, LoadData supplies bytes for the Read methods, and Clear resets. Since values carry no
 * tags, reads have to follow the same order and bit counts as the writes.
 */
namespace FullMetalMonsters.Core.Network
{
    public interface IBitPacker
    {
        /// <summary>
        /// Byte and ushort take an optional bit count that defaults to their full width of 8 or 16
        /// bits.
        /// </summary>
        void WriteByte(byte value, byte bitsCount = 8);
        /// <summary>
        /// The byte-array Write and Read take a bit count, not a byte count.
        /// </summary>
        void Write(byte[] value, int bitsCount);
        void Read(byte[] buffer, int bitsCount);
        byte ReadByte(int bitsCount = 8);
        ushort ReadUShort(int bitsCount = 16);
        bool ReadBool();
        int ReadInt();
        uint ReadUint();
        float ReadFloat();
        short ReadShort();
        long ReadLong();
        ulong ReadULong();
        void WriteBool(bool value);
        void WriteInt(int value);
        void WriteUint(uint value);
        void WriteFloat(float value);
        void WriteShort(short value);
        void WriteUShort(ushort value, int bitsCount = 16);
        void WriteLong(long value);
        void WriteULong(ulong value);
        byte[] Flush();
        void LoadData(byte[] data);
        void Clear();

        long GetPos();
        int GetBytePos();
    }
}
