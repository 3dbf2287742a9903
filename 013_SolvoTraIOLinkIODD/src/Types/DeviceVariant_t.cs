using System;
using System.Linq;
using System.Xml;
using SolvoTra.IOLink.IODD.Helper;

namespace SolvoTra.IOLink.IODD.Types
{
    /// <summary>
    /// One entry of DeviceVariantCollection. ProductId is the key the collection uses for lookup,
    /// override and removal. It is never null: the setter rejects null and the parser always
    /// assigns a value.
    /// </summary>
    [Serializable]
    public sealed class DeviceVariant_t
    {
        /// <summary>
        /// Holds the productId attribute.
        /// </summary>
        private String _productId;

        /// <summary>
        /// Holds the deviceSymbol attribute.
        /// </summary>
        private String _deviceSymbol;

        /// <summary>
        /// Holds the deviceIcon attribute.
        /// </summary>
        private String _deviceIcon;

        /// <summary>
        /// Holds the Name element.
        /// </summary>
        private TextRef_t _name;

        /// <summary>
        /// Holds the Description element.
        /// </summary>
        private TextRef_t _description;

        /// <summary>
        /// Defines the xml Node name.
        /// An entry node for a list of possible product variants in the DeviceVariantCollection element. The product variant is device variant that implements a distinct version of a function set.
        /// The product variant is identified by the ProductId. There must be a product variant entry for each existing device product version. 
        /// </summary>
        public const string NodeName = "DeviceVariant";

        /// <summary>
        /// Defines the productId attribute's name.
        /// This attribute specifies a unique device variant ID (Product Id) in this parser distrubution. Must be unique for each DeviceVariant in the current file.
        /// </summary>
        public const string AttributeProductIdName = "productId";

        /// <summary>
        /// Defines the deviceSymbol attribute's name.
        /// This attribute specifies a variant name graphic.
        /// </summary>
        public const String AttributeDeviceSymbolName = "deviceSymbol";

        /// <summary>
        /// Defines the deviceIcon attribute's name.
        /// This attribute specifies a small variant image graphic.
        /// </summary>
        public const String AttributeDeviceIconName = "deviceIcon";

        /// <summary>
        /// Defines the Name element's name.
        /// This element contains the product variant name. In tool description the product variant name is found in the Operator Control tab state field.
        /// Parameter editor is shown on the same panel if no Function separator is found. This element is located below the 'DeviceVariant' element.
        /// </summary>
        public const string ElementName = "Name";

        /// <summary>
        /// Defines the description element.
        /// This tag defines a description or comment of the respective device variant.
        /// </summary>
        public const string ElementDescription = "Description";

        /// <summary>
        /// Gets or sets the productId attribute.
        /// </summary>
        public String ProductId
        {
            get { return _productId; }
            set
            {
                if (value == null)
                {
                    throw new NullReferenceException("The ProductId can't be set to null.");
                }
                _productId = value;
            }
        }

        /// <summary>
        /// Gets or sets the deviceSymbol attribute.
        /// </summary>
        public String DeviceSymbol
        {
            get { return _deviceSymbol; }
            // Null is accepted. ToXmlNode treats null and empty alike and omits the attribute.
            set { _deviceSymbol = value; }
        }

        /// <summary>
        /// Gets or sets the deviceIcon attribute.
        /// </summary>
        public String DeviceIcon
        {
            get { return _deviceIcon; }
            set { _deviceIcon = value; }
        }

        /// <summary>
        /// Gets or sets the Name element.
        /// </summary>
        public TextRef_t Name
        {
            get { return _name; }
            set
            {
                if (value == null)
                {
                    throw new NullReferenceException("The Name can't be set to null.");
                }
                _name = value;
            }
        }

        /// <summary>
        /// Gets or sets the Description element.
        /// </summary>
        public TextRef_t Description
        {
            get { return _description; }
            set
            {
                if (value == null)
                {
                    throw new NullReferenceException("The Description can't be set to null.");
                }
                _description = value;
            }
        }

