using System;

namespace SolvoTra.Common.Utility.Extensions
{
    /// <summary>
    ///     Extension methods for <c>UInt64</c> to make bit manipulations easier.
    /// </summary>
    public static class UlongExtensions
    {
        /// <summary>
        ///     Gets the bits value of a bit range.
        /// </summary>
        /// <param name="value">
        ///     The reference value for bit operation.
        /// </param>
        /// <param name="fromBitPosition">
        ///     All value bits from this position and to the "tillBitPosition" will be read.
        ///     Bit position starts from left side so "fromBitPosition" value should not be bigger than "tillBitPosition" value.
        ///     First bit position is 0 and last bit position is 63.
        /// </param>
        /// <param name="tillBitPosition">
        ///     All value bits from the "fromBitPosition" and to this position will be read.
        ///     Bit position starts from left side so "fromBitPosition" value should not be bigger than "tillBitPosition" value.
        ///     First bit position is 0 and last bit position is 63.
        /// </param>
        public static ulong GetValueInBitRange(this ulong value, byte fromBitPosition, byte tillBitPosition)
        {
            // control if fromBitPosition parameter is not less than zero or greater than 63
            if (fromBitPosition > 63) {
                // Both positions are inclusive and counted from the least significant bit, as the
                // 1UL << position in SetBit shows. Rejecting positions above 63 here also keeps
                // the byte loop counter below from passing the last bit.
                throw new ArgumentOutOfRangeException("Invalid bit position (" + fromBitPosition + "). ");
            }

            // control if tillBitPosition parameter is not less than zero or greater than 63
            if (tillBitPosition > 63)
            {
                throw new ArgumentOutOfRangeException("Invalid bit position (" + tillBitPosition + "). ");
            }

            // Worked example: value 0b1011_0100 (180), from 2, till 5 gives mask 0b0011_1100. The
            // AND leaves 0b0011_0100, and shifting right by 2 gives 0b1101 = 13. If
            // fromBitPosition is greater than tillBitPosition, the difference is negative, the
            // loop never runs and the result is 0.
            ulong maskValue = 0;

            // Set each bit from fromBitPosition to tillBitPosition value with 1. for ex, if fromBitPosition is 2 and tillBitPosition is 6
            // maskValue will be "00011111" after this "for" loop. After left shift 2 bit "00001111 --> 01111100".
            for (byte n = 0; n <= (tillBitPosition - fromBitPosition); n++) SetBit(ref maskValue, n);

            // left shift the bit masking value by "fromBitPosition" value
            maskValue <<= fromBitPosition;

            // AND operation bitMaskingValue and "value" parameter. After AND, right shift by "fromBitPosition" value.
            return (value & maskValue) >> fromBitPosition;
        }

