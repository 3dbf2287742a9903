using System;
using System.Collections.Generic;
using System.Xml;
using SolvoTra.IOLink.IODD.Helper;

namespace SolvoTra.IOLink.IODD.Types
{
    /// <summary>
    /// The physical layer of a device (PhysicalLayer element): bit rate, minimum cycle time, SIO and
    /// M-sequence capability, and the connections of the device variants.
    /// </summary>
    [Serializable]
    public class PhysicalLayer_t
    {
        public const string ElementName = "PhysicalLayer";
        public const string AttributeBitrate = "bitrate";
        public const string AttributeMinCycleTime = "minCycleTime";
        public const string AttributeSioSupported = "sioSupported";
        public const string AttributeMSequenceCapability = "mSequenceCapability";

        /// <summary>
        /// Gets or sets the minimum cycle time in microseconds.
        /// </summary>
        public uint MinCycleTime { get; set; }

        public Bitrate Bitrate { get; set; }

        public bool SioSupported { get; set; }

        /// <summary>
        /// Gets or sets the M-sequence capability octet (bit 0: ISDU, bits 1-3: OPERATE, bits 4-5: PREOPERATE M-sequence types).
        /// </summary>
        public byte MSequenceCapability { get; set; }

        /// <summary>
        /// Gets whether the device supports ISDU (bit 0 of the M-sequence capability).
        /// </summary>
        public bool IsduSupported
        {
            get { return (MSequenceCapability & 0x01) != 0; }
        }

        public List<Connection_t> Connections { get; set; }

        /// <summary>
        /// Creates the PhysicalLayer element.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, IODDVersion version, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            XmlNode node = xDoc.CreateElement(ElementName, namespaceUri);
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeBitrate, Bitrate.ToString()));
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeMinCycleTime, MinCycleTime.ToString()));
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeSioSupported, SioSupported ? "true" : "false"));
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeMSequenceCapability, MSequenceCapability.ToString()));

            foreach (Connection_t connection in Connections)
            {
                node.AppendChild(connection.ToXmlNode(xDoc, namespaceUri));
            }

            return node;
        }

        public PhysicalLayer_t()
        {
            Bitrate = Bitrate.COM2;
            Connections = new List<Connection_t>();
        }

        /// <summary>
        /// Parses a PhysicalLayer element. Attributes a wireless physical layer does not have keep their defaults.
        /// </summary>
        public PhysicalLayer_t(XmlNode physicalLayerNode, IODDVersion version)
            : this()
        {
            if (physicalLayerNode == null)
            {
                throw new MissingMemberException("PhysicalLayer node is missing from the IODD xml file.");
            }

            XmlAttribute bitrate = XmlHelper.GetAttribute(physicalLayerNode, AttributeBitrate);
            Bitrate parsedBitrate;
            if (bitrate != null && Enum.TryParse(bitrate.Value, true, out parsedBitrate))
            {
                Bitrate = parsedBitrate;
            }

            XmlAttribute minCycleTime = XmlHelper.GetAttribute(physicalLayerNode, AttributeMinCycleTime);
            if (minCycleTime != null)
            {
                MinCycleTime = Convert.ToUInt32(minCycleTime.Value);
            }

            SioSupported = XmlHelper.XmlAttributeToBoolean(XmlHelper.GetAttribute(physicalLayerNode, AttributeSioSupported));

            XmlAttribute mSequenceCapability = XmlHelper.GetAttribute(physicalLayerNode, AttributeMSequenceCapability);
            if (mSequenceCapability != null)
            {
                MSequenceCapability = Convert.ToByte(mSequenceCapability.Value);
            }

            foreach (XmlNode node in physicalLayerNode.ChildNodes)
            {
                if (node.LocalName.Equals(Connection_t.NodeName))
                {
                    try
                    {
                        Connections.Add(new Connection_t(node));
                    }
                    catch
                    {
                        if (!ParserSettings.TolerateParsingExceptions)
                        {
                            throw;
                        }
                    }
                }
            }
        }
    }
}
