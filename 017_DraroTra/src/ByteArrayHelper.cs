/*
 * Splits integers into bytes and words, and reads or writes 16-bit and 32-bit values in big-endian
 * order (most significant byte first) at an offset in a byte array. The 32-bit forms are built
 * from two 16-bit halves.
 */
namespace DraroTra
{
    public class ByteArrayHelper
    {
        public static byte LowByte(ushort val)
        {
            return ((byte)(val & 0xFF));
        }

        public static byte HighByte(ushort val)
        {
            return ((byte)(val >> 8));
        }

        public static ushort LowWord(uint val)
        {
            return ((ushort)(val & 0xFFFF));
        }

        public static ushort HighWord(uint val)
        {
            return ((ushort)(val >> 16));
        }

        public static void SetBigEndian16(ref byte[] data, uint offset, ushort val)
        {
            data[offset] = HighByte(val);
            data[offset + 1] = LowByte(val);
        }

        public static void SetBigEndian32(ref byte[] data, uint offset, uint val)
        {
            // The high word goes to offset and offset + 1 and the low word to offset + 2 and
            // offset + 3, so 0x11223344 is written as 11 22 33 44.
            SetBigEndian16(ref data, offset, HighWord(val));
            SetBigEndian16(ref data, offset + 2, LowWord(val));
        }

        public static ushort GetBigEndian16(byte[] data, uint offset)
        {
            // Example: bytes 0x12 0x34 at offset give 0x12 * 256 + 0x34 = 0x1234. Both offset and
            // offset + 1 must be inside the array.
            ushort value = (ushort)(data[offset] * 256 + data[offset + 1]);
            return value;
        }

        public static uint GetBigEndian32(byte[] data, uint offset)
        {
            uint value
                = ((uint)(GetBigEndian16(data, offset) << 16) + GetBigEndian16(data, offset + 2));
            return value;
        }
    }
}
