using System;
using System.Xml;
using SolvoTra.IOLink.IODD.Helper;

namespace SolvoTra.IOLink.IODD.Types
{
    /// <summary>
    /// Common structure of the communication network profiles (CommNetworkProfile element): IO-Link revision,
    /// compatibility and the test configuration.
    /// </summary>
    [Serializable]
    public abstract class CommNetworkProfileBase_t
    {
        public const string NodeName = "CommNetworkProfile";
        public const string AttributeTypeName = "type";
        public const string AttributeIOLinkRevision = "iolinkRevision";
        public const string AttributeCompatibleWith = "compatibleWith";
        public const string Revision11 = "V1.1";
        public const string Revision10 = "V1.0";

        /// <summary>
        /// Gets or sets the IO-Link revision the device implements.
        /// </summary>
        public IODDVersion IoLinkRevision { get; set; }

        /// <summary>
        /// Gets or sets whether a V1.1 device is compatible with V1.0 masters.
        /// </summary>
        public bool CompatibleWith { get; set; }

        /// <summary>
        /// Gets or sets the test configuration.
        /// </summary>
        public Test_t Test { get; set; }

        /// <summary>
        /// Finds the connection of a device variant.
        /// </summary>
        /// <param name="productId">The product id of the device variant.</param>
        public virtual Connection_t GetConnection(string productId)
        {
            return null;
        }

        /// <summary>
        /// Creates the CommNetworkProfile element.
        /// </summary>
        public abstract XmlNode ToXmlNode(XmlDocument document, string namespaceUri = IODD_Constants.DefaultNamespaceUri);

        /// <summary>
        /// Converts the IO-Link revision to its attribute value.
        /// </summary>
        public static string RevisionToString(IODDVersion revision)
        {
            return revision == IODDVersion.V11 ? Revision11 : Revision10;
        }

        /// <summary>
        /// Appends the revision and compatibility attributes to the element.
        /// </summary>
        protected void AppendRevisionAttributes(XmlDocument document, XmlNode node)
        {
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(document, AttributeIOLinkRevision, RevisionToString(IoLinkRevision)));

            if (IoLinkRevision == IODDVersion.V11 && CompatibleWith)
            {
                node.Attributes.Append(XmlHelper.CreateXmlAttribute(document, AttributeCompatibleWith, Revision10));
            }
        }

        protected CommNetworkProfileBase_t()
        {
            IoLinkRevision = IODDVersion.V11;
            Test = new Test_t();
        }

        /// <summary>
        /// Parses the attributes and the Test element of a CommNetworkProfile element.
        /// </summary>
        protected CommNetworkProfileBase_t(XmlNode commNetworkProfileNode)
            : this()
        {
            if (commNetworkProfileNode == null)
            {
                throw new MissingMemberException("CommNetworkProfile node is missing from the IODD xml file.");
            }

            XmlAttribute revision = XmlHelper.GetAttribute(commNetworkProfileNode, AttributeIOLinkRevision);
            if (revision == null)
            {
                if (!ParserSettings.TolerateMissingAttributes)
                {
                    throw new MissingFieldException(string.Format("The '{0}' attribute is missing from the {1} node.", AttributeIOLinkRevision, NodeName));
                }
            }
            else
            {
                IoLinkRevision = revision.Value.StartsWith(Revision11, StringComparison.OrdinalIgnoreCase) ? IODDVersion.V11 : IODDVersion.V10;
            }

            CompatibleWith = XmlHelper.GetAttribute(commNetworkProfileNode, AttributeCompatibleWith) != null;

            foreach (XmlNode node in commNetworkProfileNode.ChildNodes)
            {
                if (node.LocalName.Equals(Test_t.NodeName))
                {
                    Test = new Test_t(node);
                }
            }
        }
    }

    /// <summary>
    /// The communication network profile of a wired IO-Link device (IOLinkCommNetworkProfileT).
    /// </summary>
    [Serializable]
    public sealed class CommNetworkProfile_t : CommNetworkProfileBase_t
    {
        public const string NetworkProfileType = "IOLinkCommNetworkProfileT";

        public TransportLayers_t TransportLayers { get; set; }

        public override Connection_t GetConnection(string productId)
        {
            if (TransportLayers == null || TransportLayers.PhysicalLayer == null)
            {
                return null;
            }

            return TransportLayers.PhysicalLayer.Connections.Find(x => x.ProductRefs.Contains(productId));
        }

        public override XmlNode ToXmlNode(XmlDocument document, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            XmlNode node = document.CreateElement(NodeName, namespaceUri);
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(document, AttributeTypeName, NetworkProfileType, "xsi", IODD_Constants.XMLSchemaInstanceNamespaceUri));
            AppendRevisionAttributes(document, node);
            node.AppendChild(TransportLayers.ToXmlNode(document, IoLinkRevision, namespaceUri));

            if (IoLinkRevision == IODDVersion.V11 && Test != null)
            {
                node.AppendChild(Test.ToXmlNode(document, namespaceUri));
            }

            return node;
        }

        public CommNetworkProfile_t()
        {
            TransportLayers = new TransportLayers_t();
        }

        /// <summary>
        /// Parses the CommNetworkProfile element.
        /// </summary>
        public CommNetworkProfile_t(XmlNode commNetworkProfileNode)
            : base(commNetworkProfileNode)
        {
            foreach (XmlNode node in commNetworkProfileNode.ChildNodes)
            {
                if (node.LocalName.Equals(TransportLayers_t.NodeName))
                {
                    TransportLayers = new TransportLayers_t(node, IoLinkRevision);
                }
            }

            if (TransportLayers == null)
            {
                if (!ParserSettings.TolerateMissingMembers)
                {
                    throw new MissingMemberException("The TransportLayers xml element is missing from the CommNetworkProfile node.");
                }
                TransportLayers = new TransportLayers_t();
            }
        }
    }

    /// <summary>
    /// The transport layers of a wired device (TransportLayers element).
    /// </summary>
    [Serializable]
    public sealed class TransportLayers_t
    {
        public const string NodeName = "TransportLayers";

        public PhysicalLayer_t PhysicalLayer { get; set; }

        /// <summary>
        /// Creates the TransportLayers element.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, IODDVersion version, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            XmlNode node = xDoc.CreateElement(NodeName, namespaceUri);
            node.AppendChild(PhysicalLayer.ToXmlNode(xDoc, version, namespaceUri));
            return node;
        }

        public TransportLayers_t()
        {
            PhysicalLayer = new PhysicalLayer_t();
        }

        /// <summary>
        /// Parses the TransportLayers element.
        /// </summary>
        public TransportLayers_t(XmlNode transportLayersNode, IODDVersion version)
        {
            foreach (XmlNode node in transportLayersNode.ChildNodes)
            {
                if (node.LocalName.Equals(PhysicalLayer_t.ElementName))
                {
                    PhysicalLayer = new PhysicalLayer_t(node, version);
                }
            }

            if (PhysicalLayer == null)
            {
                if (!ParserSettings.TolerateMissingMembers)
                {
                    throw new MissingMemberException("The PhysicalLayer xml element is missing from the TransportLayers node.");
                }
                PhysicalLayer = new PhysicalLayer_t();
            }
        }
    }
}