        /// <summary>
        /// Returns an XmlNode representation of the current object.
        /// </summary>
        /// <param name="xDoc">The XmlDoc that will host the node.</param>
        /// <param name="ioddVersion">The iodd version.</param>
        /// <param name="namespaceUri">The namespaceUri, by default it is "http://www.io-link.com/IODD/2010/10".</param>
        /// <returns>The newly added xml node.</returns>
        public XmlNode ToXmlNode(XmlDocument xDoc, IODDVersion ioddVersion, string namespaceUri = "http://www.io-link.com/IODD/2010/10")
        {
            XmlNode deviceVariantNode = xDoc.CreateElement(NodeName, namespaceUri);


            deviceVariantNode.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeProductIdName, this.ProductId));
            if (!string.IsNullOrEmpty(this.DeviceSymbol))
            {
                // Names not ending in ".png" (any case) get a suffix: "x" is written as
                // "x-pic.png" for the symbol and "x-icon.png" for the icon.
                deviceVariantNode.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeDeviceSymbolName, this.DeviceSymbol.EndsWith(".png", StringComparison.OrdinalIgnoreCase) ? this.DeviceSymbol : string.Format("{0}-pic.png", this.DeviceSymbol)));
            }

            if (!string.IsNullOrEmpty(this.DeviceIcon))
            {
                deviceVariantNode.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeDeviceIconName, this.DeviceIcon.EndsWith(".png", StringComparison.OrdinalIgnoreCase) ? this.DeviceIcon : string.Format("{0}-icon.png", this.DeviceIcon)));
            }

            // V11 writes Name and Description; any other version writes ProductName and
            // ProductText. The parser accepts both pairs, so output for either version reads back.
            deviceVariantNode.AppendChild(Name.ToXmlNode(xDoc, ioddVersion == IODDVersion.V11 ? ElementName : "ProductName", namespaceUri));
            deviceVariantNode.AppendChild(Description.ToXmlNode(xDoc, ioddVersion == IODDVersion.V11 ? ElementDescription : "ProductText", namespaceUri));

            return deviceVariantNode;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public DeviceVariant_t()
        {
            _productId = String.Empty;
            _deviceSymbol = String.Empty;
            _deviceIcon = String.Empty;

            _description = new TextRef_t();
            _name = new TextRef_t();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="deviceVariantNode">The device variant xml node to parse.</param>
        public DeviceVariant_t(XmlNode deviceVariantNode)
        {
            // This constructor does not chain to this(), so Name and Description stay null unless
            // a matching child is found.
            if (deviceVariantNode == null)
            {
                throw new MissingMemberException("DeviceVariant node is missing from the IODD xml file.");
            }

            XmlAttribute productIdAtt = XmlHelper.GetAttribute(deviceVariantNode, AttributeProductIdName);
            // A missing productId throws MissingFieldException, which derives from
            // MissingMemberException. Under TolerateMissingAttributes, a generated id with the
            // prefix "T_" is used instead.
            if (productIdAtt == null)
            {
                if (ParserSettings.TolerateMissingAttributes)
                {
                    _productId = Utility.CreateUniqueId("T_");
                }
                else
                {
                    throw new MissingFieldException(string.Format("The '{0}' attribute is missing from the {1} node.", AttributeProductIdName, NodeName));
                }
            }
            else
            {
                _productId = productIdAtt.Value;
            }

            XmlAttribute deviceSymbolAtt = XmlHelper.GetAttribute(deviceVariantNode, AttributeDeviceSymbolName);
            XmlAttribute deviceIconAtt = XmlHelper.GetAttribute(deviceVariantNode, AttributeDeviceIconName);

            // Missing optional graphics become empty strings, not null.
            if (deviceSymbolAtt != null)
            {
                _deviceSymbol = deviceSymbolAtt.Value;
            }
            else
            {
                _deviceSymbol = String.Empty;
            }

            if (deviceIconAtt != null)
            {
                _deviceIcon = deviceIconAtt.Value;
            }
            else
            {
                _deviceIcon = String.Empty;
            }

            // Parse the xml children.
            foreach (XmlNode node in deviceVariantNode.ChildNodes)
            {
                // If both the V11 name and the older name appear, the last matching child wins.
                if (node.LocalName.Equals(ElementName, StringComparison.OrdinalIgnoreCase) || node.LocalName.Equals("ProductName", StringComparison.OrdinalIgnoreCase))
                {
                    _name = new TextRef_t(node);
                }
                else if (node.LocalName.Equals(ElementDescription, StringComparison.OrdinalIgnoreCase) || node.LocalName.Equals("ProductText", StringComparison.OrdinalIgnoreCase))
                {
                    _description = new TextRef_t(node);
                }
            }

            // We don't need to check if it is IODD 1.0 or 1.1 since these two elements are mandatory in both releases.
            if (Name == null && !ParserSettings.TolerateMissingMembers)
            {
                throw new MissingMemberException(string.Format("The xml element '{0}' is missing from the DeviceVariant with product id {1}.", ElementName, ProductId));
            }

            if (Description == null && !ParserSettings.TolerateMissingMembers)
            {
                throw new MissingMemberException(string.Format("The xml element '{0}' is missing from the DeviceVariant with product id {1}.", ElementDescription, ProductId));
            }
        }
    }
}
