// Stand-in for the IO-Link Community's IODD checker program (IODDChecker.exe), which is not available here.
// It takes the command line that 004's IODDChecker builds and answers with the exit codes that 004 maps
// (CheckerResult), computed from the file it is given:
//   -v                 prints two version lines, the second "IODD-Checker V<version>"
//   <iodd> [-crc|-s|-w|-p]
//     3 (NotWellFormed)   the file is not well-formed XML
//     2 (ValidationError) the root is not an IODevice, or ProfileBody, ExternalTextCollection or Stamp is missing
//     7 (StampNotValid)   with -crc: the Stamp's crc differs from the CRC-32 of the file with that value left empty
//     0 (Ok)              otherwise; -s writes the computed crc into the Stamp first
//     6 (AccessDenied)    the file cannot be read
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace IODDChecker
{
    public static class Program
    {
        public const string Version = "1.1.3";

        private static readonly Regex CrcAttribute = new Regex("(<Stamp\\b[^>]*\\bcrc=\")([^\"]*)(\")");

        public static int Main(string[] args)
        {
            if (args.Length == 1 && args[0] == "-v")
            {
                Console.WriteLine("IO-Link IODD checker (stand-in)");
                Console.WriteLine("IODD-Checker V" + Version);
                return 0;
            }

            string path = args[0];
            bool crcOnly = Array.IndexOf(args, "-crc") > 0, writeStamp = Array.IndexOf(args, "-s") > 0;

            string text;
            try
            {
                text = File.ReadAllText(path);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return 6;
            }

            var doc = new XmlDocument();
            try
            {
                doc.LoadXml(text);
            }
            catch (XmlException e)
            {
                Console.WriteLine("Not well-formed: " + e.Message);
                return 3;
            }

            var root = doc.DocumentElement;
            foreach (var section in new[] { "ProfileBody", "ExternalTextCollection", "Stamp" })
            {
                if (root.LocalName != "IODevice" || root.GetElementsByTagName(section, root.NamespaceURI).Count == 0)
                {
                    Console.WriteLine("Invalid IODD: " + (root.LocalName != "IODevice" ? "root element is not IODevice" : section + " is missing"));
                    return 2;
                }
            }

            string crc = ComputeStampCrc(text);
            if (crcOnly)
            {
                string stored = CrcAttribute.Match(text).Groups[2].Value;
                if (stored != crc)
                {
                    Console.WriteLine("Stamp not valid: crc " + stored + ", computed " + crc);
                    return 7;
                }
            }
            else if (writeStamp)
            {
                if (!CrcAttribute.IsMatch(text))
                {
                    Console.WriteLine("Stamp has no crc attribute");
                    return 2;
                }
                File.WriteAllText(path, CrcAttribute.Replace(text, "${1}" + crc + "${3}", 1));
            }

            Console.WriteLine("IODD is valid.");
            return 0;
        }

        /// <summary>
        /// CRC-32 (IEEE 802.3) of the file's UTF-8 bytes, with the Stamp's crc value left empty, in decimal.
        /// </summary>
        public static string ComputeStampCrc(string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(CrcAttribute.Replace(text, "${1}${3}", 1));
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            return (~crc).ToString();
        }
    }
}
