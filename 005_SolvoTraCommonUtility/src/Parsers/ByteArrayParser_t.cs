/*
 * Reads unsigned integers and byte ranges from a byte array in order. A cursor in Position
 * advances by the number of bytes each read consumes. Multi-byte values are assembled big- or
 * little-endian according to the Endianness given at construction. Every read checks bounds before
 * moving the cursor, so a read that throws ArgumentOutOfRangeException leaves Position unchanged.
 * ResetPosition and SetPosition return the parser so calls can be chained.
 */
using System;
using System.Linq;
using SolvoTra.Common.Utility.Types;

namespace SolvoTra.Common.Utility.Parsers
{
    public class ByteArrayParser_t
    {
        public int Position
        {
            get;
            private set;
        }

        public byte[] Data
        {
            get;
        }

        public Endianness Endianness
        {
            get;
        }

        public ByteArrayParser_t(byte[] data, Endianness endianness = Endianness.BIG)
        {
            Position = 0;
            // The array is kept by reference, so later changes the caller makes to it are seen by
            // subsequent reads.
            Data = data ?? throw new ArgumentNullException(nameof(data));
            Endianness = endianness;
        }

        public ByteArrayParser_t ResetPosition()
        {
            Position = 0;
            return this;
        }

        public ByteArrayParser_t SetPosition(int index)
        {
            // The index is not checked here; a negative or too large index shows up as
            // ArgumentOutOfRangeException on the next read.
            Position = index;
            return this;
        }

        public byte GetByte()
        {
            if (Data.Length <= Position || Position < 0)
                throw new ArgumentOutOfRangeException(nameof(Data));
            Position += 1;
            return Data[Position - 1];
        }

        public ushort GetUShort()
        {
            // Two bytes are needed from Position, so with Length 10 a Position of 9 throws, since
            // 10 <= 10.
            if (Data.Length <= Position + 1 || Position < 0)
                throw new ArgumentOutOfRangeException(nameof(Data));
            Position += 2;
            // Bytes 0x12 0x34 give 0x1234 for BIG and 0x3412 for LITTLE.
            return Endianness == Endianness.BIG
                ? (ushort)((Data[Position - 2] << 8)
                + (Data[Position - 1]))
                : (ushort)((Data[Position - 1] << 8)
                + (Data[Position - 2]));
        }

        public uint GetUInt()
        {
            if (Data.Length <= Position + 3 || Position < 0)
                throw new ArgumentOutOfRangeException(nameof(Data));
            Position += 4;
            // Adding the shifted bytes works like OR because each byte lands in its own eight
            // bits. A top byte of 0x80 or more makes the int sum negative, and the cast to uint
            // keeps the bit pattern.
            return Endianness == Endianness.BIG
                ? (uint)((Data[Position - 4] << 24)
                + (Data[Position - 3] << 16)
                + (Data[Position - 2] << 8)
                + (Data[Position - 1]))
                : (uint)((Data[Position - 1] << 24)
                + (Data[Position - 2] << 16)
                + (Data[Position - 3] << 8)
                + (Data[Position - 4]));
        }

        public ulong GetULong()
        {
            if (Data.Length <= Position + 7 || Position < 0)
                throw new ArgumentOutOfRangeException(nameof(Data));
            Position += 8;
            return Endianness == Endianness.BIG
                ? ((ulong)Data[Position - 8] << 56)
                + ((ulong)Data[Position - 7] << 48)
                + ((ulong)Data[Position - 6] << 40)
                + ((ulong)Data[Position - 5] << 32)
                + ((ulong)Data[Position - 4] << 24)
                + ((ulong)Data[Position - 3] << 16)
                + ((ulong)Data[Position - 2] << 8)
                + (Data[Position - 1])
                : ((ulong)Data[Position - 1] << 56)
                + ((ulong)Data[Position - 2] << 48)
                + ((ulong)Data[Position - 3] << 40)
                + ((ulong)Data[Position - 4] << 32)
                + ((ulong)Data[Position - 5] << 24)
                + ((ulong)Data[Position - 6] << 16)
                + ((ulong)Data[Position - 7] << 8)
                + (Data[Position - 8]);
        }

        public byte[] GetRest()
        {
            // At the end of the data this returns an empty array. A Position beyond the end gives
            // a negative length and throws.
            return GetRange(Data.Length - Position);
        }

        public byte[] GetRange(int length)
        {
            // The check rejects any Position + length greater than Length. With Length 10 and
            // Position 6, a length of 4 returns bytes 6 to 9 and a length of 5 throws. A length of
            // 0 is allowed even at the end.
            if (Data.Length <= Position + length - 1 || Position < 0 || length < 0)
                throw new ArgumentOutOfRangeException(nameof(Data));
            Position += length;
            return (byte[])Data.Skip(Position - length).Take(length).ToArray();
        }
    }
}
