/*
 * Provides the same bit-field helpers for a 32-bit unsigned value. Positions run from 0 to 31, bit
 * 0 is the least significant bit, and ranges are inclusive. SetBit and ResetBit change the value
 * by ref and return it, and the range methods use them on local values. Positions above 31 throw
 * ArgumentOutOfRangeException.
 */
using System;

namespace SolvoTra.Common.Utility.Extensions
{
    public static class UintExtensions
    {
        public static uint GetValueInBitRange(this uint value, byte fromBitPosition, byte tillBitPosition)
        {
            if (fromBitPosition > 31)
            {
                throw new ArgumentOutOfRangeException("Invalid bit position (" + fromBitPosition + "). ");
            }
            if (tillBitPosition > 31)
            {
                throw new ArgumentOutOfRangeException("Invalid bit position (" + tillBitPosition + "). ");
            }

            // For value 0xA50 and range 4..11, the mask is 0xFF shifted to 0xFF0, the masked value
            // is 0xA50, and the result is 0xA5.
            uint mask = 0;
            for (byte i = 0; i <= tillBitPosition - fromBitPosition; i++)
            {
                mask.SetBit(i);
            }
            mask <<= fromBitPosition;
            return (uint)((value & mask) >> fromBitPosition);
        }

        /// <summary>
        /// newValue is a byte, so one call writes at most 8 bits. For a range wider than 8 bits any
        /// byte passes the check, and the upper bits of the range end up cleared to zero.
        /// </summary>
        public static uint SetValueInBitRange(this ref uint value, byte newValue, byte fromBitPosition, byte tillBitPosition)
        {
            if (fromBitPosition > 31)
            {
                throw new ArgumentOutOfRangeException("Invalid bit position (" + fromBitPosition + "). ");
            }
            if (tillBitPosition > 31)
            {
                throw new ArgumentOutOfRangeException("Invalid bit position (" + tillBitPosition + "). ");
            }
            if (Math.Pow(2, tillBitPosition - fromBitPosition + 1) <= newValue)
            {
                throw new ArgumentOutOfRangeException("The new value (" + newValue + ") is bigger than " + (tillBitPosition - fromBitPosition + 1) + " bit can store.");
            }

            // For value 0, newValue 5 and range 8..10, shiftedValue is 0x500 and so is the result.
            uint shiftedValue = (uint)newValue << fromBitPosition;
            for (byte i = fromBitPosition; i <= tillBitPosition; i++)
            {
                value.ResetBit(i);
            }
            value = (uint)(value | shiftedValue);

            return value;
        }

        public static bool IsBitSet(this uint value, byte bitPosition)
        {
            if (bitPosition > 31)
            {
                throw new ArgumentOutOfRangeException("Invalid bit position (" + bitPosition + "). ");
            }

            // 1 << bitPosition is an int, and combining it with a uint widens both to long. For
            // position 31, the sign-extended upper bits meet zeros in value, so only bit 31 is
            // tested.
            return (value & (1 << bitPosition)) == 0 ? false : true;
        }

        public static uint SetBit(this ref uint value, byte bitPosition)
        {
            if (bitPosition > 31)
            {
                throw new ArgumentOutOfRangeException("Invalid bit position (" + bitPosition + "). ");
            }

            // The same widening to long applies here. In an unchecked context, the cast back to
            // uint keeps the low 32 bits, which hold the set bit.
            value = (uint)(value | (1 << bitPosition));
            return value;
        }

        public static uint ResetBit(this ref uint value, byte bitPosition)
        {
            if (bitPosition > 31)
            {
                throw new ArgumentOutOfRangeException("Invalid bit position (" + bitPosition + "). ");
            }

            value = (uint)(value & ~(1 << bitPosition));
            return value;
        }
    }
}
