/*
 * Formats a byte array as comma-separated hexadecimal text, which the data storage parser appends
 * to its log messages.
 */
using System;

namespace SolvoTra.Plugins.DataStorage.Models
{
    internal static class Utility
    {
        /// <summary>
        /// Byte array to string.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <returns></returns>
        public static string ByteArrayToString(byte[] array)
        {
            // A null array yields an empty string instead of throwing.
            if (array == null) return string.Empty;
            string result = string.Empty;
            for (int i = 0; i < array.Length; i++)
            {
                // Every byte except the last gets a trailing ", ", and "X" does not zero-pad, so
                // {0x0A, 0xFF} gives "0xA, 0xFF".
                if (i + 1 < array.Length)
                {
                    result += String.Format("0x{0}, ", array[i].ToString("X"));
                }
                else
                {
                    result += String.Format("0x{0}", array[i].ToString("X"));
                }
            }
            return result;
        }
    }
}
