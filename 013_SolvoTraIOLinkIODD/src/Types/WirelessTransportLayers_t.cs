/*
 * Groups the wireless physical layer and an optional bridge layer under the IODD TransportLayers
 * element. The XML constructor parses both children and, when ParserSettings tolerates parsing
 * errors, substitutes defaults for broken ones. ToXmlNode writes them back and passes the draft
 * flag through to the physical layer, which then uses the draft attribute layout.
 */
using System;
using System.Linq;
using System.Xml;
using SolvoTra.IOLink.IODD.Helper;

namespace SolvoTra.IOLink.IODD.Types
{
    [Serializable]
    public sealed class WirelessTransportLayers_t
    {
        private WirelessPhysicalLayer_t _physicalLayer;
        /// <summary>
        /// Stays null when there is no BridgeLayer child, and ToXmlNode then omits it.
        /// </summary>
        private BridgeLayer_t _bridgeLayer;

        public const string NodeName = "TransportLayers";

        public WirelessPhysicalLayer_t PhysicalLayer
        {
            get
            {
                return _physicalLayer;
            }
            set
            {
                if (value != null)
                {
                    _physicalLayer = value;
                }
                else
                {
                    throw new ArgumentNullException("The PhysicalLayer can't set to null.");
                }
            }
        }

        public BridgeLayer_t BridgeLayer
        {
            get
            {
                return _bridgeLayer;
            }
            set
            {
                _bridgeLayer = value;
            }
        }

        /// <summary>
        /// Starts with a default physical layer and no bridge layer.
        /// </summary>
        public WirelessTransportLayers_t()
        {
            _physicalLayer = new WirelessPhysicalLayer_t();
        }

        public WirelessTransportLayers_t(XmlNode transportLayersNode)
        {
            // A null node always throws here, regardless of the tolerance flags.
            if (transportLayersNode == null)
            {
                throw new MissingMemberException("TransportLayers node is missing from the IODD xml file.");
            }

            // Children other than PhysicalLayer and BridgeLayer are ignored. Repeated children
            // overwrite earlier ones, so the last one wins.
            foreach (XmlNode subNode in transportLayersNode.ChildNodes)
            {
                if (subNode.LocalName.Equals(WirelessPhysicalLayer_t.NodeName))
                {
                    try
                    {
                        _physicalLayer = new WirelessPhysicalLayer_t(subNode);
                    }
                    catch
                    {
                        // In tolerant mode a broken physical layer is replaced by one with the
                        // parameterless defaults, such as a transmit power of 10.
                        if (ParserSettings.TolerateParsingExceptions)
                        {
                            _physicalLayer = new WirelessPhysicalLayer_t();
                        }
                        else
                        {
                            throw;
                        }
                    }
                }
                else if (subNode.LocalName.Equals("BridgeLayer"))
                {
                    try
                    {
                        _bridgeLayer = new BridgeLayer_t(subNode);
                    }
                    catch
                    {
                        if (ParserSettings.TolerateParsingExceptions)
                        {
                            _bridgeLayer = new BridgeLayer_t();
                        }
                        else
                        {
                            throw;
                        }
                    }
                }
            }

            // Handles a TransportLayers element with no PhysicalLayer child.
            if (PhysicalLayer == null)
            {
                if (ParserSettings.TolerateMissingMembers)
                {
                    _physicalLayer = new WirelessPhysicalLayer_t();
                }
                else
                {
                    throw new MissingMemberException("The PhysicalLayer xml element is missing from the TransportLayers node.");
                }
            }
        }

        public XmlNode ToXmlNode(XmlDocument xDoc, string namespaceUri = "http://www.io-link.com/IODD/2010/10", bool isV113WirelessDraft = false)
        {
            XmlNode transportLayersNode = xDoc.CreateElement(NodeName, namespaceUri);
            // The physical layer is always written with IODDVersion.V11 and the caller's draft
            // flag.
            transportLayersNode.AppendChild(PhysicalLayer.ToXmlNode(xDoc, IODDVersion.V11, namespaceUri, isV113WirelessDraft));

            if (BridgeLayer != null)
            {
                transportLayersNode.AppendChild(BridgeLayer.ToXmlNode(xDoc, namespaceUri));
            }

            return transportLayersNode;
        }
    }
}
