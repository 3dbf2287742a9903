/*
 * Formats integer values and byte sequences as hexadecimal text for display. NumberToHexDecString
 * first maps an enum to the unsigned type that has the same width as its underlying type. It then
 * pads the hex digits to that width and adds the decimal value in parentheses. Any other type,
 * including signed integers and null, ends in an ArgumentException. IEnumerableByteToHexString
 * writes each byte as a prefixed two-digit hex pair and joins the pairs with a separator.
 */
using System;
using System.Collections.Generic;

namespace SolvoTra.Common.Utility
{
    internal static class Converters
    {
        public static string NumberToHexDecString(object value)
        {
            if (value is Enum)
            {
                // The size of the underlying type picks the unsigned target, so an enum backed by
                // byte with value 10 ends as "0x0A (10)".
                if (System.Runtime.InteropServices.Marshal.SizeOf(Enum.GetUnderlyingType(value.GetType())) == 1)
                {
                    value = (byte)value;
                }
                else if (System.Runtime.InteropServices.Marshal.SizeOf(Enum.GetUnderlyingType(value.GetType())) == 2)
                {
                    value = (ushort)value;
                }
                else if (System.Runtime.InteropServices.Marshal.SizeOf(Enum.GetUnderlyingType(value.GetType())) == 4)
                {
                    // Going through Int64 and an unchecked cast keeps the bit pattern of negative
                    // members of int-based enums, so -1 is printed as "0xFFFFFFFF (4294967295)".
                    value = unchecked((uint)Convert.ToInt64(value));
                }
                else if (System.Runtime.InteropServices.Marshal.SizeOf(Enum.GetUnderlyingType(value.GetType())) == 8)
                {
                    value = (ulong)value;
                }
            }
            // Each branch pads the hex digits to twice the byte width of its type, so ushort 255
            // gives "0x00FF (255)".
            if (value is byte)
            {
                byte intValue = (byte)value;
                return "0x" + intValue.ToString("X2") + " (" + intValue.ToString() + ")";
            }
            if (value is ushort)
            {
                ushort intValue = (ushort)value;
                return "0x" + intValue.ToString("X4") + " (" + intValue.ToString() + ")";
            }
            if (value is uint)
            {
                uint intValue = (uint)value;
                return "0x" + intValue.ToString("X8") + " (" + intValue.ToString() + ")";
            }
            if (value is ulong)
            {
                ulong intValue = (ulong)value;
                return "0x" + intValue.ToString("X16") + " (" + intValue.ToString() + ")";
            }
            throw new ArgumentException("The type of the value is not supported.");
        }

        /// <summary>
        /// For {0x01, 0xAB} with the default separator the result is "0x01 0xAB", and an empty
        /// sequence gives an empty string.
        /// </summary>
        public static string IEnumerableByteToHexString(IEnumerable<byte> value, string separator = " ")
        {
            string retval = string.Empty;
            foreach (byte b in value)
            {
                // The result is empty only before the first byte, because every pass appends at
                // least "0x", so the separator always falls between items.
                if (retval != string.Empty)
                {
                    retval += separator;
                }
                retval += "0x" + b.ToString("X2");
            }
            return retval;
        }
    }
}
