/*
 * Holds the wireless physical layer settings on top of PhysicalLayer_t and maps them to and from
 * the IODD PhysicalLayer element. The XML constructor accepts two attribute layouts: the regular
 * one with a boolean doubleSlot, and a draft one, recognized by a defaultSlotType attribute, that
 * also carries separate inbound and outbound minimum cycle times. Parsing sets IsWirelessDraft
 * when it detects the draft layout, and the versioned ToXmlNode writes either layout depending on
 * its draft flag. Missing or malformed attributes throw or are tolerated according to
 * ParserSettings.
 */
using System;
using System.Linq;
using System.Xml;
using SolvoTra.IOLink.IODD.Helper;

namespace SolvoTra.IOLink.IODD.Types
{
    [Serializable]
    public sealed class WirelessPhysicalLayer_t : PhysicalLayer_t
    {
        private bool _isABridge;
        private bool _doubleSlot;
        private int _maxTxPower;
        private bool _isLowPowerDevice;
        private bool _hasInternalAntenna;
        /// <summary>
        /// Read and written only in the draft layout.
        /// </summary>
        private uint _wMinCycleTimeOut;
        private uint _wMinCycleTimeIn;
        /// <summary>
        /// Set only by the XML constructor when defaultSlotType is present. Serialization does not
        /// read it; callers pass the draft flag explicitly.
        /// </summary>
        private bool _isWirelessDraft;

        public const string NodeName = "PhysicalLayer";
        public const string AttributeIsABridge = "isABridge";
        public const string AttributeDoubleSlot = "doubleSlot";
        public const string AttributeDefaultSlotType = "defaultSlotType";
        public const string AttributeMaximumTxPower = "maxTxPower";
        public const string AttributeIsLowPowerDevice = "isLowPowerDevice";
        public const string AttributeHasInternalAntenna = "hasInternalAntenna";
        public const string AttributeWirelessMinCycleTimeIn = "WMinCycleTimeIn";
        public const string AttributeWirelessMinCycleTimeOut = "WMinCycleTimeOut";

        public bool IsBridge
        {
            get
            {
                return _isABridge;
            }
            set
            {
                _isABridge = value;
            }
        }

        public bool DoubleSlot
        {
            get
            {
                return _doubleSlot;
            }
            set
            {
                _doubleSlot = value;
            }
        }

        public int MaximumTxPower
        {
            get
            {
                return _maxTxPower;
            }
            set
            {
                _maxTxPower = value;
            }
        }

        public bool IsLowPowerDevice
        {
            get
            {
                return _isLowPowerDevice;
            }
            set
            {
                _isLowPowerDevice = value;
            }
        }

        public bool HasInternalAntenna
        {
            get
            {
                return _hasInternalAntenna;
            }
            set
            {
                _hasInternalAntenna = value;
            }
        }

        public uint WMinCycleTimeOut
        {
            get
            {
                return _wMinCycleTimeOut;
            }
            set
            {
                _wMinCycleTimeOut = value;
            }
        }

        public uint WMinCycleTimeIn
        {
            get
            {
                return _wMinCycleTimeIn;
            }
            set
            {
                _wMinCycleTimeIn = value;
            }
        }

        public bool IsWirelessDraft
        {
            get
            {
                return _isWirelessDraft;
            }
            set
            {
                if (value != _isWirelessDraft)
                {
                    _isWirelessDraft = value;
                }
            }
        }

        /// <summary>
        /// Defaults for a new layer are cycle times of 5000 and a maximum transmit power of 10. The
        /// XML constructor does not start from these values, so any field it leaves unparsed is 0
        /// or false.
        /// </summary>
        public WirelessPhysicalLayer_t()
        {
            MinCycleTime = 5000;
            _wMinCycleTimeOut = 5000;
            _wMinCycleTimeIn = 5000;
            _doubleSlot = false;
            _isABridge = false;
            _maxTxPower = 10;
            _isLowPowerDevice = false;
            _hasInternalAntenna = false;
        }

