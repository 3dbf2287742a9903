using System;
using System.Collections.Generic;
using System.Linq;
using SolvoTra.Common.Utility.Types;

namespace SolvoTra.Common.Utility.Builders
{
    /// <summary>
    ///     Byte builder class for building an array of bytes easier.
    /// </summary>
    [Serializable]
    public class ByteArrayBuilder_t
    {
        /// <summary>
        ///     Endianness definition of the byte list. Little endian stores the LSB first. Big endian stores the MSB first.
        /// </summary>
        public Endianness Endianness { get; }

        /// <summary>
        ///     Constructor of the byte builder clas for building a byte array.
        /// </summary>
        /// <param name="data">The existing byte array.</param>
        /// <param name="endianness">
        ///     Endianness definition of the byte array. Little endian stores the LSB first. Big endian stores the MSB first. Empty list
        ///     with "BIG" endianness definition is set by default when this parameter is omitted.
        /// </param>
        public ByteArrayBuilder_t(byte[] data, Endianness endianness = Endianness.BIG) : this(endianness)
        {
            // The chained constructor runs first and sets Endianness. This line then replaces the
            // empty list from the field initializer with a copy of data. Because ToList copies,
            // later Add calls never change the caller's array, and a null data throws
            // ArgumentNullException from ToList.
            _builtList = data.ToList();
        }

        /// <summary>
        ///     Constructor of the byte builder clas for building a byte array.
        /// </summary>
        /// <param name="endianness">
        ///     Endianness definition of the byte array. Little endian stores the LSB first. Big endian stores the MSB first. Empty list
        ///     with "BIG" endianness definition is set by default when this parameter is omitted.
        /// </param>
        public ByteArrayBuilder_t(Endianness endianness = Endianness.BIG)
        {
            // Endianness cannot change after construction, so every AddUShort, AddUInt and
            // AddULong call on one builder uses the same byte order. AddByteArray and AddByteList
            // copy bytes as given, without reordering.
            Endianness = endianness;
        }

        // array for building phase
        private readonly List<byte> _builtList = new List<byte>();

        /// <summary>
        ///     Getter of the built byte array.
        /// </summary>
        /// <returns>
        ///     Built byte array.
        /// </returns>
        public byte[] Build()
        {
            // Each call returns a new array holding the bytes so far. The builder can keep
            // appending, and arrays already returned do not change.
            return _builtList.ToArray();
        }

        // byte adding methods

        /// <summary>
        ///     Method to add new byte to the end of the byte array being built.
        /// </summary>
        /// <param name="insertedData">New byte data to insert at the end of the array.</param>
        /// <returns>Byte array builder itself for chaining.</returns>
        public ByteArrayBuilder_t AddByte(byte insertedData)
        {
            _builtList.Add(insertedData);
            return this;
        }

        /// <summary>
        ///     Method to add new ushort to the end of the byte array being built. Automatically adds 2 bytes next to each other and
        ///     checks endianness.
        /// </summary>
        /// <param name="insertedData">New ushort data to insert at the end of the array.</param>
        /// <returns>Byte array builder itself for chaining.</returns>
        public ByteArrayBuilder_t AddUShort(ushort insertedData)
        {
            // The byte cast keeps only the low 8 bits of each shifted value. For 0x1234, BIG
            // appends 0x12 then 0x34, and LITTLE appends 0x34 then 0x12.
            if (Endianness == Endianness.BIG)
            {
                _builtList.Add((byte)(insertedData >> 8));
                _builtList.Add((byte)insertedData);
            }
            else
            {
                _builtList.Add((byte)insertedData);
                _builtList.Add((byte)(insertedData >> 8));
            }

            return this;
        }

        /// <summary>
        ///     Method to add new uint to the end of the byte array being built. Automatically adds 4 bytes next to each other and
        ///     checks endianness.
        /// </summary>
        /// <param name="insertedData">New uint data to insert at the end of the array.</param>
        /// <returns>Byte array builder itself for chaining.</returns>
        public ByteArrayBuilder_t AddUInt(uint insertedData)
        {
            // For 0x12345678, BIG appends 12 34 56 78 and LITTLE appends 78 56 34 12 (hex). Any
            // Endianness value other than BIG takes the little-endian branch.
            if (Endianness == Endianness.BIG)
            {
                _builtList.Add((byte)(insertedData >> 24));
                _builtList.Add((byte)(insertedData >> 16));
                _builtList.Add((byte)(insertedData >> 8));
                _builtList.Add((byte)insertedData);
            }
            else
            {
                _builtList.Add((byte)insertedData);
                _builtList.Add((byte)(insertedData >> 8));
                _builtList.Add((byte)(insertedData >> 16));
                _builtList.Add((byte)(insertedData >> 24));
            }

            return this;
        }

        /// <summary>
        ///     Method to add new ulong to the end of the byte array being built. Automatically adds 8 bytes next to each other and
        ///     checks endianness.
        /// </summary>
        /// <param name="insertedData">New ulong data to insert at the end of the array.</param>
        /// <returns>Byte array builder itself for chaining.</returns>
        public ByteArrayBuilder_t AddULong(ulong insertedData)
        {
            // For 0x0102030405060708, BIG appends 01 up to 08 and LITTLE appends 08 down to 01.
            // Exactly 8 bytes are added either way.
            if (Endianness == Endianness.BIG)
            {
                _builtList.Add((byte)(insertedData >> 56));
                _builtList.Add((byte)(insertedData >> 48));
                _builtList.Add((byte)(insertedData >> 40));
                _builtList.Add((byte)(insertedData >> 32));
                _builtList.Add((byte)(insertedData >> 24));
                _builtList.Add((byte)(insertedData >> 16));
                _builtList.Add((byte)(insertedData >> 8));
                _builtList.Add((byte)insertedData);
            }
            else
            {
                _builtList.Add((byte)insertedData);
                _builtList.Add((byte)(insertedData >> 8));
                _builtList.Add((byte)(insertedData >> 16));
                _builtList.Add((byte)(insertedData >> 24));
                _builtList.Add((byte)(insertedData >> 32));
                _builtList.Add((byte)(insertedData >> 40));
                _builtList.Add((byte)(insertedData >> 48));
                _builtList.Add((byte)(insertedData >> 56));
            }

            return this;
        }

        /// <summary>
        ///     Method to add a new byte array.
        /// </summary>
        /// <param name="insertedData">New data array to insert at the end of the array.</param>
        /// <returns>Byte array builder itself for chaining.</returns>
        public ByteArrayBuilder_t AddByteArray(byte[] insertedData)
        {
            // Checked before AddRange so a null input throws without touching the list. An empty
            // array adds nothing.
            if (insertedData == null) {
                throw new ArgumentNullException(nameof(insertedData));
            }

            _builtList.AddRange(insertedData);
            return this;
        }

        /// <summary>
        ///     Method to add a new byte list.
        /// </summary>
        /// <param name="insertedData">New data list to insert at the end of the array.</param>
        /// <returns>Byte array builder itself for chaining.</returns>
        public ByteArrayBuilder_t AddByteList(List<byte> insertedData)
        {
            // Same rule as AddByteArray: null throws before any change, and an empty list adds
            // nothing.
            if (insertedData == null) {
                throw new ArgumentNullException(nameof(insertedData));
            }

            _builtList.AddRange(insertedData);
            return this;
        }
    }
}
