using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using SolvoTra.IOLink.IODD.Helper;

namespace SolvoTra.IOLink.IODD.Types
{
    [Serializable]
    public sealed class DeviceIdentity_t
    {
        /// <summary>
        /// Holds the vendorId attribute.
        /// </summary>
        private ushort _vendorId;

        /// <summary>
        /// Holds the vendorName attribute.
        /// </summary>
        private String _vendorName;

        /// <summary>
        /// Holds the deviceId attribute.
        /// </summary>
        private uint _deviceId;

        /// <summary>
        /// Holds the 'additionalDeviceIds' attribute.
        /// </summary>
        private List<uint> _additionalDeviceIds;

        /// <summary>
        /// Holds the Vendor Text element.
        /// </summary>
        private TextRef_t _vendorText = new TextRef_t();

        /// <summary>
        /// Holds the vendor url element.
        /// </summary>
        private TextRef_t _vendorUrl;

        /// <summary>
        /// Holds the name of the file containing the vendor logo.
        /// </summary>
        private String _vendorLogo;

        /// <summary>
        /// Holds the device name element.
        /// </summary>
        private TextRef_t _deviceName;

        /// <summary>
        /// Holds the device family element.
        /// </summary>
        private TextRef_t _deviceFamily;

        /// <summary>
        /// Holds the device variable collection.
        /// </summary>
        private DeviceVariantCollection_t _deviceVariantCollection;

        /// <summary>
        /// This attribute specifies the IO-Link main VendorID.
        /// This attribute should be numeric, according to the specification of the unsignedInt type.
        /// </summary>
        public const string AttributeVendorIdName = "vendorId";

        /// <summary>
        /// This attribute specifies the name of the vendor.
        /// </summary>
        public const string AttributeVendorName = "vendorName";

        /// <summary>
        /// This attribute specifies the IO-Link main DeviceID.
        /// This attribute should be numeric, according to the specification of the unsignedInt type.
        /// </summary>
        public const string AttributeDeviceIdName = "deviceId";

        /// <summary>
        /// This attribute specifies the IO-Link additional VendorIDs.
        /// This attribute should be a list of numerics separated by space, according to the specification of the UIntListType type.
        /// </summary>
        public const string AttributeAdditionalDeviceIdsName = "additionalDeviceIds";

        /// <summary>
        /// This element specifies a text in correspondence to the element 'Vendor Text' in the Device Access Paragraph.
        /// This element is located below the 'DeviceIdentity' element.
        /// </summary>
        public const string ElementVendorTextName = "VendorText";

        /// <summary>
        /// This element specifies an URL in correspondence to the element 'Vendor URL' in the Device Access Paragraph.
        /// This element is located below the 'DeviceIdentity' element.
        /// </summary>
        public const string ElementVendorUrlName = "VendorUrl";

        /// <summary>
        /// This element specifies an image file that contains the logo of the device’s vendor.
        /// This element is located below the 'DeviceIdentity' element.
        /// </summary>
        public const string ElementVendorLogoName = "VendorLogo";

        /// <summary>
        /// This element specifies the 'DeviceName'.
        /// This element is located below the 'DeviceIdentity' element.
        /// </summary>
        public const string ElementDeviceName = "DeviceName";

        /// <summary>
        /// This element specifies the 'ProductName'. This element must be present in a document compliant with the V1.0 (w6) release.
        /// This element is located below the 'DeviceIdentity' element.
        /// </summary>
        public const string ElementProductName = "ProductName";

        /// <summary>
        /// This element specifies a meaningful name of the device’s product family.
        /// This element is located below the 'DeviceIdentity' element.
        /// </summary>
        public const string ElementDeviceFamilyName = "DeviceFamily";

        /// <summary>
        /// This element specifies the list of device variants.
        /// This element is located below the 'DeviceIdentity' element.
        /// </summary>
        public const string ElementDeviceVariantCollectionName = "DeviceVariantCollection";

        /// <summary>
        /// Gets or sets the vendorId attribute.
        /// </summary>
        public ushort VendorId
        {
            get { return _vendorId; }
            set { _vendorId = value; }
        }

        /// <summary>
        /// Gets or sets the vendorName attribute.
        /// </summary>
        public String VendorName
        {
            get { return _vendorName; }
            set
            {
                if (value == null)
                {
                    throw new NullReferenceException("The Vendor Name can't be set to null.");
                }

                _vendorName = value;
            }
        }

        /// <summary>
        /// Gets or sets the 'deviceId' attribute.
        /// </summary>
        public uint DeviceId
        {
            get { return _deviceId; }
            set { _deviceId = value; }
        }

        /// <summary>
        /// Gets or sets the 'additionalDeviceIds' atribute.
        /// </summary>
        public List<uint> AdditionalDeviceIds
        {
            get { return _additionalDeviceIds; }
            set
            {
                if (value == null)
                {
                    throw new NullReferenceException("The AdditionalDeviceIds can't be set to null.");
                }

                _additionalDeviceIds = value;
            }
        }

