/*
 * Carries the per-variable settings of one record item and converts them to and from XML
 * attributes: a subindex, an optional default value text and two flags. ToXmlNode always writes
 * the subindex. It writes defaultValue only when it is non-empty and each flag only when it is
 * true, so a false flag is expressed by leaving the attribute out. The parsing constructor
 * requires both the node and its subindex attribute; the other attributes are optional and are
 * handed to XmlHelper for conversion.
 */
using System;
using System.Xml;
using SolvoTra.IOLink.IODD.Helper;

namespace SolvoTra.IOLink.IODD.Types
{
    /// <summary>
    /// Variable specific information about one record item (RecordItemInfo element of a Variable).
    /// </summary>
    [Serializable]
    public sealed class RecordItemInfo_t
    {
        public const string NodeName = "RecordItemInfo";
        public const string AttributeSubindex = "subindex";
        public const string AttributeDefaultValue = "defaultValue";
        public const string AttributeExcludedFromDataStorage = "excludedFromDataStorage";
        public const string AttributeModifiesOtherVariables = "modifiesOtherVariables";

        /// <summary>
        /// Gets or sets the subindex of the record item.
        /// </summary>
        public byte Subindex { get; set; }

        /// <summary>
        /// Gets or sets the default value of the record item.
        /// </summary>
        public string DefaultValue { get; set; }

        public bool ExcludedFromDataStorage { get; set; }

        public bool ModifiesOtherVariables { get; set; }

        /// <summary>
        /// Creates the RecordItemInfo element.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            XmlNode node = xDoc.CreateElement(NodeName, namespaceUri);
            // Subindex is a byte, so the written attribute is a decimal number from 0 to 255.
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeSubindex, Subindex.ToString()));

            // An empty DefaultValue is dropped just like a null one, so after writing and parsing
            // back an empty default it becomes null.
            if (!string.IsNullOrEmpty(DefaultValue))
            {
                node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeDefaultValue, DefaultValue));
            }

            // The flags are written only as "true"; a false flag produces no attribute at all.
            if (ExcludedFromDataStorage)
            {
                node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeExcludedFromDataStorage, "true"));
            }

            if (ModifiesOtherVariables)
            {
                node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeModifiesOtherVariables, "true"));
            }

            return node;
        }

        public RecordItemInfo_t()
        {
        }

        /// <summary>
        /// Parses a RecordItemInfo element.
        /// </summary>
        public RecordItemInfo_t(XmlNode recordItemInfoNode)
        {
            if (recordItemInfoNode == null)
            {
                // Unlike ProfileHeader_t, this parser consults no tolerance setting: a missing
                // node or a missing subindex attribute always throws.
                throw new MissingMemberException("RecordItemInfo node is missing from the IODD xml file.");
            }

            XmlAttribute subindex = XmlHelper.GetAttribute(recordItemInfoNode, AttributeSubindex);
            if (subindex == null)
            {
                throw new MissingFieldException(string.Format("The '{0}' attribute is missing from the {1} node.", AttributeSubindex, NodeName));
            }

            // Convert.ToByte throws a FormatException for non-numeric text and an
            // OverflowException for values outside 0 to 255, for example "256" or "-1".
            Subindex = Convert.ToByte(subindex.Value);

            XmlAttribute defaultValue = XmlHelper.GetAttribute(recordItemInfoNode, AttributeDefaultValue);
            if (defaultValue != null)
            {
                DefaultValue = defaultValue.Value;
            }

            // The flag attribute may be null when it is absent; it is passed to
            // XmlHelper.XmlAttributeToBoolean as found, and that call decides the resulting value.
            ExcludedFromDataStorage = XmlHelper.XmlAttributeToBoolean(XmlHelper.GetAttribute(recordItemInfoNode, AttributeExcludedFromDataStorage));
            ModifiesOtherVariables = XmlHelper.XmlAttributeToBoolean(XmlHelper.GetAttribute(recordItemInfoNode, AttributeModifiesOtherVariables));
        }
    }
}
