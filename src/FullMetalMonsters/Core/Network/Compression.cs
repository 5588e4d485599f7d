/*
 * Converts floats in the range -1 to 1 into a byte (mapped onto 0 to 255) or a short (scaled by
 * 32767) and back again, trading precision for size.
 */
using System;

namespace FullMetalMonsters.Core.Network
{
    public static class Compression
    {
        public static byte FloatToByte(float val)
        {
            // Example: 0 gives 127.5, which truncates to 127, and FloatFromByte turns that back
            // into about -0.004, so zero comes back slightly off.
            var clamped = Math.Min((float)byte.MaxValue, (val * 0.5f + 0.5f) * byte.MaxValue);
            return (byte)clamped;
        }

        public static short FloatToShort(float val)
        {
            var clamped = Math.Max((float)short.MinValue, Math.Min((float)short.MaxValue, val * short.MaxValue));
            return (short)clamped;
        }

        public static float FloatFromByte(byte val)
        {
            return ((val / (float)byte.MaxValue) - 0.5f) * 2f;
        }

        public static float FloatFromShort(short val)
        {
            return (val / (float) short.MaxValue);
        }
    }
}
