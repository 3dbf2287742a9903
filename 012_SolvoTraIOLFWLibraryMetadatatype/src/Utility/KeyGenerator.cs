using System;
using System.Security.Cryptography;

namespace SolvoTra.IOLFWLibrary.Utility
{
    /// <summary>
    /// Generates the random keys (resource ids) of the IOLFW metadata
    /// </summary>
    public static class KeyGenerator
    {
        private const string KeyCharacters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

        /// <summary>
        /// Creates a random string of letters and digits
        /// </summary>
        /// <param name="length">Number of characters</param>
        /// <returns>The random string</returns>
        public static string RandomString(int length)
        {
            return RandomNumberGenerator.GetString(KeyCharacters, length);
        }
    }
}