        /// <summary>
        ///     Sets the new value to the bit range in the value.
        /// </summary>
        /// <param name="value">
        ///     The reference value for bit operation.
        /// </param>
        /// <param name="newValue">
        ///     The new value to the to the corresponding bit range. Bits are resetted in the bit range
        ///     before new value is set.
        /// </param>
        /// <param name="fromBitPosition">
        ///     All value bits from this position and to the "tillBitPosition" will be set.
        ///     Bit position starts from left side so "fromBitPosition" value should not be bigger than "tillBitPosition" value.
        ///     First bit position is 0 and last bit position is 63.
        /// </param>
        /// <param name="tillBitPosition">
        ///     All value bits from the "fromBitPosition" and to this position will be set.
        ///     Bit position starts from left side so "fromBitPosition" value should not be bigger than "tillBitPosition" value.
        ///     First bit position is 0 and last bit position is 63.
        /// </param>
        public static ulong SetValueInBitRange(this ref ulong value, byte newValue,
                                               byte fromBitPosition, byte tillBitPosition)
        {
            // control if fromBitPosition parameter is not less than zero or greater than 63
            if (fromBitPosition > 63)
            {
                // value is a ref parameter and is updated in place. The same result is also
                // returned, so either form of use works.
                throw new ArgumentOutOfRangeException("Invalid bit position (" + fromBitPosition + "). ");
            }

            // control if tillBitPosition parameter is not less than zero or greater than 63
            if (tillBitPosition > 63)
            {
                throw new ArgumentOutOfRangeException("Invalid bit position (" + tillBitPosition + "). ");
            }

            // control if new value size is smaller or equal to bit size.
            // for ex. if fromBitPosition is 8, tillBitPosition is 16, bit size is 9
            // maximum value is 511 with these three parameters. If there is nine 1's bit in new value
            // it is bigger than our bit range and throw an exception
            if (Math.Pow(2, tillBitPosition - fromBitPosition + 1) <= newValue) {
                // newValue is a byte, so a range of 8 or more bits always passes this check. For
                // from 4, till 6 the width is 3 and 2^3 = 8: newValue 7 is accepted and 8 throws.
                // With from greater than till only newValue 0 passes, and value is left unchanged.
                throw new ArgumentOutOfRangeException("The new value (" + newValue + ") is bigger than " +
                                                      (tillBitPosition - fromBitPosition + 1) + " bit can store.");
            }

            // left shift the new bit masking value by "fromBitPosition" value
            // for ex. if new value is 126 ("1111110") and from bit position is 4
            // new value will be 1111110 0000 ("2016")
            var shiftedValue = (ulong) newValue << fromBitPosition;

            // execute "ResetBit" for the each value in range by looping
            // for ex. get and set reading bits between positions 7 and 14
            // so these values will be resetted first. after resetting
            // bits into range between 7 and 14 will be something "1010110 ---> 0000000"
            // the reason resetting this way is to eliminate zero bits conflict in bit setting phase
            for (byte i = fromBitPosition; i <= tillBitPosition; i++) {
                // Clearing first is what lets zero bits in newValue overwrite ones in value; an OR
                // alone could only set bits. Example: value 0b1111_1111, newValue 0b010, from 4,
                // till 6 gives 0b1010_1111.
                ResetBit(ref value, i);
            }

            // OR operation of "value" and "newValue" is equal to new value
            // for ex: new value is "1010" and value is "101001"
            // "101001 or 001010 ---> 101011"
            value = value | shiftedValue;

            return value;
        }

        /// <summary>
        ///     Controls whether a value is set on the position.
        /// </summary>
        /// <param name="value">The reference value for bit operation.</param>
        /// <param name="bitPosition">
        ///     Each value is stored one (1) bit in binary bit-wise memory. This value should be between 0
        ///     and 63 where 0 is the least significant bit and 63 is the most significant bit.
        /// </param>
        public static bool IsBitSet(this ulong value, byte bitPosition)
        {
            // control if bitPosition parameter is not less than zero or greater than 63
            if (bitPosition > 63)
            {
                throw new ArgumentOutOfRangeException("Invalid bit position (" + bitPosition + "). ");
            }

            // 1UL makes the shift 64-bit, so positions 32 to 63 are reachable.
            return (value & (1UL << bitPosition)) != 0 ? true : false;
        }

        /// <summary>
        ///     Sets the bit value to 1 in the position.
        /// </summary>
        /// <param name="value">The reference value for bit operation.</param>
        /// <param name="bitPosition">
        ///     Each value is stored one (1) bit in binary bit-wise memory. This value should be between 0
        ///     and 63 where 0 is the least significant bit and 63 is the most significant bit.
        /// </param>
        public static ulong SetBit(this ref ulong value, byte bitPosition)
        {
            // control if bitPosition parameter is not less than zero or greater than 63
            if (bitPosition > 63)
            {
                throw new ArgumentOutOfRangeException("Invalid bit position (" + bitPosition + "). ");
            }

            value = value | (1UL << bitPosition);

            return value;
        }

        /// <summary>
        ///     Resets the bit value to 0 in the position.
        /// </summary>
        /// <param name="value">The reference value for bit operation.</param>
        /// <param name="bitPosition">
        ///     Each value is stored one (1) bit in binary bit-wise memory. This value should be between 0
        ///     and 63 where 0 is the least significant bit and 63 is the most significant bit.
        /// </param>
        public static ulong ResetBit(this ref ulong value, byte bitPosition)
        {
            // control if bitPosition parameter is not less than zero or greater than 63
            if (bitPosition > 63)
            {
                throw new ArgumentOutOfRangeException("Invalid bit position (" + bitPosition + "). ");
            }

            // (ulong) 1 keeps both the shift and the complement 64-bit. Only the one bit is
            // cleared and all higher bits survive.
            value = (value & ~((ulong) 1 << bitPosition));

            return value;
        }
    }
}
