/*
 * Turns typed values into byte arrays and back through two IBitPacker implementations that share
 * one calling pattern: write values in order, call Flush to get the bytes, then on the receiving
 * side call LoadData and read the same types in the same order with the same bit counts.
 * SimpleBitsPacker stores each value in whole bytes and logs every call, while StrictBitsPacker
 * packs values at bit granularity, least significant bit first, so a bool costs one bit. Both
 * convert multi-byte numbers with BitConverter, so byte order follows the machine.
 * DefaultSerializer wraps protobuf-net for whole objects, and the last two classes only hold data.
 */
using System;
using System.IO;
using ProtoBuf;
using UnityEngine;

namespace FullMetalMonsters.Core.Network
{
    /// <summary>
    /// Byte-aligned packer: bitsCount arguments only appear in log text, every value takes its full
    /// width (a bool one byte, a ushort two), and reads and writes share one MemoryStream whose
    /// position advances with each call.
    /// </summary>
    public class SimpleBitsPacker : IBitPacker
    {
        private MemoryStream _stream = new MemoryStream();
        /// <summary>
        /// Scratch space for the multi-byte reads; each read overwrites only the bytes it converts,
        /// at most 8 of the 64.
        /// </summary>
        private byte[] _buffer = new byte[64];
        public void WriteByte(byte value, byte bitsCount = 8)
        {
            Debug.Log("Write:" + bitsCount + ":" + value);
            _stream.WriteByte(value);
        }

        public void WriteBool(bool value)
        {
            Debug.Log("Write:" + 1 + ":" + value);
            _stream.WriteByte((byte) (value ? 1 : 0));
        }

        public void Write(byte[] buffer, int bitsCount)
        {
            // Rounds the bit count up to whole bytes, e.g. 12 bits writes 2 bytes from the start
            // of buffer.
            _stream.Write(buffer, 0, bitsCount / 8 + (bitsCount % 8 > 0 ? 1 : 0));
        }

        public void Read(byte[] buffer, int bitsCount)
        {
            // Uses the same rounding as Write, so a matching bitsCount reads back exactly the
            // bytes written.
            _stream.Read(buffer, 0, bitsCount / 8 + (bitsCount % 8 > 0 ? 1 : 0));
        }

        public byte ReadByte(int bitsCount = 8)
        {
            // Past the end, MemoryStream.ReadByte returns -1, which the byte cast turns into 255.
            byte value = (byte) _stream.ReadByte();
            Debug.Log("Read:" + 8 + ":" + value);
            return value;
        }

        public bool ReadBool()
        {
            // Any nonzero byte reads as true; the -1 returned past the end reads as false.
            var value = _stream.ReadByte() > 0;
            Debug.Log("Read:" + 1 + ":" + value);
            return value;
        }

        public ushort ReadUShort(int bitsCount = 16)
        {
            _stream.Read(_buffer, 0, 2);
            var value = BitConverter.ToUInt16(_buffer, 0);
            Debug.Log("Read:" + 16 + ":" + value);
            return value;
        }

        public int ReadInt()
        {
            _stream.Read(_buffer, 0, 4);
            var value = BitConverter.ToInt32(_buffer, 0);
            Debug.Log("Read:" + 32 + ":" + value);
            return value;
        }

        public uint ReadUint()
        {
            _stream.Read(_buffer, 0, 4);
            var value = BitConverter.ToUInt32(_buffer, 0);
            Debug.Log("Read:" + 32 + ":" + value);
            return value;
        }

        public float ReadFloat()
        {
            _stream.Read(_buffer, 0, 4);
            var value = BitConverter.ToSingle(_buffer, 0);
            Debug.Log("Read:" + 32 + ":" + value);
            return value;
        }

        public short ReadShort()
        {
            _stream.Read(_buffer, 0, 2);
            var value = BitConverter.ToInt16(_buffer, 0);
            Debug.Log("Read:" + 16 + ":" + value);
            return value;
        }

        public long ReadLong()
        {
            _stream.Read(_buffer, 0, 8);
            var value = BitConverter.ToInt64(_buffer, 0);
            Debug.Log("Read:" + 64 + ":" + value);
            return value;
        }

