using System;
using System.Xml;
using SolvoTra.IOLink.IODD.Helper;

namespace SolvoTra.IOLink.IODD.Types
{
    /// <summary>
    /// The stamp the IODD checker writes into a checked IODD (Stamp element): the crc of the file and the checker.
    /// </summary>
    [Serializable]
    public sealed class Stamp_t
    {
        public const string NodeName = "Stamp";
        public const string AttributeCrc = "crc";
        public const string ElementChecker = "Checker";
        public const string AttributeName = "name";
        public const string AttributeVersion = "version";

        /// <summary>
        /// Gets or sets the crc of the IODD; empty if the IODD was not stamped.
        /// </summary>
        public string Crc { get; set; }

        public string CheckerName { get; set; }

        public string CheckerVersion { get; set; }

        /// <summary>
        /// Creates the Stamp element.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            XmlNode node = xDoc.CreateElement(NodeName, namespaceUri);
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeCrc, Crc ?? string.Empty));

            if (!string.IsNullOrEmpty(CheckerName) || !string.IsNullOrEmpty(CheckerVersion))
            {
                XmlNode checker = xDoc.CreateElement(ElementChecker, namespaceUri);
                checker.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeName, CheckerName ?? string.Empty));
                checker.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeVersion, CheckerVersion ?? string.Empty));
                node.AppendChild(checker);
            }

            return node;
        }

        public Stamp_t()
        {
            Crc = string.Empty;
        }

        /// <summary>
        /// Parses the Stamp element; an IODD that was not checked yet has none.
        /// </summary>
        public Stamp_t(XmlNode stampNode)
            : this()
        {
            if (stampNode == null)
            {
                return;
            }

            XmlAttribute crc = XmlHelper.GetAttribute(stampNode, AttributeCrc);
            if (crc != null)
            {
                Crc = crc.Value;
            }

            foreach (XmlNode node in stampNode.ChildNodes)
            {
                if (node.LocalName.Equals(ElementChecker))
                {
                    XmlAttribute name = XmlHelper.GetAttribute(node, AttributeName);
                    XmlAttribute version = XmlHelper.GetAttribute(node, AttributeVersion);
                    CheckerName = name != null ? name.Value : string.Empty;
                    CheckerVersion = version != null ? version.Value : string.Empty;
                }
            }
        }
    }
}