        /// <summary>
        /// The base constructor parses the common physical layer data as V1.1 before the wireless
        /// attributes are read here.
        /// </summary>
        public WirelessPhysicalLayer_t(XmlNode physicalLayerNode)
            : base(physicalLayerNode, IODDVersion.V11)
        {
            // A null node is rejected unless missing members are tolerated.
            if (physicalLayerNode == null && !ParserSettings.TolerateMissingMembers)
            {
                throw new MissingMemberException("PhysicalLayer node is missing from the IODD xml file.");
            }

            XmlAttribute maximumTxPowerAttribute = XmlHelper.GetAttribute(physicalLayerNode, AttributeMaximumTxPower);
            XmlAttribute doubleSlot = XmlHelper.GetAttribute(physicalLayerNode, AttributeDoubleSlot);
            XmlAttribute isBridgeAttribute = XmlHelper.GetAttribute(physicalLayerNode, AttributeIsABridge);
            XmlAttribute isLowPowerAttribute = XmlHelper.GetAttribute(physicalLayerNode, AttributeIsLowPowerDevice);
            XmlAttribute hasInternalAntennaAttribute = XmlHelper.GetAttribute(physicalLayerNode, AttributeHasInternalAntenna);

            int maximumTxPowerValue = 10;
            // When the attribute is missing or not an integer and parsing errors are tolerated,
            // _maxTxPower stays 0, not the local default of 10, because TryParse overwrites the
            // local on failure and the field is never assigned.
            if (maximumTxPowerAttribute != null && int.TryParse(maximumTxPowerAttribute.Value, out maximumTxPowerValue))
            {
                this._maxTxPower = maximumTxPowerValue;
            }
            else if (!ParserSettings.TolerateParsingExceptions)
            {
                throw new Exception("Can not process the attribute: 'maxTxPower' value, it must be present and the value must be between -20 and 10.");
            }

            // Only the text "true" in any letter case sets the flag; a missing attribute or any
            // other value gives false. The low-power and antenna flags below follow the same rule.
            if (isBridgeAttribute != null && isBridgeAttribute.Value.Equals("true", StringComparison.OrdinalIgnoreCase))
            {
                this._isABridge = true;
            }
            else
            {
                this._isABridge = false;
            }

            if (doubleSlot != null)
            {
                if (doubleSlot.Value.Equals("true", StringComparison.OrdinalIgnoreCase))
                {
                    this._doubleSlot = true;
                }
                else
                {
                    this._doubleSlot = false;
                }
            }
            else
            {
                // try to parse second ioddversion of wireless profile (old dreaft ioddversion 264, 1.1)
                doubleSlot = XmlHelper.GetAttribute(physicalLayerNode, AttributeDefaultSlotType);

                // Draft layout: defaultSlotType replaces doubleSlot. Reusing the doubleSlot
                // variable lets the final check see whether either attribute was found. "DSlot" in
                // any letter case gives a double slot, and any other value, such as "SSLOT", gives
                // a single slot.
                this._doubleSlot = false;
                if (doubleSlot != null)
                {
                    this.IsWirelessDraft = true;
                    if (doubleSlot.Value.Equals("DSlot", StringComparison.OrdinalIgnoreCase))
                    {
                        this._doubleSlot = true;
                    }
                }
            }

            // The separate cycle times exist only in the draft layout; in the regular layout both
            // stay 0 after this constructor.
            if (this.IsWirelessDraft)
            {
                XmlAttribute wminCycleTimeInAtt = XmlHelper.GetAttribute(physicalLayerNode, AttributeWirelessMinCycleTimeIn);
                XmlAttribute wminCycleTimeOutAtt = XmlHelper.GetAttribute(physicalLayerNode, AttributeWirelessMinCycleTimeOut);

                // In tolerant mode a missing attribute leaves the value at 0.
                if (wminCycleTimeInAtt == null)
                {
                    if (!ParserSettings.TolerateMissingAttributes)
                    {
                        throw new MissingFieldException(string.Format("The '{0}' attribute is missing from the {1} node.", AttributeWirelessMinCycleTimeIn, NodeName));
                    }
                }
                else
                {
                    try
                    {
                        // Convert.ToUInt32 throws for text that is not a number and for values
                        // outside 0 to 4294967295, such as "-1"; tolerant mode then stores 0.
                        this.WMinCycleTimeIn = Convert.ToUInt32(wminCycleTimeInAtt.Value);
                    }
                    catch
                    {
                        if (ParserSettings.TolerateParsingExceptions)
                        {
                            this.WMinCycleTimeIn = 0;
                        }
                        else
                        {
                            throw;
                        }
                    }
                }

                if (wminCycleTimeOutAtt == null)
                {
                    if (!ParserSettings.TolerateMissingAttributes)
                    {
                        throw new MissingFieldException(string.Format("The '{0}' attribute is missing from the {1} node.", AttributeWirelessMinCycleTimeOut, NodeName));
                    }
                }
                else
                {
                    try
                    {
                        this.WMinCycleTimeOut = Convert.ToUInt32(wminCycleTimeOutAtt.Value);
                    }
                    catch
                    {
                        if (ParserSettings.TolerateParsingExceptions)
                        {
                            this.WMinCycleTimeOut = 0;
                        }
                        else
                        {
                            throw;
                        }
                    }
                }
            }

            if (isLowPowerAttribute != null && isLowPowerAttribute.Value.Equals("true", StringComparison.OrdinalIgnoreCase))
            {
                this._isLowPowerDevice = true;
            }
            else
            {
                this._isLowPowerDevice = false;
            }

            if (hasInternalAntennaAttribute != null && hasInternalAntennaAttribute.Value.Equals("true", StringComparison.OrdinalIgnoreCase))
            {
                this._hasInternalAntenna = true;
            }
            else
            {
                this._hasInternalAntenna = false;
            }

            // Runs last, so a missing slot attribute is reported only after every other attribute
            // has been parsed. doubleSlot is null here only when neither doubleSlot nor
            // defaultSlotType exists.
            if (!ParserSettings.TolerateMissingAttributes)
            {
                if (doubleSlot == null)
                {
                    throw new Exception("The mandatory attribute: 'doubleSlot' is missing.");
                }
            }
        }