        public ulong ReadULong()
        {
            _stream.Read(_buffer, 0, 8);
            var value = BitConverter.ToUInt64(_buffer, 0);
            Debug.Log("Read:" + 64 + ":" + value);
            return value;
        }

        public void WriteInt(int value)
        {
            Debug.Log("Write:" + 32 + ":" + value);
            _stream.Write(BitConverter.GetBytes(value), 0, 4);
        }

        public void WriteUint(uint value)
        {
            Debug.Log("Write:" + 32 + ":" + value);
            _stream.Write(BitConverter.GetBytes(value), 0, 4);
        }

        public void WriteFloat(float value)
        {
            Debug.Log("Write:" + 32 + ":" + value);
            _stream.Write(BitConverter.GetBytes(value), 0, 4);
        }

        public void WriteShort(short value)
        {
            Debug.Log("Write:" + 16 + ":" + value);
            _stream.Write(BitConverter.GetBytes(value), 0, 2);
        }

        public void WriteUShort(ushort value, int bitsCount = 16)
        {
            Debug.Log("Write:" + bitsCount + ":" + value);
            _stream.Write(BitConverter.GetBytes(value), 0, 2);
        }


        public void WriteLong(long value)
        {
            Debug.Log("Write:" + 64 + ":" + value);
            _stream.Write(BitConverter.GetBytes(value), 0, 8);
        }


        public void WriteULong(ulong value)
        {
            Debug.Log("Write:" + 64 + ":" + value);
            _stream.Write(BitConverter.GetBytes(value), 0, 8);
        }

        public byte[] Flush()
        {
            // ToArray copies everything written regardless of Position, and the stream is not
            // reset, so later writes append to the same data until Clear.
            return _stream.ToArray();
        }

        public void LoadData(byte[] data)
        {
            // Replaces the stream, so reading starts at offset 0 of data and anything written
            // before is dropped.
            _stream = new MemoryStream(data);
        }

        public void Clear()
        {
            _stream = new MemoryStream();
        }

        public long GetPos()
        {
            return _stream.Position;
        }

        public int GetBytePos()
        {
            // This packer has no sub-byte position, so it reports 0.
            return 0;
        }
    }

    /// <summary>
    /// Bit-level packer: writes fill _lastByte from bit _bitPos upward and emit it once 8 bits are
    /// filled, and reads walk loaded bytes the same way. Writing and reading share _bitPos and
    /// _lastByte; the first read after Clear or LoadData resets them and loads the first byte.
    /// </summary>
    public class StrictBitsPacker : IBitPacker
    {
        /// <summary>
        /// Bits already used in _lastByte, kept in 0..7 by both WriteByte and ReadByte.
        /// </summary>
        private byte _bitPos;
        /// <summary>
        /// While writing, the partly filled byte not yet in the stream; while reading, the current
        /// source byte.
        /// </summary>
        private byte _lastByte;
        /// <summary>
        /// Set by the first ReadByte so the first byte is loaded once; cleared by Clear and
        /// LoadData.
        /// </summary>
        private bool _readStarted;
        private MemoryStream _stream = new MemoryStream();
        private byte[] _buffer = new byte[64];

        public long GetPos()
        {
            return _stream.Position;
        }

        public int GetBytePos()
        {
            // Returns the bit offset within the current byte, not a byte index.
            return _bitPos;
        }

        public void WriteBool(bool value)
        {
            WriteByte((byte) (value ? 1 : 0), 1);
        }

