using System;
using System.Linq;
using System.Xml;
using SolvoTra.IOLink.IODD.Helper;

namespace SolvoTra.IOLink.IODD.Types
{
    /// <summary>
    ///  Describes all relevant information by using the DocumentInfo element attributes.
    /// </summary>
    [Serializable]
    public sealed class DocumentInfo_t
    {
        private String _version;
        private DateTime _releaseDate;        
        private String _copyright;

        public const String NodeName = "DocumentInfo";

        public const String AttributeVersionName = "version";
        public const String AttributeReleaseDateName = "releaseDate";
        public const String AttributeCopyrightName = "copyright";

        /// <summary>
        /// Gets or sets the copyright for the document.
        /// </summary>
        public String CopyRight
        {
            get { return _copyright; }
            set { _copyright = value; }
        }

        /// <summary>
        /// Gets or sets the date that marks the release of the Document.
        /// </summary>
        public DateTime ReleaseDate
        {
            get { return _releaseDate; }
            set { _releaseDate = value; }
        }

        /// <summary>
        /// Gets or sets the version of the document.
        /// </summary>
        public String Version
        {
            get { return _version; }
            set { _version = value; }
        }

        /// <summary>
        /// Converts the ReleaseDate attribute to string according the ISO_8601 Representation, extended format (YYYY-MM-DD). 
        /// </summary>
        /// <returns>String representation of the ReleaseDate attribute according the ISO_8601 Representation, extended format (YYYY-MM-DD).</returns>
        public String ReleaseDateToString()
        {
            // Always four-digit year, zero-padded month and day, and no time part, as the IODD
            // releaseDate attribute expects.
            return this.ReleaseDate.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// Serializes the DocumentInfo element to an xml node.
        /// </summary>
        /// <returns>XmlNode containing the Deserialized DocumentInfo element</returns>
        public XmlNode ToXmlNode(XmlDocument xDoc, String namespaceUri="http://www.io-link.com/IODD/2010/10")
        {
            var node = xDoc.CreateElement(NodeName, namespaceUri);
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeReleaseDateName, this.ReleaseDateToString()));
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeCopyrightName, CopyRight));
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeVersionName, Version));
            return node;
        }

        /// <summary>
        /// Simple clone method
        /// </summary>
        /// <returns></returns>
        public DocumentInfo_t Clone()
        {
            // The strings are immutable and DateTime is a value type, so the clone shares no
            // mutable state with this instance.
            return new DocumentInfo_t(this.Version, this.ReleaseDate, this.CopyRight);            
        }

        /// <summary>
        /// Returns a string representation of the data saved in this object
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return String.Format("Document version: {0}, Release date: {1}, Copyright: {2}", Version, ReleaseDateToString(), CopyRight);
        }

        /// <summary>
        /// Simple constructor
        /// </summary>
        public DocumentInfo_t()
        {
            _version = "V1.0";
            _releaseDate = DateTime.Today;
            _copyright = "";
        }

        /// <summary>
        /// Constructor with full initialization
        /// </summary>
        /// <param name="version">Version of the DocumentInfo element</param>
        /// <param name="releaseDate">Release date of the DocumentInfo element</param>
        /// <param name="copyright">Copyright of the DocumentInfo element</param>
        public DocumentInfo_t(String version, DateTime releaseDate, String copyright)
        {
            _version = version;
            _releaseDate = releaseDate;
            _copyright = copyright;
        }

        /// <summary>
        /// Constructor from DocumentInfo xml node
        /// </summary>
        /// <param name="documentInfoNode">Document Info node from iodd xml</param>
        public DocumentInfo_t(XmlNode documentInfoNode)
            : this()
        {
            // Chaining to the default constructor means any attribute absent from the node keeps
            // its default value.
            if (documentInfoNode == null) {
                throw new System.MissingMemberException("DocumentInfo node is missing from the IODD xml file.");
            }

            // Attribute names are compared ordinally and case sensitively, and unknown attributes
            // are ignored. DateTime.Parse uses the current culture and throws FormatException on
            // unparsable text.
            foreach (XmlAttribute attrib in documentInfoNode.Attributes) {
                if (attrib.LocalName.Equals(AttributeReleaseDateName, System.StringComparison.Ordinal)) {
                    _releaseDate = DateTime.Parse(attrib.Value);
                    continue;
                }
                if (attrib.LocalName.Equals(AttributeCopyrightName, System.StringComparison.Ordinal)) {
                    _copyright = attrib.Value;
                    continue;
                }
                if (attrib.LocalName.Equals(AttributeVersionName, System.StringComparison.Ordinal)) {
                    _version = attrib.Value;
                }
            }

            if (Version == null) {
                if (ParserSettings.TolerateMissingAttributes) {
                    _version = "V1.0";
                } else {
                    throw new System.MissingFieldException(String.Format("The '{0}' attribute is missing from the {1} node.", AttributeVersionName, NodeName));
                }
            }

            if (CopyRight == null) {
                if (ParserSettings.TolerateMissingAttributes) {
                    _copyright = String.Empty;
                } else {
                    throw new System.MissingFieldException(String.Format("The '{0}' attribute is missing from the {1} node.", AttributeCopyrightName, NodeName));
                }
            }
        }
    }
}
