using System;
using System.Collections.Generic;
using System.Xml;
using SolvoTra.IOLink.IODD.Helper;

namespace SolvoTra.IOLink.IODD.Types
{
    /// <summary>
    /// The tool that merged the IODDs of a wireless bridge (MergerTool element of the BridgeLayer).
    /// Its attributes are kept as they are written.
    /// </summary>
    [Serializable]
    public sealed class MergerTool_t
    {
        public const string NodeName = "MergerTool";

        /// <summary>
        /// Gets the attributes of the element by name.
        /// </summary>
        public Dictionary<string, string> Attributes { get; private set; }

        /// <summary>
        /// Creates the MergerTool element.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            XmlNode node = xDoc.CreateElement(NodeName, namespaceUri);

            foreach (KeyValuePair<string, string> attribute in Attributes)
            {
                node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, attribute.Key, attribute.Value));
            }

            return node;
        }

        public MergerTool_t()
        {
            Attributes = new Dictionary<string, string>();
        }

        /// <summary>
        /// Parses the MergerTool element.
        /// </summary>
        public MergerTool_t(XmlNode mergerToolNode)
            : this()
        {
            if (mergerToolNode == null)
            {
                throw new ArgumentNullException("mergerToolNode");
            }

            foreach (XmlAttribute attribute in mergerToolNode.Attributes)
            {
                Attributes[attribute.LocalName] = attribute.Value;
            }
        }
    }
}