        public void WriteByte(byte value, byte bitsCount = 8)
        {
            // The field fits without completing the byte. Bits of value above bitsCount are not
            // masked, so value must fit in bitsCount bits or it spills into neighbouring fields.
            if (_bitPos + bitsCount < 8)
            {
                _lastByte += (byte) (value << _bitPos);
                _bitPos += bitsCount;
            }
            else
            {
                // Example: _bitPos 3, value 0xAB, 8 bits. countToEndOfBitByte is 5, aftter8 = 0xAB
                // >> 5 = 5, b = 0xAB - 0xA0 = 0x0B, the emitted byte gains 0x0B << 3 = 0x58, and 5
                // becomes the new _lastByte with 3 bits used.
                byte countToEndOfBitByte = (byte) (8 - _bitPos);
                byte aftter8 = (byte) (value >> countToEndOfBitByte);
                byte b = (byte) (value - (aftter8 << countToEndOfBitByte));
                _lastByte += (byte) (b << _bitPos);
                _stream.WriteByte(_lastByte);
                _lastByte = aftter8;
                // When _bitPos + bitsCount is exactly 8, the cast turns the negative difference
                // into a large byte and the sum wraps to 0, e.g. 5 + (byte)(3 - 8) = 5 + 251 =
                // 256, stored as 0.
                _bitPos += (byte) (bitsCount - 8);
            }
        }

        /// <summary>
        /// Sends whole bytes in order, then only the low bitsCount % 8 bits of the next byte, e.g.
        /// 12 bits writes buffer[0] in full and the low 4 bits of buffer[1].
        /// </summary>
        public void Write(byte[] buffer, int bitsCount)
        {
            int boffset = 0;
            while (bitsCount > 0)
            {
                if (bitsCount >= 8)
                {
                    WriteByte(buffer[boffset], 8);
                    bitsCount -= 8;
                    boffset++;
                }
                else
                {
                    WriteByte(buffer[boffset], (byte) bitsCount);
                    bitsCount = 0;
                }
            }
        }

        public byte ReadByte(int bitsCount = 8)
        {
            if (!_readStarted)
            {
                // Loading the first byte here also discards any cursor left over from writing.
                _bitPos = 0;
                _lastByte = (byte) _stream.ReadByte();
                _readStarted = true;
            }

            byte resultvalue;
            if (_bitPos + bitsCount < 8)
            {
                byte toendofbyte = (byte) (_bitPos + bitsCount);
                // Subtracts the bits above toendofbyte, then shifts the field down. Example:
                // _lastByte 0b10110110, _bitPos 2, 3 bits: toendofbyte 5, 0b10110110 - 0b10100000
                // = 0b00010110, shifted right 2 gives 5.
                resultvalue = (byte) ((_lastByte - ((_lastByte >> toendofbyte) << toendofbyte)) >> _bitPos);
                _bitPos = toendofbyte;
            }
            else
            {
                // Takes the remaining high bits of the current byte, then fetches the next byte
                // and adds its low bitsAfter8 bits above them. If the field ends exactly on a byte
                // boundary, bitsAfter8 is 0 but the next byte is still fetched, matching
                // WriteByte, which emits at exactly 8 bits.
                resultvalue = (byte) (_lastByte >> _bitPos);
                byte bitsAfter8 = (byte) (bitsCount - (8 - _bitPos));
                _lastByte = (byte) _stream.ReadByte();
                // Shift binds looser than subtraction, so the whole masked value is shifted left
                // by 8 - _bitPos.
                int b = _lastByte - ((_lastByte >> bitsAfter8) << bitsAfter8) << (8 - _bitPos);
                resultvalue += (byte) b;
                // Stays in 0..7 for bitsCount up to 8, with the same byte wraparound as WriteByte.
                _bitPos = (byte) (_bitPos + bitsCount - 8);
            }

            return resultvalue;
        }

        public int ReadInt()
        {
            // Read overwrites _buffer[0..3] fully, so stale bytes from earlier reads never reach
            // the conversion.
            Read(_buffer, 32);
            return BitConverter.ToInt32(_buffer, 0);
        }

        public uint ReadUint()
        {
            Read(_buffer, 32);
            return BitConverter.ToUInt32(_buffer, 0);
        }

        public float ReadFloat()
        {
            Read(_buffer, 32);
            return BitConverter.ToSingle(_buffer, 0);
        }

        public short ReadShort()
        {
            Read(_buffer, 16);
            return BitConverter.ToInt16(_buffer, 0);
        }

        /// <summary>
        /// The high byte is zeroed first so fewer than 16 bits read cleanly; bitsCount must equal
        /// the count used by WriteUShort.
        /// </summary>
        public ushort ReadUShort(int bitsCount = 16)
        {
            _buffer[1] = 0;
            Read(_buffer, bitsCount);
            return BitConverter.ToUInt16(_buffer, 0);
        }