        /// <summary>
        /// Gets or sets the 'VendorText' element.
        /// </summary>
        public TextRef_t VendorText
        {
            get { return _vendorText; }
            set
            {
                if (value == null)
                {
                    throw new NullReferenceException("The VendorText can't be set to null.");
                }

                _vendorText = value;
            }
        }

        /// <summary>
        /// Gets or sets the 'vendorUrl' element.
        /// </summary>
        public TextRef_t VendorUrl
        {
            get { return _vendorUrl; }
            set
            {
                if (value == null)
                {
                    throw new NullReferenceException("The VendorUrl can't be set to null.");
                }

                _vendorUrl = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the file containing the vendor logo.
        /// </summary>
        public String VendorLogo
        {
            get { return _vendorLogo; }
            set
            {
                if (value == null)
                {
                    throw new NullReferenceException("The VendorLogo can't be set to null.");
                }

                _vendorLogo = value;
            }
        }

        /// <summary>
        /// Gets or sets the 'deviceName' element. In IODD version 1.0 is is mandatory.
        /// </summary>
        public TextRef_t DeviceName
        {
            get { return _deviceName; }
            set
            {
                _deviceName = value;
            }
        }

        /// <summary>
        /// Gets or sets the 'deviceFamily' element.
        /// </summary>
        public TextRef_t DeviceFamily
        {
            get { return _deviceFamily; }
            set
            {
                if (value == null)
                {
                    throw new NullReferenceException("The DeviceFamily can't be set to null.");
                }
                _deviceFamily = value;
            }
        }

        /// <summary>
        /// Gets or sets the variant collection.
        /// </summary>
        public DeviceVariantCollection_t DeviceVariantCollection
        {
            get { return _deviceVariantCollection; }
            set
            {
                if (value == null)
                {
                    throw new NullReferenceException("The DeviceVariantCollection can't be set to null.");
                }
                _deviceVariantCollection = value;
            }
        }

        public String NodeName = "DeviceIdentity";

        /// <summary>
        /// Returns an XmlNode representation of the current object.
        /// </summary>
        /// <param name="xDoc">The XmlDoc that will own the node.</param>
        /// <param name="ioddVersion">The iodd version.</param>
        /// <param name="namespaceUri">The namespaceUri, by default it is "http://www.io-link.com/IODD/2010/10".</param>
        /// <returns></returns>
        public XmlNode ToXmlNode(XmlDocument xDoc, IODDVersion ioddVersion, string namespaceUri = "http://www.io-link.com/IODD/2010/10")
        {
            XmlNode deviceIdentityNode = xDoc.CreateElement(NodeName, namespaceUri);

            deviceIdentityNode.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeVendorIdName, this.VendorId.ToString()));
            deviceIdentityNode.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeVendorName, this.VendorName));
            deviceIdentityNode.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeDeviceIdName, this.DeviceId.ToString()));

            if (this.AdditionalDeviceIds.Count > 0)
            {
                deviceIdentityNode.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeAdditionalDeviceIdsName, string.Join(" ", this.AdditionalDeviceIds)));
            }

            deviceIdentityNode.AppendChild(this.VendorText.ToXmlNode(xDoc, ElementVendorTextName, namespaceUri));
            deviceIdentityNode.AppendChild(this.VendorUrl.ToXmlNode(xDoc, ElementVendorUrlName, namespaceUri));

            if (!string.IsNullOrEmpty(this.VendorLogo))
            {
                XmlNode vendorLogoNode = xDoc.CreateElement(ElementVendorLogoName, namespaceUri);
                vendorLogoNode.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, "name", this.VendorLogo.EndsWith(".png", StringComparison.OrdinalIgnoreCase) ? this.VendorLogo : string.Format("{0}-logo.png", this.VendorLogo)));
                deviceIdentityNode.AppendChild(vendorLogoNode);
            }

            if (this.DeviceName != null)
            {
                deviceIdentityNode.AppendChild(this.DeviceName.ToXmlNode(xDoc, ElementDeviceName, namespaceUri));
            }

            deviceIdentityNode.AppendChild(this.DeviceFamily.ToXmlNode(xDoc, ElementDeviceFamilyName, namespaceUri));
            deviceIdentityNode.AppendChild(this.DeviceVariantCollection.ToXmlNode(xDoc, ElementDeviceVariantCollectionName, ioddVersion, namespaceUri));

            return deviceIdentityNode;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public DeviceIdentity_t()
        {
            _vendorId = 0;
            _vendorName = String.Empty;
            _deviceId = 1;
            _additionalDeviceIds = new List<uint>();
            _vendorLogo = String.Empty;

            _vendorText = new TextRef_t();
            _vendorUrl = new TextRef_t();
            _deviceFamily = new TextRef_t();
            _deviceName = new TextRef_t();

            _deviceVariantCollection = new DeviceVariantCollection_t();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="deviceIdentityNode">The device identity node to parse.</param>
        public DeviceIdentity_t(XmlNode deviceIdentityNode)
            : this()
        {
            _additionalDeviceIds = new List<uint>();

            if (deviceIdentityNode == null)
            {
                throw new MissingMemberException("DeviceIdentity node is missing from the IODD xml file.");
            }

            XmlAttribute vendorIdAtt = XmlHelper.GetAttribute(deviceIdentityNode, AttributeVendorIdName);
            XmlAttribute deviceIdAtt = XmlHelper.GetAttribute(deviceIdentityNode, AttributeDeviceIdName);
            XmlAttribute vendorNameAtt = XmlHelper.GetAttribute(deviceIdentityNode, AttributeVendorName);

            if (vendorIdAtt != null)
            {
                _vendorId = Convert.ToUInt16(vendorIdAtt.Value);
            }
            else
            {
                if (ParserSettings.TolerateMissingAttributes)
                {
                    _vendorId = 0;
                }
                else
                {
                    throw new MissingMemberException("The 'vendorId' attribute is missing from the 'DeviceIdentify' node.");
                }
            }

            if (deviceIdAtt != null)
            {
                _deviceId = Convert.ToUInt32(deviceIdAtt.Value);
            }
            else
            {
                if (ParserSettings.TolerateMissingAttributes)
                {
                    _deviceId = 0;
                }
                else
                {
                    throw new MissingMemberException("The 'deviceId' attribute is missing from the 'DeviceIdentify' node.");
                }

            }

            if (vendorNameAtt != null)
            {
                _vendorName = vendorNameAtt.Value;
            }
            else
            {
                if (ParserSettings.TolerateMissingAttributes)
                {
                    _vendorName = string.Empty;
                }
                else
                {
                    throw new MissingMemberException("The 'vendorName' attribute is missing from the 'DeviceIdentify' node.");
                }
            }

            //Not validating if additional device ids are unique!
            XmlAttribute additionalDeviceIdsAtt = XmlHelper.GetAttribute(deviceIdentityNode, AttributeAdditionalDeviceIdsName);
            if (additionalDeviceIdsAtt != null)
            {
                string[] additionalDeviceIds = additionalDeviceIdsAtt.Value.Split();
                try
                {
                    for (int i = 0; i < additionalDeviceIds.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(additionalDeviceIds[i]))
                        {
                            AdditionalDeviceIds.Add(Convert.ToUInt32(additionalDeviceIds[i]));
                        }
                    }
                }
                catch
                {
                    if (!ParserSettings.TolerateParsingExceptions)
                    {
                        throw new FormatException(string.Format("Invalid additionalDeviceIds entry can't parse the DeviceIdentity node."));
                    }
                }
            }

            // Parse the xml children.
            foreach (XmlNode node in deviceIdentityNode.ChildNodes)
            {
                if (node.LocalName.Equals(ElementVendorTextName, StringComparison.OrdinalIgnoreCase))
                {
                    _vendorText = new TextRef_t(node);
                }
                else if (node.LocalName.Equals(ElementVendorUrlName, StringComparison.OrdinalIgnoreCase))
                {
                    _vendorUrl = new TextRef_t(node);
                }
                else if (node.LocalName.Equals(ElementVendorLogoName, StringComparison.OrdinalIgnoreCase))
                {
                    XmlAttribute vendorLogoAtt = XmlHelper.GetAttribute(node, "name");
                    if (vendorLogoAtt != null)
                    {
                        _vendorLogo = vendorLogoAtt.Value;
                    }
                    else
                    {
                        _vendorLogo = String.Empty;
                    }
                }
                else if (node.LocalName.Equals(ElementDeviceName, StringComparison.OrdinalIgnoreCase))
                {
                    _deviceName = new TextRef_t(node);
                }
                else if (node.LocalName.Equals(ElementProductName, StringComparison.OrdinalIgnoreCase))
                {
                    // Special case here to handle the ProductName element, which replaced DeviceName in IODD 1.1.
                    _deviceName = new TextRef_t(node);
                }
                else if (node.LocalName.Equals(ElementDeviceFamilyName, StringComparison.OrdinalIgnoreCase))
                {
                    _deviceFamily = new TextRef_t(node);
                }
                else if (node.LocalName.Equals(ElementDeviceVariantCollectionName, StringComparison.OrdinalIgnoreCase))
                {
                    _deviceVariantCollection = new DeviceVariantCollection_t(node);
                }
            }

            if (!ParserSettings.TolerateParsingExceptions)
            {
                if (DeviceVariantCollection == null || DeviceVariantCollection.GetDeviceVariantCount() == 0)
                {
                    throw new MissingMemberException("Error there is no DeviceVariant element defined in the IODD.");
                }
            }

        }
    }
}
