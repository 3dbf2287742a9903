/*
 * Holds the file names of the device and bridge IODDs plus an optional merger tool, read from a
 * BridgeLayer element and written back to one. Every part is optional. Children are matched by
 * local name and unmatched children are ignored. ToXmlNode writes only the parts that are not
 * null, so a part missing on input is also missing on output.
 */
using System;
using System.Xml;
using SolvoTra.IOLink.IODD.Helper;

namespace SolvoTra.IOLink.IODD.Types
{
    [Serializable]
    public sealed class BridgeLayer_t
    {
        #region public constants
        public const string NodeName = "BridgeLayer";
        public const string DeviceIODDNodeName = "DeviceIODD";
        public const string BridgeIODDNodeName = "BridgeIODD";
        public const string AttributeFileName = "fileName";
        #endregion

        #region public properties
        public string DeviceFileName { get; set; }

        public string BridgeFileName { get; set; }

        public MergerTool_t MergerTool { get; set; }

         #endregion
        #region public Methods

        /// <summary>
        /// Children are written in the order DeviceIODD, BridgeIODD, MergerTool, whatever order
        /// they had on input.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, string namespaceUri = "http://www.io-link.com/IODD/2010/10")
        {
            var bridgeLayer = xDoc.CreateElement(NodeName, namespaceUri);

            if (DeviceFileName != null)
            {
                XmlElement dev = xDoc.CreateElement(DeviceIODDNodeName, namespaceUri);
                dev.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeFileName, DeviceFileName));
                bridgeLayer.AppendChild(dev);
            }
            if (BridgeFileName != null)
            {
                XmlElement br = xDoc.CreateElement(BridgeIODDNodeName, namespaceUri);
                br.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeFileName, BridgeFileName));
                bridgeLayer.AppendChild(br);
            }
            if (MergerTool != null)
            {
                bridgeLayer.AppendChild(MergerTool.ToXmlNode(xDoc,namespaceUri));
            }




            return bridgeLayer;
        }
        #endregion

        #region c'tors
        public BridgeLayer_t()
        { }
        public BridgeLayer_t(XmlNode bridgeLayerNode)
        {
            if (bridgeLayerNode == null)
            {
                throw new ArgumentNullException("bridgeLayerNode");
            }

            // If a child element appears more than once, the last one wins.
            foreach (XmlNode child in bridgeLayerNode.ChildNodes)
            {
                if (child.LocalName.Equals("MergerTool"))
                {
                    MergerTool = new MergerTool_t(child);
                }
                else if (child.LocalName.Equals(DeviceIODDNodeName))
                {
                    XmlAttribute attr = XmlHelper.GetAttribute(child, AttributeFileName);
                    // A DeviceIODD element without fileName leaves DeviceFileName null, so
                    // ToXmlNode later leaves that element out.
                    if (attr != null)
                    {
                        DeviceFileName = attr.Value;
                    }

                }
                else if (child.LocalName.Equals(BridgeIODDNodeName))
                {
                    XmlAttribute attr = XmlHelper.GetAttribute(child, AttributeFileName);
                    if (attr != null)
                    {
                        BridgeFileName = attr.Value;
                    }

                }
    
            }
        }
        #endregion
    }
}
