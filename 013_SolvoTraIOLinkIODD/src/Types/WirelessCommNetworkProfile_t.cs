/*
 * Represents the wireless IO-Link communication network profile. The base class reads the shared
 * profile data, and this class adds the wireless revision attribute and a
 * WirelessTransportLayers_t child that holds the physical layer and its connections. Parsing
 * follows the ParserSettings tolerance flags and substitutes default transport layers where the
 * XML is broken or missing. GetConnection searches the physical layer's connections by product
 * reference. The two serializers differ only in whether they ask the transport layers for the
 * draft attribute layout.
 */
using System;
using System.Linq;
using System.Xml;
using SolvoTra.IOLink.IODD.Helper;

namespace SolvoTra.IOLink.IODD.Types
{
    [Serializable]
    public sealed class WirelessCommNetworkProfile_t : CommNetworkProfileBase_t
    {
        private WirelessTransportLayers_t _transportLayers;
        /// <summary>
        /// Ends up as "V1.1" whenever the attribute is absent, whatever the tolerance settings,
        /// because the field initializer already holds that value.
        /// </summary>
        private string _iolinkWirelessRevision = "V1.1";

        public const string NetworkProfileType = "IOLinkWirelessCommNetworkProfileT";

        public const string AttributeWirelessRevisionName = "iolinkWirelessRevision";

        /// <summary>
        /// The setter rejects null. Both constructors assign the field directly and leave it
        /// non-null or throw.
        /// </summary>
        public WirelessTransportLayers_t TransportLayers
        {
            get
            {
                return _transportLayers;
            }
            set
            {
                if (value != null)
                {
                    _transportLayers = value;
                }
                else
                {
                    throw new ArgumentNullException("The TransportLayers can't set to null.");
                }
            }
        }

        public string IOLinkWirelessRevision
        {
            get { return _iolinkWirelessRevision; }
            set { _iolinkWirelessRevision = value; }
        }

        public WirelessCommNetworkProfile_t()
        {
            _transportLayers = new WirelessTransportLayers_t();
            _iolinkWirelessRevision = "V1.1";
        }

        public WirelessCommNetworkProfile_t(XmlNode commNetworkProfileNode)
            : base(commNetworkProfileNode)
        {
            if (XmlHelper.GetAttribute(commNetworkProfileNode, AttributeWirelessRevisionName) == null && ParserSettings.TolerateMissingAttributes)
            {
                _iolinkWirelessRevision = "V1.1";
            }
            else if (commNetworkProfileNode.Attributes[AttributeWirelessRevisionName] != null)
            {
                _iolinkWirelessRevision = commNetworkProfileNode.Attributes[AttributeWirelessRevisionName].Value;
            }

            // Each child is handled in its own try block; if TransportLayers appears more than
            // once, the last one wins.
            foreach (XmlNode subNode in commNetworkProfileNode.ChildNodes)
            {
                try
                {
                    if (subNode.LocalName.Equals("TransportLayers"))
                    {
                        _transportLayers = new WirelessTransportLayers_t(subNode);
                    }
                }
                catch
                {
                    // A broken TransportLayers element is replaced by default layers only in
                    // tolerant mode; otherwise the original exception propagates unchanged.
                    if (ParserSettings.TolerateParsingExceptions)
                    {
                        _transportLayers = new WirelessTransportLayers_t();
                    }
                    else
                    {
                        throw;
                    }
                }
            }

            // Handles the case where there is no TransportLayers child at all.
            if (TransportLayers == null)
            {
                if (ParserSettings.TolerateMissingMembers)
                {
                    _transportLayers = new WirelessTransportLayers_t();
                }
                else
                {
                    throw new MissingMemberException("The TransportLayers xml element is missing from the TransportLayers node.");
                }
            }
        }

        /// <summary>
        /// Returns the first connection whose ProductRefs contain productId, or null when none
        /// matches or there is no physical layer.
        /// </summary>
        public override Connection_t GetConnection(string productId)
        {
            Connection_t connection = null;

            if (TransportLayers != null && TransportLayers.PhysicalLayer != null)
            {
                connection = TransportLayers.PhysicalLayer.Connections.Find(x => x.ProductRefs.Contains(productId));
            }

            return connection;
        }

        public override XmlNode ToXmlNode(XmlDocument document, string namespaceUri = "http://www.io-link.com/IODD/2010/10")
        {
            XmlNode commNetwork = document.CreateElement(NodeName, namespaceUri);
            // The xsi:type attribute carries NetworkProfileType in the XML Schema instance
            // namespace.
            commNetwork.Attributes.Append(XmlHelper.CreateXmlAttribute(document, AttributeTypeName, NetworkProfileType, "xsi", "http://www.w3.org/2001/XMLSchema-instance"));
            commNetwork.Attributes.Append(XmlHelper.CreateXmlAttribute(document, AttributeWirelessRevisionName, IOLinkWirelessRevision));

            // compatibleWith="V1.0" is written only for a V1.1 profile that is flagged compatible.
            if (IoLinkRevision == IODDVersion.V11 && CompatibleWith)
            {
                commNetwork.Attributes.Append(XmlHelper.CreateXmlAttribute(document, AttributeCompatibleWith, "V1.0"));
            }

            commNetwork.AppendChild(TransportLayers.ToXmlNode(document, namespaceUri));

            // The Test element is written only for V1.1 profiles.
            if (IoLinkRevision == IODDVersion.V11)
            {
                commNetwork.AppendChild(Test.ToXmlNode(document, namespaceUri));
            }

            return commNetwork;
        }

        /// <summary>
        /// Produces the same output as ToXmlNode, except that the transport layers are written with
        /// the draft flag. The physical layer then writes WMinCycleTimeIn, WMinCycleTimeOut and
        /// defaultSlotType instead of the min cycle time and doubleSlot attributes.
        /// </summary>
        public XmlNode ToXmlNodeWirelessDraft(XmlDocument document, string namespaceUri = "http://www.io-link.com/IODD/2010/10")
        {
            XmlNode commNetwork = document.CreateElement(NodeName, namespaceUri);
            commNetwork.Attributes.Append(XmlHelper.CreateXmlAttribute(document, AttributeTypeName, NetworkProfileType, "xsi", "http://www.w3.org/2001/XMLSchema-instance"));
            commNetwork.Attributes.Append(XmlHelper.CreateXmlAttribute(document, AttributeWirelessRevisionName, IOLinkWirelessRevision));

            if (IoLinkRevision == IODDVersion.V11 && CompatibleWith)
            {
                commNetwork.Attributes.Append(XmlHelper.CreateXmlAttribute(document, AttributeCompatibleWith, "V1.0"));
            }

            commNetwork.AppendChild(TransportLayers.ToXmlNode(document, namespaceUri, true));

            if (IoLinkRevision == IODDVersion.V11)
            {
                commNetwork.AppendChild(Test.ToXmlNode(document, namespaceUri));
            }

            return commNetwork;
        }
    }
}
