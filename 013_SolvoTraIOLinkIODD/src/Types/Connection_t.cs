/*
 * Converts between a Connection element and a Connection_t in both directions. The parsing
 * constructor first lets the default constructor set the connection type and empty lists, then
 * reads the xsi:type, the symbol and the child elements. ToXmlNode writes them back in the order
 * ProductRef, Description, wires. CommNetworkProfile_t.GetConnection picks a connection by
 * checking ProductRefs for a product id.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using SolvoTra.IOLink.IODD.Helper;

namespace SolvoTra.IOLink.IODD.Types
{
    /// <summary>
    /// The connector of one or more device variants (Connection element): its type, symbol, product ids and wires.
    /// </summary>
    [Serializable]
    public sealed class Connection_t
    {
        /// <summary>
        /// The xsi:type attribute name is not declared here; it comes from
        /// CommNetworkProfileBase_t.AttributeTypeName ("type").
        /// </summary>
        public const string NodeName = "Connection";
        public const string AttributeConnectionSymbol = "connectionSymbol";
        public const string ElementProductRef = "ProductRef";
        public const string AttributeProductId = "productId";
        public const string ElementDescription = "Description";

        /// <summary>
        /// Gets or sets the file name of the connection symbol.
        /// </summary>
        public string ConnectionSymbol { get; set; }

        public ConnectionTypes ConnectionType { get; set; }

        public TextRef_t Description { get; set; }

        /// <summary>
        /// Gets or sets the product ids of the device variants with this connection.
        /// </summary>
        public List<string> ProductRefs { get; set; }

        public List<Wire_t> Wires { get; set; }

        /// <summary>
        /// Converts the connection type to its xsi:type name, e.g. M12-4ConnectionT.
        /// </summary>
        public static string ConnectionTypeToString(ConnectionTypes connectionType)
        {
            // Enum names use '_' where the xsi:type name has '-', so M12_4ConnectionT becomes
            // "M12-4ConnectionT". The parsing constructor applies the reverse replacement.
            return connectionType.ToString().Replace('_', '-');
        }

        /// <summary>
        /// Creates the Connection element.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            XmlNode node = xDoc.CreateElement(NodeName, namespaceUri);
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, CommNetworkProfileBase_t.AttributeTypeName, ConnectionTypeToString(ConnectionType), "xsi", IODD_Constants.XMLSchemaInstanceNamespaceUri));

            // An empty or null symbol writes no attribute, so reading that element back leaves
            // ConnectionSymbol null.
            if (!string.IsNullOrEmpty(ConnectionSymbol))
            {
                node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeConnectionSymbol, ConnectionSymbol));
            }

            // Each product id becomes its own ProductRef child carrying a productId attribute. The
            // default constructor ensures the list exists.
            foreach (string productId in ProductRefs)
            {
                XmlNode productRef = xDoc.CreateElement(ElementProductRef, namespaceUri);
                productRef.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeProductId, productId));
                node.AppendChild(productRef);
            }

            if (Description != null)
            {
                node.AppendChild(Description.ToXmlNode(xDoc, ElementDescription, namespaceUri));
            }

            foreach (Wire_t wire in Wires)
            {
                node.AppendChild(wire.ToXmlNode(xDoc, namespaceUri));
            }

            return node;
        }

        /// <summary>
        /// M12_4ConnectionT is the default type. The parsing constructor keeps these defaults only
        /// until it overwrites ConnectionType.
        /// </summary>
        public Connection_t()
        {
            ConnectionType = ConnectionTypes.M12_4ConnectionT;
            ProductRefs = new List<string>();
            Wires = new List<Wire_t>();
        }

        /// <summary>
        /// Parses a Connection element.
        /// </summary>
        public Connection_t(XmlNode connectionNode)
            : this()
        {
            if (connectionNode == null)
            {
                throw new MissingMemberException("Connection node is missing from the IODD xml file.");
            }

            XmlAttribute type = XmlHelper.GetAttribute(connectionNode, CommNetworkProfileBase_t.AttributeTypeName);
            ConnectionTypes connectionType;
            // Matching is case-sensitive. Enum.TryParse also accepts numeric text, so "99" would
            // parse; IsDefined then rejects any number that is not a declared member.
            if (type != null && Enum.TryParse(type.Value.Replace('-', '_'), false, out connectionType) && Enum.IsDefined(typeof(ConnectionTypes), connectionType))
            {
                ConnectionType = connectionType;
            }
            else if (ParserSettings.TolerateParsingExceptions)
            {
                // Any unknown or absent type falls back to OtherConnectionT when parsing
                // exceptions are tolerated.
                ConnectionType = ConnectionTypes.OtherConnectionT;
            }
            else
            {
                // When the attribute is missing, the message shows an empty type name.
                throw new FormatException(string.Format("The connection type '{0}' is not supported.", type != null ? type.Value : string.Empty));
            }

            XmlAttribute symbol = XmlHelper.GetAttribute(connectionNode, AttributeConnectionSymbol);
            if (symbol != null)
            {
                ConnectionSymbol = symbol.Value;
            }

            // Children are read only after ConnectionType is settled, because every wire is built
            // with that type.
            foreach (XmlNode node in connectionNode.ChildNodes)
            {
                if (node.LocalName.Equals(ElementProductRef))
                {
                    XmlAttribute productId = XmlHelper.GetAttribute(node, AttributeProductId);
                    // A ProductRef without a productId attribute is skipped silently.
                    if (productId != null)
                    {
                        ProductRefs.Add(productId.Value);
                    }
                }
                else if (node.LocalName.Equals(ElementDescription))
                {
                    // If several Description elements appear, the last one wins.
                    Description = new TextRef_t(node);
                }
                else if (node.LocalName.StartsWith("Wire", StringComparison.Ordinal))
                {
                    // Any child whose name starts with "Wire" becomes a wire, in document order.
                    Wires.Add(new Wire_t(node, ConnectionType));
                }
            }
        }
    }
}
