/*
 * Holds the DocumentInfo element of an IOLFW metadata file and converts it to and from XML.
 * Reading requires all three attributes. The release date must match DateFormat exactly in the
 * invariant culture: "2021-03-05" parses, but "2021-3-5" or a date with a time throws
 * FormatException. Writing uses the same format, so any time of day in ReleaseDate is dropped.
 */
using System;
using System.Globalization;
using System.Xml;

namespace SolvoTra.IOLFWLibrary.Metadata_types
{
    /// <summary>
    /// Version, release date and copyright of an IOLFW metadata file
    /// </summary>
    public sealed class DocumentInfoT : NodeBase
    {
        public const string NodeName = "DocumentInfo";
        /// <summary>
        /// Used both to parse and to write releaseDate, so changing it changes both the accepted
        /// input and the output
        /// </summary>
        public const string DateFormat = "yyyy-MM-dd";

        public string Version { get; set; }
        public DateTime ReleaseDate { get; set; }
        public string Copyright { get; set; }

        public override XmlNode ToXmlNode(XmlDocument xDoc)
        {
            XmlNode node = Utility.Helper.CreateXmlNode(DocumentInfoT.NodeName, xDoc);
            if (node.Attributes != null)
            {
                node.Attributes.Append(Utility.Helper.CreateXmlAttribute("version", Version, xDoc));
                node.Attributes.Append(Utility.Helper.CreateXmlAttribute("releaseDate", ReleaseDate.ToString(DateFormat, CultureInfo.InvariantCulture), xDoc));
                node.Attributes.Append(Utility.Helper.CreateXmlAttribute("copyright", Copyright, xDoc));
            }

            return node;
        }

        public DocumentInfoT()
        {
            Version = string.Empty;
            ReleaseDate = DateTime.Today;
            Copyright = string.Empty;
        }

        public DocumentInfoT(XmlNode documentInfoNode)
        {
            if (documentInfoNode == null)
                throw new ArgumentNullException("documentInfoNode", "DocumentInfo xml node can't be NULL.");

            XmlAttributeCollection attributes = documentInfoNode.Attributes;
            // The null-conditional on the first lookup covers a node with no attribute collection;
            // because the check short-circuits, the later lookups only run once the collection is
            // known to exist
            if (attributes?["version"] == null || attributes["releaseDate"] == null || attributes["copyright"] == null)
                throw new MissingFieldException("The attribute 'version', 'releaseDate' or 'copyright' is missing from the DocumentInfo node.");

            DateTime releaseDate;
            // Invariant culture and DateTimeStyles.None make the parse independent of the
            // machine's culture and reject surrounding whitespace
            if (!DateTime.TryParseExact(attributes["releaseDate"].Value, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out releaseDate))
                throw new FormatException("The attribute 'releaseDate' has an incorrect format, expected is YYYY-MM-DD.");

            Version = attributes["version"].Value;
            ReleaseDate = releaseDate;
            Copyright = attributes["copyright"].Value;
        }
    }
}
