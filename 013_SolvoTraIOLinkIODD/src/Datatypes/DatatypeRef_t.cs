using System;
using System.Xml;

using SolvoTra.IOLink.IODD.Helper;


namespace SolvoTra.IOLink.IODD.Datatypes
{
    /// <summary>
    /// DatatypeReference is used to reference a datatype from inside the used datatype collection.
    /// </summary>
    [Serializable]
    public sealed class DatatypeRef_t
    {
        public const string NodeName = @"DatatypeRef";

        public const string AttributeDatatypeId = @"datatypeId";
        

        /// <summary>
        /// Gets or sets the id of the referenced datatype.
        /// </summary>
        /// <value>
        /// The datatype id.
        /// </value>
        public string DatatypeId { get; set; }


        /// <summary>
        /// Generates the xml node used to serialize this object.
        /// </summary>
        /// <param name="xDoc">The document.</param>
        /// <param name="namespaceUri">The namespace URI.</param>
        /// <returns></returns>
        public XmlNode ToXmlNode(XmlDocument xDoc, string namespaceUri = @"http://www.io-link.com/IODD/2010/10")
        {
            // The element is created in the given namespace (the IODD 2010/10 namespace by
            // default), but the attribute is added unqualified.
            XmlNode node = xDoc.CreateElement(NodeName, namespaceUri);

            // A null id leaves the attribute out, so an instance from the parameterless
            // constructor writes an element with no datatypeId. An empty string is still written.
            if (this.DatatypeId != null)
            {
                node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeDatatypeId, this.DatatypeId));
            }
            return node;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DatatypeRef_t"/> class from the given XML node.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <exception cref="System.Exception">The attribute 'datatypeId' is missing from the DatatypeRef xml node.</exception>
        public DatatypeRef_t(XmlNode node)
        {
            // The match is on local name only, so a prefixed datatypeId attribute is accepted too.
            XmlAttribute datatypeId = node.GetAttribute(AttributeDatatypeId);
            if (datatypeId == null)
            {
                // In tolerant mode a missing attribute does not fail. The reference gets a newly
                // generated "T_" + GUID id, which differs on every parse.
                if (ParserSettings.TolerateMissingAttributes)
                {
                    this.DatatypeId = Utility.CreateUniqueId();
                }
                else
                {
                    throw new Exception(@"The attribute 'datatypeId' is missing from the DatatypeRef xml node.");
                }
            }
            else
            {
                // The value is taken as is; an empty string is kept and not treated as missing.
                this.DatatypeId = datatypeId.Value;

            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DatatypeRef_t"/> class without a datatype id.
        /// </summary>
        public DatatypeRef_t()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DatatypeRef_t"/> class with the given datatypeId.
        /// </summary>
        /// <param name="datatypeId">The datatype id.</param>
        /// <exception cref="System.ArgumentNullException">The datatypeId parameter cannot be null.</exception>
        public DatatypeRef_t(string datatypeId)
        {
            if (datatypeId == null)
            {
                // Unlike the XML constructor, this constructor never generates an id. A null here
                // always throws.
                throw new ArgumentNullException(AttributeDatatypeId);
            }
            this.DatatypeId = datatypeId;
        }

    }
}
