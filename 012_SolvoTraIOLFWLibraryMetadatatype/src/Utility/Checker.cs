using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using SolvoTra.IOLFWLibrary.Metadata_types;

namespace SolvoTra.IOLFWLibrary.Utility
{
    /// <summary>
    /// Checks of an extracted IOLFW package
    /// </summary>
    public static class Checker
    {
        private static readonly Regex CrcAttribute = new Regex("(<IOLinkFWData\\b[^>]*\\bcrc=\")([^\"]*)(\")");

        /// <summary>
        /// Checks the crc of a package's metadata file: the CRC-32 of the file with the crc value left empty
        /// (as the IODD stamp's crc is computed), in decimal, must be the crc the metadata holds.
        /// </summary>
        /// <param name="xmlFileName">Path of the metadata XML file</param>
        /// <param name="ioLinkFwData">The metadata read from that file</param>
        /// <returns>True when the crc is valid</returns>
        public static bool ValidateIolfw(string xmlFileName, IoLinkFwDataT ioLinkFwData)
        {
            return ioLinkFwData != null && ComputeCrc(File.ReadAllText(xmlFileName)) == ioLinkFwData.Crc;
        }

        /// <summary>
        /// CRC-32 (IEEE 802.3) of a metadata text's UTF-8 bytes with the crc value left empty, in decimal
        /// </summary>
        /// <param name="xmlText">The metadata XML text</param>
        /// <returns>The crc the IOLinkFWData element must hold</returns>
        private static string ComputeCrc(string xmlText)
        {
            byte[] data = Encoding.UTF8.GetBytes(CrcAttribute.Replace(xmlText, "${1}${3}", 1));
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            return (~crc).ToString();
        }
    }
}