        /// <summary>
        /// Short form: writes only the min cycle time, isABridge and doubleSlot, followed by the
        /// connections. The booleans are lowercased from bool.ToString, giving "true" or "false".
        /// Transmit power, the low-power and antenna flags and the draft cycle times are not
        /// written.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, string namespaceUri = "http://www.io-link.com/IODD/2010/10")
        {
            XmlNode physicalLayerNode = xDoc.CreateElement(NodeName, namespaceUri);
            physicalLayerNode.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeMinCycleTime, this.MinCycleTime.ToString()));
            physicalLayerNode.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeIsABridge, this.IsBridge.ToString().ToLower()));
            physicalLayerNode.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeDoubleSlot, this.DoubleSlot.ToString().ToLower()));

            foreach (Connection_t connection in Connections)
            {
                physicalLayerNode.AppendChild(connection.ToXmlNode(xDoc, namespaceUri));
            }

            return physicalLayerNode;
        }

        /// <summary>
        /// Writes the full wireless attribute set in the layout chosen by isV113WirelessDraft,
        /// followed by the connections. A double-slot layer gives defaultSlotType="DSLOT" in the
        /// draft layout and doubleSlot="true" otherwise; the parser reads "DSLOT" back as true
        /// because it compares case-insensitively.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, IODDVersion ioddVersion, string namespaceUri = "http://www.io-link.com/IODD/2010/10", bool isV113WirelessDraft = false)
        {
            XmlNode physicalLayerNode = xDoc.CreateElement(NodeName, namespaceUri);

            if (isV113WirelessDraft)
            {
                physicalLayerNode.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeWirelessMinCycleTimeIn, this.WMinCycleTimeIn.ToString()));
                physicalLayerNode.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeWirelessMinCycleTimeOut, this.WMinCycleTimeOut.ToString()));
            }
            else
            {
                physicalLayerNode.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeMinCycleTime, this.MinCycleTime.ToString()));
            }

            physicalLayerNode.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeMaximumTxPower, this.MaximumTxPower.ToString()));

            if (isV113WirelessDraft)
            {
                physicalLayerNode.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeDefaultSlotType, this.DoubleSlot ? "DSLOT" : "SSLOT"));
            }
            else
            {
                physicalLayerNode.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeDoubleSlot, this.DoubleSlot ? "true" : "false"));
            }

            // The optional flags are written only when true, so each ternary yields "true". The
            // parser treats a missing flag as false, so the value survives a round trip.
            if (IsBridge)
            {
                physicalLayerNode.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeIsABridge, this.IsBridge ? "true" : "false"));
            }

            if (IsLowPowerDevice)
            {
                physicalLayerNode.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeIsLowPowerDevice, this.IsLowPowerDevice ? "true" : "false"));
            }

            if (HasInternalAntenna)
            {
                physicalLayerNode.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeHasInternalAntenna, this.HasInternalAntenna ? "true" : "false"));
            }

            foreach (Connection_t connection in Connections)
            {
                physicalLayerNode.AppendChild(connection.ToXmlNode(xDoc, namespaceUri));
            }

            return physicalLayerNode;
        }
    }
}
