/*
 * Computes a 32-bit table-driven checksum over a byte list, shifting right so each byte's low bit
 * is handled first. The 256-entry table is built on the first CalculateCRC call and kept in static
 * fields for later calls.
 */
using System;
using System.Collections.Generic;

namespace SolvoTra.ControlTool.Shared.Classes
{
    public static class CRC
    {
        #region Constants

        private static readonly Int32 TableSize = 256;
        private static readonly UInt32 Polynomial = 0xEB31D82E;
        private static readonly UInt32 Seed = 1;
        #endregion

        #region MemberVariables
        private static UInt32[] CrcTable;
        private static Boolean IsInitialized = false;
        #endregion

        #region Methods
        private static void InitializeTable()
        {
            CrcTable = new UInt32[TableSize];

            Byte i = 0;
            do
            {
                UInt32 r = i;
                for (UInt32 j = 8; j > 0; --j)
                {
                    // -(r & 1) is 0 or all ones, so the polynomial is XORed in only when the bit
                    // shifted out was 1; entry 0 therefore stays 0.
                    r = (UInt32)((r >> 1) ^ (-(Int32)(r & 1) & Polynomial));
                }

                CrcTable[i] = r;
                ++i;
            }
            while (i != 0);

            IsInitialized = true;
        }

        public static UInt32 CalculateCRC(List<Byte> data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            if (!IsInitialized) { InitializeTable(); }

            // Starts from ~Seed and inverts again at the end, so an empty list returns Seed, that
            // is 1.
            UInt32 crc = ~(Seed);
            Int32 count = data.Count;
            Int32 index = 0;

            while (count-- > 0)
            {
                crc = (UInt32)((crc >> 8) ^ CrcTable[(Int32)(((crc & 0xFF) ^ data[index]))]);
                ++index;
            }
            return ~crc;
        }

        #endregion
    }
}
