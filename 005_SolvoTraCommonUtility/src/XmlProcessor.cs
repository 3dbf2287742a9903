/*
 * Extension methods that find the first attribute, or the first direct child node, of an XML node
 * by local name, so any namespace prefix is ignored. A null name throws ArgumentNullException,
 * while a null node or no match gives null.
 */
using System;
using System.Xml;

namespace SolvoTra.Common.Utility
{
    internal static class XmlProcessor
    {
        public static XmlAttribute GetAttributeByLocalName(this XmlNode node, string attributeLocalName)
        {
            if (attributeLocalName == null)
            {
                throw new ArgumentNullException(nameof(attributeLocalName));
            }
            if (node == null)
            {
                return null;
            }
            XmlAttributeCollection attributes = node.Attributes;
            foreach (XmlAttribute xmlAttribute in attributes)
            {
                // The comparison is ordinal against LocalName, so for the attribute xsi:type the
                // name "type" matches and "xsi:type" does not.
                if (xmlAttribute.LocalName.Equals(attributeLocalName, StringComparison.Ordinal))
                    return xmlAttribute;
            }
            return null;
        }

        public static XmlNode GetNodeByLocalName(this XmlNode node, string localNodeName)
        {
            if (localNodeName == null)
            {
                throw new ArgumentNullException(nameof(localNodeName));
            }
            if (node == null)
            {
                return null;
            }
            XmlNodeList nodes = node.ChildNodes;
            // Only direct children are searched, not deeper descendants, and the first child in
            // document order with the name wins.
            foreach (XmlNode n in nodes)
            {
                if (n.LocalName == localNodeName)
                    return n;
            }
            return null;
        }
    }
}
