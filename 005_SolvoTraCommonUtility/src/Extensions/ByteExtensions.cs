/*
 * Reads and writes bit fields inside a single byte. Bit 0 is the least significant bit, and ranges
 * run inclusively from fromBitPosition to tillBitPosition. The range methods build on SetBit and
 * ResetBit, which take the byte by ref, change it in place and also return the new value. Every
 * method throws ArgumentOutOfRangeException for a position above 7.
 */
using System;

namespace SolvoTra.Common.Utility.Extensions
{
    public static class ByteExtensions
    {
        public static byte GetValueInBitRange(this byte value, byte fromBitPosition, byte tillBitPosition)
        {
            if (fromBitPosition > 7)
            {
                throw new ArgumentOutOfRangeException("Invalid bit position (" + fromBitPosition + "). ");
            }
            if (tillBitPosition > 7)
            {
                throw new ArgumentOutOfRangeException("Invalid bit position (" + tillBitPosition + "). ");
            }

            // The mask gets tillBitPosition - fromBitPosition + 1 low bits and is then moved up to
            // the range. For 0b1011_0100 with range 2..4 the mask is 0b0001_1100 and the result is
            // 0b101 = 5. If fromBitPosition exceeds tillBitPosition, the loop does not run and the
            // result is 0.
            byte mask = 0;
            for (byte i = 0; i <= tillBitPosition - fromBitPosition; i++)
            {
                // SetBit works by ref, so it changes mask itself and its return value is not
                // needed.
                mask.SetBit(i);
            }
            mask <<= fromBitPosition;
            return (byte)((value & mask) >> fromBitPosition);
        }

        public static byte SetValueInBitRange(this ref byte value, byte newValue, byte fromBitPosition, byte tillBitPosition)
        {
            if (fromBitPosition > 7)
            {
                throw new ArgumentOutOfRangeException("Invalid bit position (" + fromBitPosition + "). ");
            }
            if (tillBitPosition > 7)
            {
                throw new ArgumentOutOfRangeException("Invalid bit position (" + tillBitPosition + "). ");
            }
            // The new value must fit the width of the range: three bits accept 0 to 7, and 8
            // throws.
            if (Math.Pow(2, tillBitPosition - fromBitPosition + 1) <= newValue)
            {
                throw new ArgumentOutOfRangeException("The new value (" + newValue + ") is bigger than " + (tillBitPosition - fromBitPosition + 1) + " bit can store.");
            }

            newValue <<= fromBitPosition;
            // The target bits are cleared first so that the OR below replaces the field instead of
            // merging with its old bits. For value 0xFF, newValue 2 and range 4..5, the byte goes
            // from 0xFF to 0xCF and then to 0xEF.
            for (byte i = fromBitPosition; i <= tillBitPosition; i++)
            {
                value.ResetBit(i);
            }
            value = (byte)(value | newValue);

            return value;
        }

        public static bool IsBitSet(this byte value, byte bitPosition)
        {
            if (bitPosition > 7)
            {
                throw new ArgumentOutOfRangeException("Invalid bit position (" + bitPosition + "). ");
            }

            return (value & (1 << bitPosition)) == 0 ? false : true;
        }

        public static byte SetBit(this ref byte value, byte bitPosition)
        {
            if (bitPosition > 7)
            {
                throw new ArgumentOutOfRangeException("Invalid bit position (" + bitPosition + "). ");
            }

            value = (byte)(value | (1 << bitPosition));
            return value;
        }

        public static byte ResetBit(this ref byte value, byte bitPosition)
        {
            if (bitPosition > 7)
            {
                throw new ArgumentOutOfRangeException("Invalid bit position (" + bitPosition + "). ");
            }

            value = (byte)(value & ~(1 << bitPosition));
            return value;
        }
    }
}
