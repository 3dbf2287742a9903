/*
 * Reads values in order from a List<byte>, keeping a cursor in Position that each read advances by
 * the bytes it consumed. Multi-byte values follow the Endianness chosen at construction. Bounds
 * are checked before Position moves, so a failed read leaves it where it was. Because the bounds
 * use Data.Count at call time, bytes appended to the list after construction can still be read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolvoTra.Common.Utility.Types;

namespace SolvoTra.Common.Utility.Parsers
{
    /// <summary>
    /// The Serializable attribute lets BinaryFormatter serialize the parser together with its list,
    /// position and endianness.
    /// </summary>
    [Serializable]
    public class ByteListParser_t
    {
        public int Position
        {
            get;
            private set;
        }

        public List<byte> Data
        {
            get;
        }

        public Endianness Endianness
        {
            get;
        }

        public ByteListParser_t(List<byte> data, Endianness endianness = Endianness.BIG)
        {
            Position = 0;
            // The list is stored by reference, so the parser and the caller share it.
            Data = data ?? throw new ArgumentNullException(nameof(data));
            Endianness = endianness;
        }

        public ByteListParser_t ResetPosition()
        {
            Position = 0;
            return this;
        }

        public ByteListParser_t SetPosition(int index)
        {
            // There is no range check here; the next read reports an invalid index.
            Position = index;
            return this;
        }

        public byte GetByte()
        {
            if (Data.Count <= Position || Position < 0)
                throw new ArgumentOutOfRangeException(nameof(Data));
            Position += 1;
            return Data[Position - 1];
        }

        public ushort GetUShort()
        {
            if (Data.Count <= Position + 1 || Position < 0)
                throw new ArgumentOutOfRangeException(nameof(Data));
            Position += 2;
            // With LITTLE the first byte read is the low byte: the list {0x01, 0x02} gives 0x0201,
            // while BIG gives 0x0102.
            return Endianness == Endianness.BIG
                ? (ushort)((Data[Position - 2] << 8)
                + (Data[Position - 1]))
                : (ushort)((Data[Position - 1] << 8)
                + (Data[Position - 2]));
        }

        public uint GetUInt()
        {
            if (Data.Count <= Position + 3 || Position < 0)
                throw new ArgumentOutOfRangeException(nameof(Data));
            Position += 4;
            // A byte shifted by 24 can exceed int.MaxValue, and the cast keeps the bits, so BIG
            // bytes FF 00 00 01 give 0xFF000001.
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
            if (Data.Count <= Position + 7 || Position < 0)
                throw new ArgumentOutOfRangeException(nameof(Data));
            Position += 8;
            // Each byte is widened to ulong before shifting, because an int shift uses only the
            // low five bits of the count, so shifting an int by 32 would not move it at all.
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

        public List<byte> GetRest()
        {
            // Returns a new list holding everything from Position to the end and moves Position to
            // Count; at the end the list is empty.
            return GetRange(Data.Count - Position);
        }

        public List<byte> GetRange(int length)
        {
            if (Data.Count <= Position + length - 1 || Position < 0 || length < 0)
                throw new ArgumentOutOfRangeException(nameof(Data));
            Position += length;
            // ToList builds a new list, so changing the returned list does not affect Data.
            return Data.Skip(Position - length).Take(length).ToList();
        }
    }
}
