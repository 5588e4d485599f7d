// Stand-in for lz4net's LZ4Codec (LZ4): Wrap/Unwrap a block with its length header, compressed for real by K4os.Compression.LZ4.
using System;
using K4os.Compression.LZ4;

namespace LZ4
{
    public static class LZ4Codec
    {
        public static byte[] Wrap(byte[] inputBuffer, int inputOffset, int inputLength)
        {
            inputLength = Math.Min(inputBuffer.Length - inputOffset, inputLength);
            return LZ4Pickler.Pickle(inputBuffer, inputOffset, inputLength);
        }

        public static byte[] Unwrap(byte[] inputBuffer, int inputOffset)
        {
            return LZ4Pickler.Unpickle(inputBuffer, inputOffset, inputBuffer.Length - inputOffset);
        }
    }
}
