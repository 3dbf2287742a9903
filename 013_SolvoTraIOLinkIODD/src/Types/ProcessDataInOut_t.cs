/*
 * Holds one process data direction of a device layout: its id, bit length, optional name and
 * datatype, parsed from XML and written back. The same class serves input and output, so the
 * writer takes the element name from its caller. Parsing reads the id and bitLength attributes,
 * then scans the children; a DatatypeRef is kept and also resolved through the datatype
 * collection, so Datatype is filled in either case. GetLength turns the bit length into octets,
 * and ProcessDataCollection_t takes the largest of these over all layouts.
 */
using System;
using System.Xml;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Helper;

namespace SolvoTra.IOLink.IODD.Types
{
    /// <summary>
    /// The input or output process data of a device (ProcessDataIn or ProcessDataOut element).
    /// </summary>
    [Serializable]
    public sealed class ProcessDataInOut_t
    {
        public const string ElementProcessDataIn = "ProcessDataIn";
        public const string ElementProcessDataOut = "ProcessDataOut";
        public const string AttributeId = "id";
        public const string AttributeBitLength = "bitLength";
        public const string ElementDatatype = "Datatype";
        public const string ElementDatatypeRef = "DatatypeRef";
        public const string ElementName = "Name";

        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the length of the process data in bits.
        /// </summary>
        public ushort BitLength { get; set; }

        public TextRef_t Name { get; set; }

        /// <summary>
        /// Gets or sets the datatype; for a DatatypeRef it is a copy of the referenced datatype.
        /// </summary>
        public Datatype_t Datatype { get; set; }

        public DatatypeRef_t DatatypeRef { get; set; }

        /// <summary>
        /// Gets the length of the process data in octets.
        /// </summary>
        public int GetLength()
        {
            // The result depends only on BitLength, not on the datatype; how a bit length that is
            // not a multiple of eight is rounded is left to the helper.
            return Utility.ConvertBitlengthToByte(BitLength);
        }

        /// <summary>
        /// Creates the ProcessDataIn or ProcessDataOut element.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, string nodeName, IODDVersion version, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            XmlNode node = xDoc.CreateElement(nodeName, namespaceUri);
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeId, Id));
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeBitLength, BitLength.ToString()));

            // DatatypeRef is checked first because a parsed reference also fills Datatype with the
            // resolved type; writing Datatype instead would inline the type and lose the
            // reference.
            if (DatatypeRef != null)
            {
                node.AppendChild(DatatypeRef.ToXmlNode(xDoc, namespaceUri));
            }
            else if (Datatype != null)
            {
                node.AppendChild(Datatype.ToXmlNode(xDoc, ElementDatatype, version, namespaceUri));
            }

            if (Name != null)
            {
                node.AppendChild(Name.ToXmlNode(xDoc, ElementName, namespaceUri));
            }

            return node;
        }

        public ProcessDataInOut_t()
        {
        }

        /// <summary>
        /// Parses a ProcessDataIn or ProcessDataOut element.
        /// </summary>
        public ProcessDataInOut_t(XmlNode processDataNode, DatatypeCollection_t datatypeCollection)
        {
            if (processDataNode == null)
            {
                throw new MissingMemberException("ProcessDataIn/ProcessDataOut node is missing from the IODD xml file.");
            }

            XmlAttribute id = XmlHelper.GetAttribute(processDataNode, AttributeId);
            XmlAttribute bitLength = XmlHelper.GetAttribute(processDataNode, AttributeBitLength);

            // When missing attributes are tolerated, parsing goes on: a missing id gets a
            // generated one, and a missing bitLength starts at 0 and may be taken from the
            // datatype below.
            if ((id == null || bitLength == null) && !ParserSettings.TolerateMissingAttributes)
            {
                throw new MissingFieldException(string.Format("The '{0}' attribute is missing from the {1} node.", id == null ? AttributeId : AttributeBitLength, processDataNode.LocalName));
            }

            Id = id != null ? id.Value : Utility.CreateUniqueId("PD_");
            // Convert.ToUInt16 throws for text that is not a number and for values above 65535.
            BitLength = bitLength != null ? Convert.ToUInt16(bitLength.Value) : (ushort)0;

            foreach (XmlNode node in processDataNode.ChildNodes)
            {
                // If a node has both Datatype and DatatypeRef children, the later one decides
                // Datatype, while DatatypeRef, once set, stays set.
                if (node.LocalName.Equals(ElementDatatype))
                {
                    Datatype = XmlHelper.ParseDatatype(node, datatypeCollection);
                }
                else if (node.LocalName.Equals(ElementDatatypeRef))
                {
                    DatatypeRef = new DatatypeRef_t(node);
                    Datatype = DatatypeCollection_t.GetReferencedDatatype(datatypeCollection, DatatypeRef);
                }
                else if (node.LocalName.Equals(ElementName))
                {
                    Name = new TextRef_t(node);
                }
            }

            // The datatype's length is used only when the attribute is absent, not when it is 0;
            // for example, no bitLength and a 16-bit datatype gives 16.
            if (bitLength == null && Datatype != null)
            {
                BitLength = (ushort)Datatype.GetBitLength();
            }
        }
    }
}