        public void Read(byte[] buffer, int bitsCount)
        {
            int i = 0;
            // Mirrors Write: whole bytes first, then the remainder into the next element.
            for (; i < bitsCount / 8; i++)
            {
                buffer[i] = ReadByte(8);
            }

            if (bitsCount % 8 > 0)
                buffer[i] = ReadByte((byte) (bitsCount % 8));
        }


        public bool ReadBool()
        {
            return ReadByte(1) > 0;
        }

        public long ReadLong()
        {
            Read(_buffer, 64);
            return BitConverter.ToInt64(_buffer, 0);
        }

        public ulong ReadULong()
        {
            Read(_buffer, 64);
            return BitConverter.ToUInt64(_buffer, 0);
        }

        public void WriteInt(int value)
        {
            Write(BitConverter.GetBytes(value), 32);
        }

        public void WriteUint(uint value)
        {
            Write(BitConverter.GetBytes(value), 32);
        }

        public void WriteFloat(float value)
        {
            Write(BitConverter.GetBytes(value), 32);
        }

        public void WriteShort(short value)
        {
            Write(BitConverter.GetBytes(value), 16);
        }

        public void WriteUShort(ushort value, int bitsCount = 16)
        {
            // Below 16 bits the high byte is only partly written, so value must fit in bitsCount
            // bits; 10 bits holds at most 1023.
            Write(BitConverter.GetBytes(value), bitsCount);
        }


        public void WriteLong(long value)
        {
            Write(BitConverter.GetBytes(value), 64);
        }


        public void WriteULong(ulong value)
        {
            Write(BitConverter.GetBytes(value), 64);
        }

        public byte[] Flush()
        {
            // Emits the partial byte with its unused high bits zero; after this, later writes
            // start a fresh byte but append to the same stream.
            if (_bitPos > 0)
            {
                _stream.WriteByte(_lastByte);
                _bitPos = 0;
                _lastByte = 0;
            }
            return _stream.ToArray();
        }

        /// <summary>
        /// Clear resets _bitPos and _lastByte only after a read, so a write left pending before
        /// Clear carries into the new stream.
        /// </summary>
        public void Clear()
        {
            _stream = new MemoryStream();
            if (_readStarted)
            {
                _bitPos = 0;
                _lastByte = 0;
            }
            _readStarted = false;
        }

        public long GetSize()
        {
            // Counts only whole bytes in the stream; bits still held in _lastByte are not
            // included.
            return _stream.Position;
        }

        public void LoadData(byte[] data)
        {
            // Full reset so the first ReadByte starts at bit 0 of data[0].
            _bitPos = 0;
            _lastByte = 0;
            _readStarted = false;
            _stream = new MemoryStream(data);
        }
    }

    public class DefaultSerializer : ISerializer
    {
        /// <summary>
        /// Serializes with protobuf-net into a fresh MemoryStream and returns its bytes boxed as
        /// object, the form Deserialize expects back.
        /// </summary>
        public object Serialize<T>(T obj) where T : class
        {
            MemoryStream outMemoryStream2 = new MemoryStream();
            Serializer.Serialize(outMemoryStream2, obj);
            return outMemoryStream2.ToArray();
        }

        public T Deserialize<T>(object data) where T : class
        {
            // data must be a byte array; anything else becomes null through as, and the
            // MemoryStream constructor then throws ArgumentNullException.
            return Serializer.Deserialize<T>(new MemoryStream(data as byte[]));
        }
    }

    /// <summary>
    /// Plain holder pairing a byte array with a bit count; it has no behaviour of its own.
    /// </summary>
    public class PrecachedSample
    {
        public byte[] Data;
        public long bitsCount;
    }

    /// <summary>
    /// Holds a tick range as two unsigned bounds; nothing here checks that MinTick is not above
    /// MaxTick.
    /// </summary>
    public class PacketContainment
    {
        public uint MinTick;
        public uint MaxTick;
    }
}
